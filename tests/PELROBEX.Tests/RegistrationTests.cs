namespace PELROBEX.Tests
{
    /// <summary>
    /// Issue 7: registering a buyer or a visitor from the login page's register link, and paying the membership fee.
    /// </summary>
    public class RegistrationTests
    {
        /// <summary>
        /// From the calendar to the register page (the login page's register link).
        /// </summary>
        private static string ToRegister(Session session) => session.Do("tap LiveBid", "tap Register");

        /// <summary>
        /// From the register page to the profile page, with valid credentials for "Register as buyer" or
        /// "Register as visitor".
        /// </summary>
        private static string ToProfile(Session session, string kind, string userCode, string password) =>
            session.Do($"tap \"Register as {kind}\"", $"type UserCode {userCode}", $"type Password {password}",
                $"type ConfirmPassword {password}", "tap Next");

        /// <summary>
        /// A person in Bangkok, Bang Na, on the profile page; taps Next.
        /// </summary>
        private static string FillPerson(Session session) =>
            session.Do("pick PersonalPrefix 1", "type PersonalName Anan", "type SurName Suksai", "type Address 1 Sukhumvit Road",
                "pick Province 1", "pick District 1", "tap Next");

        [Fact]
        public void A_buyer_registers_with_categories_gets_the_pay_in_slip_confirms_by_email_and_signs_in()
        {
            using var session = new Session();
            Assert.Contains("Members must be at least 20 years old.", ToRegister(session));
            ToProfile(session, "buyer", "newbuyer", "Newbuyer123");
            Assert.Contains("== RegisterAccessAuctionPage", FillPerson(session));

            // Ticking "Other" (3,000) ticks the cheaper "Motorcycle" with it; the fee is the highest ticked.
            var screen = session.Do("select listView 2");
            Assert.Contains("[0] Car | 5,000 | THB | selected: False", screen);
            Assert.Contains("[1] Motorcycle | 1,000 | THB | selected: True", screen);
            Assert.Contains("To pay: 3,000", screen);
            // Other unticked and ticked again while Motorcycle stays ticked, then Motorcycle unticked:
            // one more tap ticks it again.
            screen = session.Do("select listView 2", "select listView 2", "select listView 1");
            Assert.Contains("[1] Motorcycle | 1,000 | THB | selected: False", screen);
            Assert.Contains("[1] Motorcycle | 1,000 | THB | selected: True", session.Do("select listView 1"));
            Assert.Contains($"[open] {DTO.API.Url}Web/GetPayInSlipFormUrl", session.Do("tap \"Payment method\"", "tap \"Pay-in slip\""));

            screen = session.Do("tap Close", "tap Next", "type Email anan@example.com", "toggle AcceptPolicy", "tap Next");
            Assert.Contains("== ConfirmAccountEmailPage", screen);
            Assert.Contains("Within 1 day(s)", screen);
            var user = session.Store.FindUser("newbuyer");
            Assert.Equal("91", user.ProfileCode);
            Assert.Equal(new[] { "MT", "OT" }, user.Categories.OrderBy(c => c).ToArray());
            Assert.Equal("anan@example.com", user.Profile.Email);

            Assert.Contains("== LoginPage", session.Do("tap \"Go to login\""));
            screen = session.Do("type UserCode newbuyer", "type Password Newbuyer123", "tap Login");
            Assert.Contains("== MyAccountPage", screen);
            Assert.Contains("Anan Suksai", screen);
        }

        [Fact]
        public void A_visitor_registers_a_company_abroad_and_confirms_by_sms()
        {
            using var session = new Session();
            ToRegister(session);
            ToProfile(session, "visitor", "newvisitor", "Visitor1234");
            Assert.Contains("[toast Error] Please fill in the required fields.", session.Do("tap Corporation", "tap Next"));

            // The province list follows the country, the district list the province.
            var screen = session.Do("pick CorporationPrefix 1", "type CorporationName Lao Cars", "type Address 5 Lane Xang Avenue", "pick Country 2");
            Assert.Contains("Province: Select province of 2", screen);
            screen = session.Do("pick Province 1", "pick District 1");
            Assert.Contains("District: Chanthabuly of 2", screen);

            // A visitor goes straight to the contact step, the phone prefilled with the country's code.
            Assert.Contains("MobilePhone = +856", session.Do("tap Next"));
            screen = session.Do("type MobilePhone +8562055512345", "toggle AcceptPolicy", "tap Next");
            Assert.Contains("== ConfirmAccountSMSPage", screen);
            Assert.Matches("Reference: [0-9A-F]{6}", screen);

            var user = session.Store.FindUser("newvisitor");
            Assert.Equal("90", user.ProfileCode);
            Assert.True(user.Profile.IsCorporation);
            Assert.Equal("Lao Cars", user.Profile.FirstName);
            Assert.Equal(("002", 201, 20101), (user.Profile.CountryCode, user.Profile.ProvinceID, user.Profile.DistrictID));
            Assert.Equal("+8562055512345", user.Profile.Mobile1);
            Assert.Contains("== LoginPage", session.Do("tap \"Go to login\""));
        }

        [Fact]
        public void Without_the_countrys_phone_code_the_contact_step_still_opens_and_checks_the_number()
        {
            using var session = new Session();
            session.Store.MobileDefaults.Remove("002");
            ToRegister(session);
            ToProfile(session, "visitor", "newvisitor", "Visitor1234");
            session.Do("tap Corporation", "pick CorporationPrefix 1", "type CorporationName Lao Cars", "type Address 5 Lane Xang Avenue",
                "pick Country 2", "pick Province 1", "pick District 1");
            var screen = session.Do("tap Next");
            Assert.Contains("[toast Error] The country was not found.", screen);
            Assert.Contains("== ConfirmAccountPage", screen);
            // The number's rule comes with the country's phone code, so no number passes without it.
            screen = session.Do("type MobilePhone +8562055512345", "toggle AcceptPolicy", "tap Next");
            Assert.Contains("[toast Error] The mobile number is not valid.", screen);
            Assert.Contains("== ConfirmAccountPage", screen);
        }

        [Fact]
        public void The_credentials_step_checks_required_fields_taken_code_password_format_and_confirmation()
        {
            using var session = new Session();
            ToRegister(session);
            session.Do("tap \"Register as buyer\"");
            Assert.Contains("At least 8 characters.", session.Screen);
            Assert.Contains("[toast Warning] Please fill in the required fields.", session.Do("tap Next"));
            Assert.Contains("[toast Error] The user code BUYER01 is already taken.", session.Do("type UserCode BUYER01"));
            Assert.Contains("[toast Error] The password does not meet the password policy.", session.Do("type Password password"));
            Assert.Contains("[toast Error] The confirmation does not match the password.", session.Do("type ConfirmPassword passw0rd"));

            // The server's own check turns the taken code away even after the fields are fixed.
            var screen = session.Do("type Password Passw0rd1", "type ConfirmPassword Passw0rd1", "tap Next");
            Assert.Contains("[toast Error] The user code BUYER01 is already taken.", screen);
            Assert.Contains("== RegisterDetailPage", screen);
            Assert.Contains("== RegisterProfilePage", session.Do("type UserCode buyer02", "tap Next"));
        }

        [Fact]
        public void The_category_step_wants_one_ticked_and_charges_the_highest_fee_ticked()
        {
            using var session = new Session();
            ToRegister(session);
            ToProfile(session, "buyer", "newbuyer", "Newbuyer123");
            FillPerson(session);
            Assert.Contains("[toast Warning] Please select at least one item.", session.Do("tap Next"));

            // The dearest category ticks them all; unticking it leaves the others and their highest fee.
            var screen = session.Do("select listView 0");
            Assert.Equal(3, screen.Split("selected: True").Length - 1);
            Assert.Contains("To pay: 5,000", screen);
            screen = session.Do("select listView 0");
            Assert.Contains("[0] Car | 5,000 | THB | selected: False", screen);
            Assert.Contains("To pay: 3,000", screen);
        }

        [Fact]
        public void The_contact_step_wants_the_policy_accepted_and_a_valid_email_and_mobile()
        {
            using var session = new Session();
            ToRegister(session);
            ToProfile(session, "visitor", "newvisitor", "Visitor1234");
            FillPerson(session);
            Assert.Contains("[toast Error] Please accept the auction conditions.", session.Do("type Email anan@", "tap Next"));
            var screen = session.Do("toggle AcceptPolicy", "type MobilePhone 0812", "tap Next");
            Assert.Contains("The email address is not valid.", screen);
            Assert.Contains("The mobile number is not valid.", screen);
            Assert.Contains("== ConfirmAccountPage", screen);
            Assert.Null(session.Store.FindUser("newvisitor"));
        }
    }
}
