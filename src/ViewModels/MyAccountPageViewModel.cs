/*
 * A view model for the user's account page. Building it starts a background load of the account
 * from the server, sets up the commands and reloads the account whenever a "popped" message
 * arrives. The account's IsBuyer and HaveProxyPermission flags decide whether the live bid, proxy
 * bid and auction history commands act, and they also switch two icons to gray. Each navigation
 * command shows a loading dialog, builds a page through ViewFactory with an initializer for its
 * view model, and calls Navigate once the dialog is disposed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using PELROBEX.DTO.DTOs;
using PELROBEX.DTOs;
using PELROBEX.Views;
using Newtonsoft.Json;
using SS.Xamarin;
using SS.Xamarin.Helpers;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace PELROBEX.ViewModels
{
    public class MyAccountPageViewModel : ViewModelBase
    {
        /// <summary>
        /// These are the icons shown before the account loads. GetMyAccount may swap the proxy and
        /// auction icons for gray ones but never sets them back to these.
        /// </summary>
        private Xamarin.Forms.ImageSource liveBidImage = Xamarin.Forms.ImageSource.FromResource("PELROBEX.Images.HummerLiveRed.png");
        private Xamarin.Forms.ImageSource comingsoonImage = Xamarin.Forms.ImageSource.FromResource("PELROBEX.Images.Coming_Soon.png");
        private Xamarin.Forms.ImageSource myProxyBidImage = Xamarin.Forms.ImageSource.FromResource("PELROBEX.Images.proxyBid.png");
        private Xamarin.Forms.ImageSource myAuctionItemImage = Xamarin.Forms.ImageSource.FromResource("PELROBEX.Images.clockRed.png");

        private ICommand liveBidCmd;
        private ICommand proxyCmd;
        private ICommand favCmd;
        private ICommand myInfoCmd;
        private ICommand myAuctionCmd;

        private UserAccountDTO myAccount;
        public UserAccountDTO MyAccount
        {
            // Creates an empty account on first read, so bindings and the command checks see false
            // flags instead of null while the load is still pending.
            get { if (this.myAccount == null) { this.myAccount = new UserAccountDTO(); } return this.myAccount; }
            set { SetProperty(ref this.myAccount, value); OnPropertyChanged(nameof(this.MyAccount)); }
        }

        /// <summary>
        /// Each label is looked up on every read, so a binding that refreshes gets the current
        /// translation.
        /// </summary>
        public string LblLiveBid { get { return TranslateLabel.Get("LblLiveBid"); } }
        public string LblItem { get { return TranslateLabel.Get("LblItem"); } }
        public string LblProxyBid { get { return TranslateLabel.Get("LblProxyBid"); } }
        public string LblFavorite { get { return TranslateLabel.Get("LblFavorite"); } }
        public string LblMyInfo { get { return TranslateLabel.Get("LblMyInfo"); } }
        public string LblMyAuction { get { return TranslateLabel.Get("LblMyAuction"); } }

        public Xamarin.Forms.ImageSource LiveBidImage { get { return liveBidImage; } set { SetProperty(ref liveBidImage, value); OnPropertyChanged(nameof(LiveBidImage)); } }
        public Xamarin.Forms.ImageSource ComingsoonImage { get { return comingsoonImage; } set { SetProperty(ref comingsoonImage, value); OnPropertyChanged(nameof(ComingsoonImage)); } }
        public Xamarin.Forms.ImageSource MyProxyBidImage { get { return myProxyBidImage; } set { SetProperty(ref myProxyBidImage, value); OnPropertyChanged(nameof(MyProxyBidImage)); } }
        public Xamarin.Forms.ImageSource MyAuctionItemImage { get { return myAuctionItemImage; } set { SetProperty(ref myAuctionItemImage, value); OnPropertyChanged(nameof(MyAuctionItemImage)); } }

        public MyAccountPageViewModel()
        {
            NavBarDetail.IsShowBurger = true;

            // The account load is fire-and-forget, so the constructor returns before any data
            // arrives. Until it completes, MyAccount is the empty placeholder and the gated
            // commands do nothing.
            _ = Task.Run(async () => { await this.GetData().ConfigureAwait(false); });

            this.liveBidCmd = new Command(this.LiveBid);
            this.proxyCmd = new Command(async () => { await ProxyBid(); });
            this.favCmd = new Command(async () => { await Favorite(); });
            this.myInfoCmd = new Command(async () => { await MyInfo(); });
            this.myAuctionCmd = new Command(async () => { await MyAuction(); });

            // The flag is set before the task starts, so later checks of IsLoadConfigure do not
            // start LoadConfiguration a second time.
            if (!IsLoadConfigure)
            {
                IsLoadConfigure = true;
                _ = Task.Run(async () => { await LoadConfiguration(); });
            }

            // Removing any earlier "popped" subscription held by this instance keeps the handler
            // registered at most once.
            MessagingCenter.Unsubscribe<NavBarDTO>(this, "popped");
            MessagingCenter.Subscribe<NavBarDTO>(this, "popped", async (NavBarDTO sender) =>
            {
                // The refresh runs only for a signed-in user with a non-empty user code. Otherwise
                // the message is ignored.
                if (App.UserAccount != null && !string.IsNullOrEmpty( App.UserAccount.UserCode))
                {
                    await GetMyAccount().ConfigureAwait(false);
                }
            });
        }

        public async Task GetData()
        {
            // Runs on a thread pool thread. The nav bar title is set only after GetMyAccount
            // finishes, and it is read straight from App.UserAccount.UserName.
            await Task.Run(async () =>
            {
                await GetMyAccount().ConfigureAwait(false);

                NavBarDetail.IsShowNavbarTitle = false;
                NavBarDetail.IsShowNavbarSubTitle = false;
                NavBarDetail.IsShowTitle = true;
                NavBarDetail.Title = App.UserAccount.UserName;
            });
        }

        public async Task GetMyAccount()
        {
            // The user code is escaped for the query string, and a null code is sent as an empty
            // value. The current language setting goes with the request.
            HttpResponseMessage response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(PELROBEX.DTO.API.BaseUrl + "MyInformation/GetMyAccount/?UserCode=" + Uri.EscapeDataString(App.UserAccount.UserCode ?? ""), HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(false);

            var resultJson = string.Empty;
            // A missing response, missing content or any status other than OK leaves MyAccount
            // unchanged and shows an error toast, with 5 passed as its last argument.
            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                resultJson = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // This replaces the whole account object. UserName and Email are then copied from
                // App.UserAccount, so those two fields come from the local session and not from
                // the server reply.
                MyAccount = JsonConvert.DeserializeObject<UserAccountDTO>(resultJson);
                MyAccount.UserName = App.UserAccount.UserName;
                MyAccount.Email = App.UserAccount.Email;
                // The gray icons are only ever set here, never cleared. A later refresh that
                // grants permission leaves them gray.
                if (!MyAccount.HaveProxyPermission) { MyProxyBidImage = Xamarin.Forms.ImageSource.FromResource("PELROBEX.Images.proxyBidGray.png"); }

                if (!MyAccount.IsBuyer) { MyAuctionItemImage = Xamarin.Forms.ImageSource.FromResource("PELROBEX.Images.clockGray.png"); }
            }
            else
            {
                _ = ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5);
            }
        }

        public ICommand LiveBidCmd { get { return this.liveBidCmd; } }
        public void LiveBid()
        {
            // For a non-buyer, the tap does nothing.
            if (MyAccount.IsBuyer) { LiveBidCommand.Execute(null); }
        }

        public ICommand ProxyCmd { get { return proxyCmd; } }
        public async Task ProxyBid()
        {
            if (MyAccount.HaveProxyPermission)
            {
                Page page = null;
                // The page is built inside the loading dialog's scope, but Navigate runs after the
                // scope ends, so the dialog is closed before navigation starts.
                using (Dialogs.Loading())
                {
                    await Task.Delay(300);

                    StackObjectDTO stkObject = new StackObjectDTO();
                    // On Android only, a record of the target page is kept in App.PageStack. On
                    // other platforms stkObject is filled by the initializer but never stored.
                    if (Device.OS == TargetPlatform.Android)
                    {
                        MainPage rootPage = Application.Current.MainPage as MainPage;
                        // Keeps only the text after the last dot of the full type name, so
                        // "PELROBEX.Views.MyProxyBidPage" gives "MyProxyBidPage".
                        stkObject.PageName = typeof(MyProxyBidPage).ToString().Substring(typeof(MyProxyBidPage).ToString().LastIndexOf('.') + 1);
                        // The current detail stack is saved only when it holds more than the root
                        // page. With a single page, PageStack is left unset.
                        if (rootPage.Detail.Navigation.NavigationStack.Count > 1)
                        {
                            stkObject.PageStack = rootPage.Detail.Navigation.NavigationStack;
                        }
                        // This replaces the last entry instead of pushing a new one. Two entries
                        // stay two, with the last now this page, and an empty list becomes one
                        // entry.
                        if (App.PageStack.Count > 0) { App.PageStack.RemoveAt(App.PageStack.Count - 1); }
                        App.PageStack.Add(stkObject);
                    }

                    // The initializer waits for GetData, passing "MyAccountPage", and only then
                    // stores the view model on the stack record.
                    page = new NavigationPage(ViewFactory.CreatePage<MyProxyBidPageViewModel, MyProxyBidPage>(async (viewModel, page) =>
                    {
                        await viewModel.GetData("MyAccountPage").ConfigureAwait(false);
                        stkObject.BindingContext = viewModel;
                    }));
                }

                // Proxy and favorite pass true as the second argument to Navigate, while info and
                // auction history pass false.
                Navigate(page, true, 0, "MyProxy");
            }
        }

        public ICommand FavCmd { get { return favCmd; } }
        public async Task Favorite()
        {
            // Unlike ProxyBid, this command has no permission check and runs for every account.
            Page page = null;
            using (Dialogs.Loading())
            {
                await Task.Delay(300);

                // Uses the same Android page-stack bookkeeping as ProxyBid, with MyFavoritePage as
                // the recorded name.
                StackObjectDTO stkObject = new StackObjectDTO();
                if (Device.OS == TargetPlatform.Android)
                {
                    MainPage rootPage = Application.Current.MainPage as MainPage;
                    stkObject.PageName = typeof(MyFavoritePage).ToString().Substring(typeof(MyFavoritePage).ToString().LastIndexOf('.') + 1);
                    if (rootPage.Detail.Navigation.NavigationStack.Count > 1)
                    {
                        stkObject.PageStack = rootPage.Detail.Navigation.NavigationStack;
                    }
                    if (App.PageStack.Count > 0) { App.PageStack.RemoveAt(App.PageStack.Count - 1); }
                    App.PageStack.Add(stkObject);
                }

                page = new NavigationPage(ViewFactory.CreatePage<MyFavoritePageViewModel, MyFavoritePage>(async (viewModel, page) =>
                {
                    await viewModel.GetData("MyAccountPage").ConfigureAwait(false);
                    stkObject.BindingContext = viewModel;
                }));
            }
            Navigate(page, true, 0, "MyFavorite");
        }

        public ICommand MyInfoCmd { get { return myInfoCmd; } }
        public async Task MyInfo()
        {
            Page page = null;
            using (Dialogs.Loading())
            {
                await Task.Delay(300);
                page = new NavigationPage(ViewFactory.CreatePage<MyInfoPageViewModel, MyInfoPage>((vm, page) =>
                {
                    // Passes the visitor flag from the current account. If the load has not
                    // finished, the placeholder gives false.
                    vm.SetIsVisitor(this.MyAccount.IsVisitor);
                }));
            }
            Navigate(page, false, 0, "MyInfo");
        }

        public ICommand MyAuctionCmd { get { return myAuctionCmd; } }
        public async Task MyAuction()
        {
            if (MyAccount.IsBuyer)
            {
                Page page = null;
                using (Dialogs.Loading())
                {
                    await Task.Delay(300);

                    // The auction list is fetched while the loading dialog is up, before the page
                    // is built. On failure it is null, and that null is passed on as is.
                    System.Collections.Generic.List<MyAuctionDTO> dataDTO = await this.GetMyAuctionData();

                    page = new NavigationPage(ViewFactory.CreatePage<MyAuctionHistoryPageViewModel, MyAuctionHistoryPage>(async (viewModel, page) =>
                    {
                        await viewModel.GetMyAuctionData(dataDTO);
                    }));
                }

                Navigate(page, false, 0, "MyAuctionHistoryByYear");
            }
        }

        public async Task<List<MyAuctionDTO>> GetMyAuctionData()
        {
            List<MyAuctionDTO> auctionList = null;
            // The query key here is "userCode", in lower camel case, unlike "UserCode" in
            // GetMyAccount.
            HttpResponseMessage response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(DTO.API.BaseUrl + "User/GetMyAuction/?userCode=" + Uri.EscapeDataString(App.UserAccount.UserCode ?? ""), HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(false);

            string resultJson = string.Empty;
            // Unlike GetMyAccount, a failed request shows no toast and simply returns null.
            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                resultJson = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                auctionList = JsonConvert.DeserializeObject<List<MyAuctionDTO>>(resultJson);
            }
            return auctionList;
        }

    }
}
