/*
 * Covers a vehicle's detail page: details and photo navigation, favourite toggling, proxy bids
 * with their price checks, sharing, and a receipt from the auction history. Most tests reach V003
 * through the calendar's first lane of today and the third catalogue entry. The proxy bid tests
 * read the store after each step to see whether a bid was saved, changed or cancelled. Some tests
 * run as a guest and others as the signed-in buyer.
 */
using System.Text.RegularExpressions;

namespace PELROBEX.Tests
{
    /// <summary>
    /// Issue 10: a vehicle's detail and photos, favourite, proxy bid, share and receipt.
    /// V003 (lot A003, today's lane 1, third in its catalogue) carries buyer01's proxy bid of 420,000.
    /// </summary>
    public class ProductDetailTests
    {
        /// <summary>
        /// Starts from the calendar, which opens on today. It selects the first lane and then the
        /// third vehicle in its list.
        /// </summary>
        private static string OpenV003(Session session) => session.Do("tap Calendar", "select Lanes 0", "select List 2");

        /// <summary>
        /// Returns null when buyer01 has no bid on V003, which is how cancellation is checked.
        /// </summary>
        private static decimal? BidOnV003(Session session) =>
            session.Store.ProxyBids.FirstOrDefault(b => b.UserCode == "buyer01" && b.ItemCode == "V003")?.Price;

        [Fact]
        public void A_vehicle_from_the_catalogue_shows_its_details_and_photos_and_a_guest_gets_no_favourite()
        {
            using var session = new Session();
            // No sign-in happens, so the session starts as a guest on the calendar.
            var detail = session.Do("select Lanes 0", "select List 2");
            // The screen is cut at its first "== " page header. If there were no header, IndexOf
            // would return -1 and Substring would throw.
            Assert.StartsWith("== ProductDetailPage", detail.Substring(detail.IndexOf("== ")));
            foreach (var text in new[] { "Toyota Camry 2.5 G", "1KD-1614", "Lot A003", "Year 2014", "Colour Grey", "Mileage 61,900", "Grade A", "[2] Photo" })
                Assert.Contains(text, detail);
            // The details toggle appears only for items opened from the auction history.
            Assert.DoesNotContain("[Show or hide details]", detail);

            Assert.Contains("Photo index 2", session.Do("select Carousel 2"));
            // Next at index 2 stays at 2, so index 2 is the last photo.
            Assert.Contains("Photo index 2", session.Do("tap Next"));
            Assert.Contains("Photo index 1", session.Do("tap Previous"));
            Assert.Contains("Photo index 0", session.Do("select PhotoList 0"));

            Assert.Contains("== ProductDetailPage", session.Do("tap Back"));
            // A guest's favourite tap shows no toast and stores no favourite.
            Assert.DoesNotContain("[toast", session.Do("tap SecondToolbar"));
            Assert.DoesNotContain(session.Store.Favourites, f => f.ItemCode == "V003");

            // A vehicle of last week's lane, no longer up for auction, shows its photos too.
            Assert.Contains("[0] Photo", session.Do("tap Calendar", "select Dates 0", "select Lanes 0", "select List 0"));
        }

        [Fact]
        public void The_favourite_is_removed_and_added_again_and_my_favourites_shows_it()
        {
            using var session = new Session();
            session.SignInBuyer();
            session.Do("tap Favourites");
            // The first favourite opens V002.
            Assert.Contains("Toyota Yaris 1.2 E", session.Do("select List 0"));

            // SecondToolbar toggles the favourite: the first tap removes it and the second adds it
            // back.
            Assert.Contains("[toast Success] Removed from favourites.", session.Do("tap SecondToolbar"));
            Assert.DoesNotContain(session.Store.Favourites, f => f.UserCode == "buyer01" && f.ItemCode == "V002");
            Assert.Contains("[toast Success] Added to favourites.", session.Do("tap SecondToolbar"));
            Assert.Contains(session.Store.Favourites, f => f.UserCode == "buyer01" && f.ItemCode == "V002");

            // Going back shows the favourites list again with V002 in it.
            var favourites = session.Do("tap Back");
            Assert.Contains("== MyFavoritePage", favourites);
            Assert.Contains("V002 | Toyota Yaris 1.2 E", favourites);
        }

        [Fact]
        public void A_proxy_bid_is_saved_and_cancelled()
        {
            using var session = new Session();
            session.SignInBuyer();
            Assert.Contains("TxtPrice = 420,000", OpenV003(session));

            // The typed price is echoed with thousands separators.
            Assert.Contains("TxtPrice = 450,000", session.Do("type TxtPrice 450000"));
            Assert.Contains("[dialog] Confirm: Place this proxy bid?", session.Do("tap \"Proxy bid\""));
            var saved = session.Do("answer yes");
            Assert.Contains("[toast Success] Proxy bid saved.", saved);
            Assert.Contains("Your proxy bid: 450,000", saved);
            // The saved bid replaces the earlier 420,000 in the store.
            Assert.Equal(450000m, BidOnV003(session));

            Assert.Contains("[dialog] Confirm:", session.Do("tap \"Cancel proxy bid\""));
            Assert.Contains("[toast Success] Proxy bid cancelled.", session.Do("answer yes"));
            Assert.Null(BidOnV003(session));
        }

        [Fact]
        public void A_first_proxy_bid_is_typed_into_the_empty_price_field_and_saved()
        {
            using var session = new Session();
            session.SignInBuyer();
            // V001 has no bid, so the price field starts empty.
            Assert.Contains("TxtPrice = \n", session.Do("tap Calendar", "select Lanes 0", "select List 0").Replace("\r", ""));
            Assert.Contains("TxtPrice = 200,000", session.Do("type TxtPrice 200000"));
            session.Do("tap \"Proxy bid\"");
            Assert.Contains("[toast Success] Proxy bid saved.", session.Do("answer yes"));
            Assert.Equal(200000m, session.Store.ProxyBids.FirstOrDefault(b => b.UserCode == "buyer01" && b.ItemCode == "V001")?.Price);
        }

        [Fact]
        public void The_price_rules_refuse_a_bad_price_and_leaving_with_a_changed_price_asks_first()
        {
            using var session = new Session();
            session.SignInBuyer();
            OpenV003(session);
            // With the price unchanged, the proxy bid button is disabled.
            Assert.Contains("! Proxy bid is disabled", session.Do("tap \"Proxy bid\""));

            // Not above zero: refused by the app, nothing is sent.
            session.Do("type TxtPrice -5", "tap \"Proxy bid\"");
            Assert.Contains("[toast Danger] This vehicle cannot be bid on.", session.Do("answer yes"));
            // Not a number: the bid stays off.
            Assert.Contains("! Proxy bid is disabled", session.Do("type TxtPrice abc", "tap \"Proxy bid\""));
            // Below the starting price: the server refuses it.
            session.Do("type TxtPrice 1000", "tap \"Proxy bid\"");
            Assert.Contains("[toast Error] The proxy price must be at least 400,000.", session.Do("answer yes"));
            // Both refused prices leave the stored bid at 420,000.
            Assert.Equal(420000m, BidOnV003(session));

            session.Do("type TxtPrice 500000");
            // Leaving with a changed price asks to place the bid. Answering yes saves it and
            // returns to the catalogue.
            Assert.Contains("[dialog] Confirm: Place this proxy bid?", session.Do("tap Back"));
            Assert.Contains("== CatalogPage", session.Do("answer yes"));
            Assert.Equal(500000m, BidOnV003(session));
        }

        [Fact]
        public void Share_hands_the_link_to_the_share_sheet()
        {
            using var session = new Session();
            session.Do("select Lanes 0", "select List 2");
            var v003 = session.Store.FindVehicle("V003");
            // The shared text is the store's share message, then the portal link joined with the
            // gallery path, the ItemCode and the vehicle's AuctionItemID.
            Assert.Contains($"[share] {session.Store.ShareMessage} {session.Store.WebPortalLink}WebForms/GalleryLookUp.aspx?ItemCode=V003&AuctionItemID={v003.AuctionItemID}",
                session.Do("tap ThirdToolbar"));
        }

        [Fact]
        public void The_receipt_of_an_own_item_from_the_auction_history_prints()
        {
            using var session = new Session();
            session.SignInBuyer();
            session.Do("tap \"My auctions\"", "tap CurrentYear", "select Dates 0");
            // Item 1 of the opened date is S002.
            var detail = session.Do("select Items 1");
            Assert.Contains("Honda City 1.5 V", detail);
            // The lot number stays hidden until details are shown, and an item from the history
            // has no proxy bid button.
            Assert.DoesNotContain("Lot S002", detail);
            Assert.DoesNotContain("[Proxy bid]", detail);
            Assert.Contains("Lot S002", session.Do("tap \"Show or hide details\""));

            var key = Regex.Match(session.Do("tap \"Print receipt\""), @"\[open\] \S+/api/ProductDetail/GetFile\?key=(\w+)").Groups[1].Value;
            // Each receipt line shows the lot, the name, the plate, the price and the payment
            // state.
            Assert.Contains("S002  Honda City 1.5 V  7GB-8889  275,000  owed", session.Store.Documents[key]);
        }
    }
}
