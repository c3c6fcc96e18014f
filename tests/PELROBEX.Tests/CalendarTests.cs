/*
 * Drives a Session through text commands and checks the calendar, a lane's catalogue and the
 * printed catalogue against the seeded store. Each test makes its own Session and disposes it at
 * the end. Do sends one or more commands and returns the resulting screen as text. Session.Items
 * pulls the entries of a named list out of that text so they can be compared with store data. Most
 * checks are substring matches, so the spacing inside expected strings must match the screen
 * exactly.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace PELROBEX.Tests
{
    /// <summary>
    /// Issue 8: the auction calendar, a lane's catalogue and its printing. The seed puts auction days at -7, 0, 3, 7
    /// and 14 days from today, so the calendar's date [2] is three days ahead: two Chiang Mai lanes (the second with
    /// no catalogue) and a Khon Kaen lane not shown on the web portal. Today's Bang Na lane 1 holds 24 vehicles.
    /// </summary>
    public class CalendarTests
    {
        [Fact]
        public void Picking_an_auction_date_lists_that_days_lanes()
        {
            using var session = new Session();
            var day = DateTime.Today.AddDays(3);
            var screen = session.Do("select Dates 2");
            // The header uses the invariant culture, so the month name is English whatever the
            // test machine's culture is.
            Assert.Contains($"Auction date {day.ToString("d MMM yyyy", CultureInfo.InvariantCulture)}", screen);
            Assert.Contains("[0] Chiang Mai  | Lane 1 | 09:30:00", screen);
            Assert.Contains("[1] Chiang Mai  | Lane 2 | 13:00:00", screen);
            Assert.Contains("[2] Khon Kaen  | Lane 1 | 15:00:00", screen);
            // Comparing the count with the store catches an extra or missing lane that the three
            // line checks alone would not. It also confirms that the lane hidden from the web
            // portal is still listed here.
            Assert.Equal(session.Store.Lanes.Count(l => l.Date == day), Session.Items(screen, "Lanes").Count);
        }

        [Fact]
        public void A_day_without_auctions_shows_the_no_auction_message_and_no_lanes()
        {
            using var session = new Session();
            var day = DateTime.Today.AddDays(1);
            // This guard makes sure the seed really has no lane tomorrow; otherwise the test would
            // not be checking an empty day.
            Assert.DoesNotContain(session.Store.Lanes, l => l.Date == day);
            // Typing a date reaches a day that has no entry in the Dates list.
            var screen = session.Do($"type Date {day.ToString("d MMM yyyy", CultureInfo.InvariantCulture)}");
            Assert.Contains("No auction on this date.", screen);
            Assert.Empty(Session.Items(screen, "Lanes"));
        }

        [Fact]
        public void A_lane_without_a_catalogue_or_not_on_the_web_portal_does_not_open()
        {
            using var session = new Session();
            session.Do("select Dates 2");
            // Index 1 is the lane without a catalogue. Index 2 below is the lane not on the web
            // portal.
            var screen = session.Do("select Lanes 1");
            Assert.Contains("[toast Info] This lane is not open yet.", screen);
            Assert.Contains("== CalendarPage", screen);
            // After a refusal the screen stays on the calendar with the same day, so the next lane
            // is selected without picking the date again.
            screen = session.Do("select Lanes 2");
            Assert.Contains("[toast Info] This lane is not open yet.", screen);
            Assert.Contains("== CalendarPage", screen);
        }

        [Fact]
        public void Opening_a_lane_shows_its_catalogue_which_pages_on_switches_to_grid_and_opens_a_vehicle()
        {
            using var session = new Session();
            // This is the expected catalogue order: lane 101's vehicles sorted by lot number.
            var lane = session.Store.Vehicles.Where(v => v.Lane == 101).OrderBy(v => v.LotNo).Select(v => v.ItemCode).ToList();
            // No date is selected first, so this relies on the calendar opening on today.
            var screen = session.Do("select Lanes 0");
            Assert.Contains("== CatalogPage", screen);
            Assert.Contains("Bang Na, Bangkok Lane 1", screen);
            Assert.Contains("(24 items)", screen);
            // The first page holds 20 of the 24 vehicles.
            Assert.Equal(lane.Take(20), Session.Items(screen, "List"));
            Assert.Equal(lane, Session.Items(session.Do("tap \"Load more\""), "List"));
            // A second "Load more" after all 24 are shown must leave the list unchanged, with no
            // repeated entries.
            Assert.Equal(lane, Session.Items(session.Do("tap \"Load more\""), "List"));
            // SecondToolbar switches to the grid layout, and the List section is then absent from
            // the screen.
            screen = session.Do("tap SecondToolbar");
            Assert.Equal(lane, Session.Items(screen, "Grid"));
            Assert.DoesNotContain("  List:", screen);
            // Switching back keeps all 24 entries rather than returning to the first page of 20.
            Assert.Equal(lane, Session.Items(session.Do("tap ThirdToolbar"), "List"));
            // Index 2 is the third lot, and its plate is the one checked.
            screen = session.Do("select List 2");
            Assert.Contains("== ProductDetailPage", screen);
            Assert.Contains("1KD-1614", screen);
        }

        [Fact]
        public async Task Printing_a_lane_catalogue_opens_the_document_that_lists_its_vehicles()
        {
            using var session = new Session();
            // Several commands in one Do call run in order; only the last screen is returned.
            session.Do("select Dates 2", "select Lanes 0");
            var screen = session.Do("tap \"Print catalogue\"");
            // Group 1 holds the whole URL after "[open] ". It is empty when nothing matches, which
            // the NotEmpty check turns into a failure.
            var url = Regex.Match(screen, @"\[open\] (\S+/api/AuAuctionEventLane/GetFile\?key=\S+)").Groups[1].Value;
            Assert.NotEmpty(url);
            using var browser = new HttpClient();
            // This is a real HTTP GET, so the URL must answer while the session is still alive
            // inside this using block.
            var document = await browser.GetStringAsync(url);
            Assert.Contains("Auction catalogue: Chiang Mai, lane 1", document);
            foreach (var v in session.Store.Vehicles.Where(v => v.Lane == 103))
                Assert.Contains($"{v.LotNo}  {v.Name}  {v.Plate}", document);
            // The negative check assumes no name in lane 103 contains that word; the loop above
            // would fail first if one did.
            Assert.DoesNotContain("Toyota", document);
        }
    }
}
