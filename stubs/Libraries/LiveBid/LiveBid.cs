// Stand-in for the LiveBid adapter (CYNENOR.LiveBid.Mobile.Adapter): live bidding is a separate product's module
// against a live-auction server; here it gives a plain page saying who is signed in, and tracks its own state.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CYNENOR.LiveBid.Mobile.Adapter
{
    public interface ILiveBidPageFactory
    {
        Task<ContentPage> GetLiveBidPage();
        void LogOut();
    }

    public interface ILiveBidInitialService
    {
        void InitLiveBid();
    }

    public class LiveBidStandInPage : ContentPage
    {
        public LiveBidStandInPage(string userName)
        {
            Title = "Live bidding";
            Content = new Label { Text = $"Live bidding stand-in: signed in as {userName}" };
        }
    }

    public class LiveBidPageFactory : ILiveBidPageFactory
    {
        private readonly Func<string> currentUserName;

        public LiveBidPageFactory(Func<string> currentUserName)
        {
            this.currentUserName = currentUserName;
        }

        public bool IsSignedIn { get; private set; }

        public Task<ContentPage> GetLiveBidPage()
        {
            IsSignedIn = true;
            return Task.FromResult<ContentPage>(new LiveBidStandInPage(currentUserName()));
        }

        public void LogOut()
        {
            IsSignedIn = false;
        }
    }

    public class LiveBidInitialService : ILiveBidInitialService
    {
        public bool IsInitialised { get; private set; }

        public void InitLiveBid()
        {
            IsInitialised = true;
        }
    }
}
