/*
 * Checks the first screen after start: the calendar listing today's earliest lane first, with
 * Search and the side menu's Settings reachable from it.
 */
namespace PELROBEX.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_app_opens_on_the_calendar_with_todays_lanes_the_bottom_menu_and_the_server_side_menu()
        {
            using var session = new Session();
            // Day 0 is today, and the earliest lane by time is expected as item [0], printed with
            // its site's description.
            var lane = session.Store.Lanes.Where(l => l.Day == 0).OrderBy(l => l.Time).First();
            var site = session.Store.Sites.First(s => s.Id == lane.Site).AuctionSiteDesc;
            Assert.StartsWith("== CalendarPage", session.Screen);
            Assert.Contains($"[0] {site}  | Lane {lane.LaneNo} | {lane.Time:hh\\:mm\\:ss}", session.Screen);
            Assert.Contains("== SearchPage", session.Do("tap Search"));
            Assert.Contains("== SettingPage", session.Do("menu Settings"));
        }
    }
}
