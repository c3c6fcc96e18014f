/*
 * Exercises the menu pages: notifications with a selection mode, settings kept in the static
 * Settings helper, the problem report form, site and warehouse lists that open geo links, and live
 * bidding through an adapter resolved from the XLabs IoC resolver. Each test makes its own Session
 * and works through text commands. "menu" opens a page from the menu, "pick" chooses a picker
 * entry by index, and "answer" replies to a dialog or prompt. The Settings helper is static, so
 * its values are read right after the same test sets them.
 */
using CYNENOR.LiveBid.Mobile.Adapter;

namespace PELROBEX.Tests
{
    /// <summary>
    /// Issue 12: notifications, settings, problem report, auction sites and warehouses, live bidding entry.
    /// </summary>
    public class MenuPagesTests
    {
        [Fact]
        public void Notifications_open_the_vehicle_or_their_text_also_after_a_cancelled_selection()
        {
            using var session = new Session();
            var screen = session.Do("tap Notifications");
            Assert.Contains("[0] Auction today", screen);
            Assert.Contains("[1] Lot A001 on auction", screen);
            // ThirdToolbar turns on selection mode, and each row then shows its Ticked flag,
            // starting false.
            Assert.Contains("Ticked: False", session.Do("tap ThirdToolbar"));
            // In selection mode a tap ticks the notification and asks nothing.
            screen = session.Do("select NotificationList 0");
            Assert.Contains("[0] Auction today | Ticked: True", screen);
            Assert.DoesNotContain("[dialog]", screen);
            // Cancel ends selection mode, so the same select now opens the notification instead of
            // ticking it. This shows the earlier tick does not keep the page in selection mode.
            screen = session.Do("tap Cancel", "select NotificationList 0");
            Assert.Contains("== NotificationDetailPage", screen);
            // Notification 0 opens its text page. Notification 1 names a lot and opens that
            // vehicle's detail page instead.
            Assert.Contains("Open the calendar to see the catalogue.", screen);
            Assert.Contains("== ProductDetailPage", session.Do("tap Back", "select NotificationList 1"));
            Assert.Contains("6CG-1791", session.Screen);
        }

        [Fact]
        public void Deleting_notifications_needs_a_selection_and_a_yes()
        {
            using var session = new Session();
            session.Do("tap Notifications", "tap ThirdToolbar");
            // With nothing ticked, Delete gives a warning and the "yes" removes nothing.
            Assert.Contains("[toast Warning] Please select at least one item.", session.Do("tap Delete", "answer yes"));
            // Answering no keeps every notification, and no removal reaches the store.
            session.Do("tap SelectAll", "tap Delete", "answer no");
            Assert.Contains("[1] Lot A001 on auction", session.Screen);
            Assert.Empty(session.Store.RemovedNotifications);
            var screen = session.Do("tap Delete", "answer yes");
            Assert.Contains("[toast Success] The notifications were deleted.", screen);
            Assert.DoesNotContain("Auction today", screen);
            // RemovedNotifications holds a single entry for the one delete call. It lists ids 1
            // and 2 of the two seeded notifications, sorted here so their order does not matter.
            Assert.Equal(new[] { 1, 2 }, session.Store.RemovedNotifications.Values.Single().OrderBy(id => id));
        }

        [Fact]
        public void Settings_save_the_year_format_layout_and_language_and_the_app_follows_them()
        {
            using var session = new Session();
            var screen = session.Do("menu Settings");
            Assert.Contains("Language: English of 2", screen);
            Assert.Contains("TimeFormat: 24-hour of 2", screen);
            // YearFormat index 1 is stored as "BE", and the Grid tap stores the layout.
            session.Do("pick YearFormat 1", "tap Grid");
            Assert.Equal("BE", SS.Xamarin.Helpers.Settings.CurrentUserYearFormat);
            Assert.Equal("Grid", SS.Xamarin.Helpers.Settings.CurrentUserLayout);
            // The calendar opens on today, shown in Buddhist-era years.
            Assert.Matches($"Auction date .* {DateTime.Now.Year + 543}\\b", session.Do("tap Calendar"));
            // The stored Grid layout makes the catalogue open in grid form.
            Assert.Contains("Grid:", session.Do("select Lanes 0"));
            // Language index 0 stores "TH". After returning to the menu, its labels are shown in
            // Thai and the English label is gone.
            screen = session.Do("menu Settings", "pick Language 0", "tap Menu");
            Assert.Contains("ตั้งค่า", screen);
            Assert.DoesNotContain("Settings", screen);
            Assert.Equal("TH", SS.Xamarin.Helpers.Settings.CurrentUserLanguage);
        }

        [Fact]
        public void A_problem_report_is_prefilled_blocked_until_complete_then_stored_and_cleared()
        {
            using var session = new Session();
            // Signing in is what supplies the profile data that prefills the form below.
            session.SignIn("visitor01", "Visitor@1234");
            var screen = session.Do("menu \"Report a problem\"");
            Assert.Contains("Name = Suda Rakdee", screen);
            Assert.Contains("Email = visitor01@example.com", screen);
            Assert.Contains("Telephone = +66898765432", screen);
            // Description is still empty, so Submit stores nothing.
            session.Do("pick RequestType 3", "type Subject Refund", "tap Submit");
            Assert.Empty(session.Store.Problems);
            screen = session.Do("type Description Paid twice", "tap Submit");
            Assert.Contains("[toast Success]", screen);
            // After success the form is cleared, so the Name line ends right after "= ". Carriage
            // returns are removed so the newline matches on any platform.
            Assert.Contains("Name = \n", screen.Replace("\r", ""));
            var problem = Assert.Single(session.Store.Problems);
            // The request type picked as 3 is stored as the string "3".
            Assert.Equal("3", problem.RequestTypeID);
            Assert.Equal("Paid twice", problem.Description);
            // The telephone was never typed; it comes from the prefill.
            Assert.Equal("+66898765432", problem.Telephone);
        }

        [Fact]
        public void Sites_and_warehouses_with_coordinates_open_the_map_and_those_without_do_nothing()
        {
            using var session = new Session();
            Assert.Contains("[3] Online (no site)", session.Do("menu \"Auction sites\""));
            // A site with coordinates opens a geo: URI holding latitude and longitude.
            Assert.Contains("[open] geo:18.7883,98.9853", session.Do("select SiteList 1"));
            // Site 3 has no coordinates, so selecting it opens nothing.
            Assert.DoesNotContain("[open]", session.Do("select SiteList 3"));
            Assert.Contains("[2] Rayong yard", session.Do("menu Warehouses"));
            Assert.Contains("[open] geo:13.7225,100.7801", session.Do("select WarehouseList 1"));
            Assert.DoesNotContain("[open]", session.Do("select WarehouseList 2"));
        }

        [Fact]
        public void Live_bidding_asks_to_sign_in_then_opens_the_adapter_page_and_logout_signs_the_adapter_out()
        {
            using var session = new Session();
            Assert.Contains("== LoginPage", session.Do("tap LiveBid"));
            session.Do("type UserCode visitor01", "type Password Visitor@1234", "tap Login");
            Assert.Contains("signed in as Suda Rakdee", session.Do("tap LiveBid"));
            // The adapter is cast to the concrete factory to read IsSignedIn; a different
            // registration would make this cast throw.
            var adapter = (LiveBidPageFactory)XLabs.Ioc.Resolver.Resolve<ILiveBidPageFactory>();
            Assert.True(adapter.IsSignedIn);
            // Logging out through the menu also signs the adapter out.
            session.Do("menu \"Log out\"");
            Assert.False(adapter.IsSignedIn);
        }
    }
}
