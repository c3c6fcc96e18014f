/*
 * Checks sign-in, sign-out, the forced password change, the side menu and session expiry through a
 * fresh Session per test. Each test checks the printed screen and also state on both sides: the
 * server's Store.Tokens, which maps tokens to user codes, and the app's HttpClientExtension.Token
 * and App.UserAccount.UserCode. Some tests change the Store before acting, such as blanking a
 * profile code or clearing tokens, so that the server gives the answer being tested.
 */
namespace PELROBEX.Tests
{
    /// <summary>
    /// Issue 6: sign in, sign out, the side menu, change password, forgotten password.
    /// </summary>
    public class SignInTests
    {
        /// <summary>
        /// Splits a printed screen into trimmed lines and keeps only the toast lines, so
        /// Assert.Single can check that a message appeared exactly once.
        /// </summary>
        private static IEnumerable<string> Toasts(string printed) => printed.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("[toast"));

        [Fact]
        public void A_buyer_accepts_the_policy_and_lands_on_my_account_with_the_name_in_the_side_menu()
        {
            using var session = new Session();
            // A buyer is shown the policy popup before the account page, and accepting it leads
            // on.
            Assert.Contains("== PolicyPopupPage", session.SignIn("buyer01", "Buyer@1234"));
            Assert.Contains("== MyAccountPage", session.Do("tap Accept"));
            Assert.Contains("Somchai Jaidee", session.Do("tap Menu"));
            // Tokens.Values holds user codes, so this proves the server issued a token for
            // buyer01.
            Assert.Contains("buyer01", session.Store.Tokens.Values);
        }

        [Fact]
        public void Login_waits_for_both_fields_shows_the_server_text_for_a_wrong_password_and_a_declined_policy_signs_nobody_in()
        {
            using var session = new Session();
            Assert.Contains("! Login is disabled", session.Do("tap LiveBid", "type UserCode buyer01", "tap Login"));
            // The toast carries the server's text, and a failed login leaves the server with no
            // token.
            Assert.Contains("[toast Error] The user code or password is incorrect.", session.Do("type Password wrong", "tap Login"));
            Assert.Empty(session.Store.Tokens);
            session.Do("type Password Buyer@1234", "tap Login");
            Assert.Contains("== LoginPage", session.Do("tap Decline"));
            // The server accepted the password, yet declining the policy leaves the app with no
            // token.
            Assert.Null(HttpClientExtension.Token);
        }

        [Fact]
        public void A_login_answer_without_a_profile_list_still_signs_the_user_in()
        {
            using var session = new Session();
            // With no profile code, the login answer carries no profile list.
            session.Store.FindUser("visitor01").ProfileCode = null;
            Assert.Contains("== MyAccountPage", session.SignIn("visitor01", "Visitor@1234"));
        }

        [Fact]
        public void An_expired_password_forces_the_change_and_the_new_password_is_stored()
        {
            using var session = new Session();
            var screen = session.SignIn("expired01", "Expired@1234");
            Assert.Contains("[toast Success] Your password has expired.", screen);
            Assert.Contains("== ChangePasswordPage", screen);
            screen = session.Do("type OldPassword Expired@1234", "type NewPassword Fresh1234", "type ConfirmNewPassword Fresh1234", "tap Confirm");
            Assert.Contains("[toast Success] Your password has been changed.", screen);
            Assert.Contains("== MyAccountPage", screen);
            // The server holds the new password, and after logging out the old one is refused.
            Assert.Equal("Fresh1234", session.Store.FindUser("expired01").Password);
            Assert.Contains("[toast Error] The user code or password is incorrect.",
                session.Do("menu \"Log out\"", "tap LiveBid", "type UserCode expired01", "type Password Expired@1234", "tap Login"));
        }

        [Fact]
        public void The_forced_change_gives_each_field_its_message_keeps_the_old_password_on_a_wrong_one_and_leaving_signs_out()
        {
            using var session = new Session();
            session.SignIn("expired01", "Expired@1234");
            // Confirm with every field empty gives one warning instead of the per-field errors.
            Assert.Contains("[toast Warning] Please fill in the required fields.", session.Do("tap Confirm"));
            // One message a field, given when the user leaves it.
            Assert.Single(Toasts(session.Do("type NewPassword short")), "[toast Error] The password does not meet the password policy.");
            Assert.Single(Toasts(session.Do("type ConfirmNewPassword other")), "[toast Error] The confirmation does not match the password.");
            Assert.Contains("[toast Error] The current password is incorrect.",
                session.Do("type NewPassword Fresh1234", "type ConfirmNewPassword Fresh1234", "type OldPassword nope", "tap Confirm"));
            // The stored password stays unchanged when the current password given is wrong.
            Assert.Equal("Expired@1234", session.Store.FindUser("expired01").Password);
            Assert.Contains("== CalendarPage", session.Do("tap Back", "tap Calendar"));
            // Leaving the forced change signs the user out; the token may be empty rather than
            // null, hence IsNullOrEmpty.
            Assert.True(string.IsNullOrEmpty(HttpClientExtension.Token));
            Assert.Equal("", App.UserAccount.UserCode);
        }

        [Fact]
        public void The_side_menu_opens_its_pages_and_links_and_its_logout_signs_out()
        {
            using var session = new Session();
            session.SignIn("visitor01", "Visitor@1234");
            var menu = session.Do("tap Menu");
            Assert.Contains("My account", menu);
            Assert.Contains("Log out", menu);
            Assert.Contains("== SettingPage", session.Do("menu Settings"));
            Assert.Contains("== ProblemPage", session.Do("menu \"Report a problem\""));
            // External links are printed as [open] lines instead of opening a page.
            Assert.Contains("[open] https://www.example.com/", session.Do("menu \"Our website\""));
            // The token is kept before logout, so the test can check that the server dropped it
            // too.
            var token = HttpClientExtension.Token;
            Assert.Contains("== CalendarPage", session.Do("menu \"Log out\""));
            Assert.Null(HttpClientExtension.Token);
            Assert.DoesNotContain(token, session.Store.Tokens.Keys);
            menu = session.Do("tap Menu");
            // After logout the menu shows the guest header and no longer shows the user's name.
            Assert.Contains("Welcome", menu);
            Assert.Contains("Log in", menu);
            Assert.DoesNotContain("Suda Rakdee", menu);
        }

        [Fact]
        public void A_call_answered_401_opens_the_login_page_with_the_session_expired_message()
        {
            using var session = new Session();
            Assert.Contains("== MyAccountPage", session.SignIn("visitor01", "Visitor@1234"));
            session.Do("menu \"Report a problem\"", "pick RequestType 3", "type Subject Refund", "type Description Paid twice");
            // The server forgets the token; the report is answered 401.
            session.Store.Tokens.Clear();
            // The 401 clears both the app token and the user code, and sends the user back to the
            // login page with a warning.
            var screen = session.Do("tap Submit");
            Assert.Contains("[toast Warning] Your session has expired. Please sign in again.", screen);
            Assert.Contains("== LoginPage", screen);
            Assert.Null(HttpClientExtension.Token);
            Assert.Equal("", App.UserAccount.UserCode);
        }

        [Fact]
        public void The_forgotten_password_link_opens_its_page_and_back_returns_to_login()
        {
            using var session = new Session();
            // The link on the login page opens the forgotten-password page, and Back returns to
            // login.
            Assert.Contains("== ForgetPasswordPage", session.Do("tap LiveBid", "tap \"Forgot password\""));
            Assert.Contains("== LoginPage", session.Do("tap Back"));
        }
    }
}
