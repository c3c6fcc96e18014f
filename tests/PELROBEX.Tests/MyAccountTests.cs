/*
 * Covers the signed-in account area: account tiles, favourites, proxy bids, auction history with
 * receipts, profile and auction rights, and document upload. Tests sign in either as the visitor,
 * who lacks some rights, or through SignInBuyer. They drive pages with commands and check both the
 * screen text and the store. Document tests write real temporary files and answer the file prompt
 * with their paths. Stored files are then compared byte for byte with those files.
 */
using System.Text.RegularExpressions;

namespace PELROBEX.Tests
{
    /// <summary>
    /// Issue 11: my account, favourites, proxy bids, auction history, my information and documents.
    /// </summary>
    public class MyAccountTests
    {
        /// <summary>
        /// Signs in as visitor01, checks that sign-in lands on the account page, then opens
        /// Documents under My information. That page is disabled for the buyer, which is why the
        /// visitor is used.
        /// </summary>
        private static string OpenDocuments(Session session)
        {
            Assert.Contains("== MyAccountPage", session.SignIn("visitor01", "Visitor@1234"));
            return session.Do("tap \"My information\"", "tap Documents");
        }

        /// <summary>
        /// Writes the bytes 0, 1, 2 and so on, wrapping after 255, so each file has fixed content
        /// to compare against. A second call with the same name overwrites the file in the shared
        /// temp folder.
        /// </summary>
        private static string TempFile(string name, int bytes)
        {
            var path = Path.Combine(Path.GetTempPath(), "PELROBEX-tests", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllBytes(path, Enumerable.Range(0, bytes).Select(i => (byte)i).ToArray());
            return path;
        }

        [Fact]
        public void My_account_shows_the_account_and_the_tiles_a_visitor_lacks_rights_for_do_nothing()
        {
            using var session = new Session();
            // SignIn returns the screen shown after signing in.
            var account = session.SignIn("visitor01", "Visitor@1234");
            Assert.Contains("Suda Rakdee", account);
            Assert.Contains("visitor01@example.com", account);
            // A line starting with "!" marks a tap on a disabled control; the visitor lacks the
            // right for that tile.
            Assert.Contains("! Proxy bids is disabled", session.Do("tap \"Proxy bids\""));
            var refused = session.Do("tap \"My auctions\"");
            Assert.Contains("! My auctions is disabled", refused);
            Assert.Contains("== MyAccountPage", refused);
        }

        [Fact]
        public void Favourites_are_selected_all_and_deleted_and_nothing_selected_asks_to_select()
        {
            using var session = new Session();
            session.SignInBuyer();
            var list = session.Do("tap Favourites");
            Assert.Contains("V002 | Toyota Yaris 1.2 E", list);
            Assert.Contains("V101 | Honda City 1.5 V", list);

            // On this page FirstToolbar turns on selection mode.
            session.Do("tap FirstToolbar");
            Assert.Contains("[toast Error] Please select at least one item.", session.Do("tap Delete"));
            // The refused delete leaves both of buyer01's favourites in the store.
            Assert.Equal(2, session.Store.Favourites.Count(f => f.UserCode == "buyer01"));
            // SelectAll ticks both rows, giving exactly two "Ticked: True" marks.
            Assert.Equal(2, Regex.Matches(session.Do("tap SelectAll"), "Ticked: True").Count);
            var deleted = session.Do("tap Delete");
            Assert.Contains("[toast Success] Removed from favourites.", deleted);
            // Removing every favourite leaves the empty-list text.
            Assert.Contains("No items found", deleted);
            Assert.DoesNotContain(session.Store.Favourites, f => f.UserCode == "buyer01");
        }

        [Fact]
        public void A_proxy_bid_opens_its_vehicle_and_a_selected_one_is_deleted()
        {
            using var session = new Session();
            session.SignInBuyer();
            Assert.Contains("V003 | Toyota Camry 2.5 G", session.Do("tap \"Proxy bids\""));
            var detail = session.Do("select List 0");
            Assert.Contains("== ProductDetailPage", detail);
            // Opening the bid shows its stored price in the price field, formatted with thousands
            // separators.
            Assert.Contains("TxtPrice = 420,000", detail);

            Assert.Contains("== MyProxyBidPage", session.Do("tap Back"));
            session.Do("tap FirstToolbar");
            // In selection mode the same select ticks the row instead of opening it.
            Assert.Contains("Ticked: True", session.Do("select List 0"));
            Assert.Contains("[toast Success] Proxy bid cancelled.", session.Do("tap Delete"));
            Assert.DoesNotContain(session.Store.ProxyBids, b => b.UserCode == "buyer01");
        }

        [Fact]
        public void Auction_history_shows_the_years_filters_a_date_and_prints_the_selected_receipts()
        {
            using var session = new Session();
            session.SignInBuyer();
            var years = session.Do("tap \"My auctions\"");
            var thisYear = DateTime.Now.Year;
            // The current year's header is followed on the next line by "2". Earlier years are
            // listed with their item counts.
            Assert.Contains($"{thisYear}\n  2\n", years.Replace("\r", ""));
            Assert.Contains($"[0] {thisYear - 1} | 2 items", years);
            Assert.Contains($"[1] {thisYear - 2} | 1 items", years);

            // The Paid filter keeps S001 and hides S002, which the receipt test shows as still
            // owed.
            session.Do("tap CurrentYear", "tap Paid");
            var paid = session.Do("select Dates 0");
            Assert.Contains("S001 | Toyota Vios 1.5 E", paid);
            Assert.DoesNotContain("S002", paid);
            session.Do("tap All");
            Assert.Contains("S002 | Honda City 1.5 V", session.Do("select Dates 0"));
            // A tap on the open date closes it.
            Assert.DoesNotContain("S002", session.Do("select Dates 0"));

            // The date is opened again and selection mode is turned on, so items can be ticked for
            // printing.
            session.Do("select Dates 0", "tap ThirdToolbar");
            // All ticked and then none: nothing is left to print.
            Assert.Contains("[toast Error] Please select at least one item.", session.Do("tap SelectAll", "tap SelectAll", "tap Print"));
            // Only item 1, S002, is ticked, so the document must not list S001.
            session.Do("select Items 1");
            // The key is captured from the opened URL, and Store.Documents maps it to the
            // generated text.
            var key = Regex.Match(session.Do("tap Print"), @"\[open\] \S+/api/ProductDetail/GetFile\?key=(\w+)").Groups[1].Value;
            Assert.Contains("S002  Honda City 1.5 V", session.Store.Documents[key]);
            Assert.DoesNotContain("S001", session.Store.Documents[key]);
        }

        [Fact]
        public void The_profile_opens_with_the_stored_data_saves_a_change_and_a_new_mobile_phone_reaches_the_SMS_page()
        {
            using var session = new Session();
            session.SignInBuyer();
            session.Do("tap \"My information\"");
            // For the buyer the Documents tile is disabled.
            Assert.Contains("! Documents is disabled", session.Do("tap Documents"));
            Assert.Contains("Address = 99 Bang Na-Trat Road", session.Do("tap Profile"));
            Assert.Contains("== MyInfoPage", session.Do("type Address 12 Sukhumvit Road", "tap Next", "tap \"Confirm update\""));
            // The profile is read once. The later checks on mobile and postcode expect this same
            // object to show changes made afterwards.
            var profile = session.Store.FindUser("buyer01").Profile;
            Assert.Equal("12 Sukhumvit Road", profile.Address);
            Assert.Contains("Address = 12 Sukhumvit Road", session.Do("tap Profile"));
            // A mobile number different from the stored one leads to the SMS confirmation page.
            // The page shows a six-character reference in upper-case hex.
            var sms = session.Do("type PostCode 10110", "tap Next", "type MobilePhone +66898765432", "tap Next");
            Assert.Contains("== ConfirmAccountSMSPage", sms);
            Assert.Matches("Reference: [0-9A-F]{6}", sms);
            // The new mobile and postcode are already stored before any SMS confirmation.
            Assert.Equal("+66898765432", profile.Mobile1);
            Assert.Equal("10110", profile.PostalCode);
        }

        [Fact]
        public void Auction_rights_show_the_buyers_categories_and_a_change_is_stored()
        {
            using var session = new Session();
            session.SignInBuyer();
            var rights = session.Do("tap \"My information\"", "tap \"Auction rights\"");
            Assert.Contains("[0] Car | 5,000 | THB | selected: False", rights);
            Assert.Contains("[2] Other | 3,000 | THB | selected: True", rights);
            // Paid 3,000 matches the fee of the category already held, Other.
            Assert.Contains("Paid: 3,000", rights);
            rights = session.Do("select listView 0");
            Assert.Contains("Fee: 5,000", rights);
            // Selecting Car shows its 5,000 fee, and to pay is 5,000 minus the 3,000 paid, which
            // is 2,000.
            Assert.Contains("To pay: 2,000", rights);
            // Without an attached slip, Send only asks for it.
            Assert.Contains("[toast Info] Please attach the payment slip.", session.Do("tap Send"));
            // The stored category codes are sorted first, so their stored order does not matter.
            Assert.Equal(new[] { "CR", "MT", "OT" }, session.Store.FindUser("buyer01").Categories.OrderBy(c => c));
        }

        [Fact]
        public void Documents_are_uploaded_and_the_mail_is_requested()
        {
            using var session = new Session();
            var page = OpenDocuments(session);
            Assert.Contains("File size must not exceed 2 MB", page);
            var id = TempFile("id.jpg", 1000);
            var slip = TempFile("slip.pdf", 500);
            // Tapping a slot and then File prompts for a path, which the next answer fills with
            // the temp file.
            session.Do("tap \"Slot 1\"", "tap File");
            Assert.Contains("[View 1]", session.Do($"answer {id}"));
            session.Do("tap \"Slot 5\"", "tap File", $"answer {slip}");

            // Nothing reaches the store until Upload. A successful upload returns to MyInfoPage.
            var done = session.Do("tap Upload");
            Assert.Contains("[toast Success] Documents uploaded successfully.", done);
            Assert.Contains("== MyInfoPage", done);
            var visitor = session.Store.FindUser("visitor01");
            // Slot 1 maps to index 0 of Files and slot 5 to index 4. The untouched slot 2 stays
            // null.
            Assert.Equal(System.IO.File.ReadAllBytes(id), visitor.Files[0]);
            Assert.Equal(".jpg", visitor.FileExtensions[0]);
            Assert.Equal(".pdf", visitor.FileExtensions[4]);
            Assert.Null(visitor.Files[1]);
            // One attachment mail request is recorded for visitor01.
            Assert.Equal(new[] { "visitor01" }, session.Store.AttachmentMails);
        }

        [Fact]
        public void A_file_of_a_wrong_type_or_too_large_is_refused_and_a_photo_is_stored_as_jpg()
        {
            using var session = new Session();
            OpenDocuments(session);
            session.Do("tap \"Slot 1\"", "tap File");
            // The .txt file is refused by its type before it fills the slot.
            Assert.Contains("[toast Warning] This file type is not allowed.", session.Do($"answer {TempFile("notes.txt", 10)}"));
            session.Do("tap File");
            // 2,097,153 bytes is one byte more than 2 × 1024 × 1024.
            Assert.Contains("[toast Warning] File size must not exceed", session.Do($"answer {TempFile("big.pdf", 2097153)}"));
            // Neither refused file filled slot 1, so it offers no View button.
            Assert.DoesNotContain("[View 1]", session.Screen);
            var photo = TempFile("photo.png", 3000);
            // The camera answer is a PNG file, yet its extension is stored as .jpg while the bytes
            // stay unchanged.
            Assert.Contains("[View 2]", session.Do("tap \"Slot 2\"", "tap Camera", $"answer {photo}"));
            session.Do("tap Upload");
            var visitor = session.Store.FindUser("visitor01");
            Assert.Null(visitor.Files[0]);
            Assert.Equal(System.IO.File.ReadAllBytes(photo), visitor.Files[1]);
            Assert.Equal(".jpg", visitor.FileExtensions[1]);
        }

        [Fact]
        public void A_stored_document_is_deleted()
        {
            using var session = new Session();
            var visitor = session.Store.FindUser("visitor01");
            // The file is placed directly on the store's user before the page opens, so the page
            // shows it as already stored.
            visitor.Files[1] = new byte[] { 1, 2, 3 };
            visitor.FileExtensions[1] = ".png";
            Assert.Contains("[Delete 2]", OpenDocuments(session));
            // Deleting hides the slot's View button at once, but the store changes only on Upload.
            Assert.DoesNotContain("[View 2]", session.Do("tap \"Delete 2\""));
            // An upload that only deletes still shows the usual upload success message.
            Assert.Contains("[toast Success] Documents uploaded successfully.", session.Do("tap Upload"));
            Assert.Null(visitor.Files[1]);
        }
    }
}
