using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using PELROBEX.Host;
using PELROBEX.Server;

// The app and Xamarin.Forms keep static state: one app at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PELROBEX.Tests
{
    /// <summary>
    /// A fresh backend stand-in on a free loopback port and the app started against it in the phone stand-in,
    /// as a user starts them.
    /// </summary>
    public sealed class Session : IDisposable
    {
        private readonly WebApplication server;

        public Driver Phone { get; }
        public Store Store { get; }
        public string Screen { get; private set; }

        public Session()
        {
            server = Backend.StartAsync("http://127.0.0.1:0").GetAwaiter().GetResult();
            Store = server.Services.GetRequiredService<Store>();
            DTO.API.Url = server.Urls.First() + "/";
            // A phone starts the app in a new process; here the app's static state is put back as it starts.
            HttpClientExtension.Token = null;
            ViewModels.ViewModelBase.IsLoadConfigure = false;
            ViewModels.ViewModelBase.IsNavigating = false;
            SS.Xamarin.Helpers.Settings.CurrentUserLanguage = "EN";
            SS.Xamarin.Helpers.Settings.CurrentUserCulture = "en-US";
            SS.Xamarin.Helpers.Settings.CurrentUserYearFormat = "AD";
            SS.Xamarin.Helpers.Settings.CurrentUserLayout = "List";
            Phone = new Driver(TextWriter.Null);
            Screen = Phone.Start();
        }

        /// <summary>
        /// Runs the commands one after another and returns what the last one printed.
        /// </summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands) Screen = Phone.Run(command);
            return Screen;
        }

        public string SignIn(string userCode, string password)
        {
            return Do("tap LiveBid", $"type UserCode {userCode}", $"type Password {password}", "tap Login");
        }

        /// <summary>
        /// Signs the buyer in, accepting the auction policy the buyer is shown.
        /// </summary>
        public void SignInBuyer()
        {
            SignIn("buyer01", "Buyer@1234");
            Assert.Contains("== MyAccountPage", Do("tap Accept"));
        }

        /// <summary>
        /// The first word of each item of the list NAME on the screen (e.g. the item codes), in order.
        /// </summary>
        public static List<string> Items(string screen, string name)
        {
            var list = Regex.Match(screen, $@"^  {name}:\r?\n((?:    \[\d+\].*\r?\n?)*)", RegexOptions.Multiline).Groups[1].Value;
            return Regex.Matches(list, @"\[\d+\] (\S+)").Select(m => m.Groups[1].Value).ToList();
        }

        public void Dispose()
        {
            Phone.Dispose();
            server.StopAsync().GetAwaiter().GetResult();
        }
    }
}
