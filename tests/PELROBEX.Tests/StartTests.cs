namespace PELROBEX.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_app_opens_on_the_calendar_with_the_bottom_menu_and_the_server_side_menu()
        {
            using var session = new Session();
            Assert.StartsWith("== CalendarPage", session.Screen);
            Assert.Contains("Lanes:", session.Screen);
            Assert.Contains("Notifications", session.Screen);
            Assert.Contains("== SearchPage", session.Do("tap Search"));
            Assert.Contains("== SettingPage", session.Do("menu Settings"));
        }
    }
}
