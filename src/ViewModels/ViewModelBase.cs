/*
 * Base view model that the app's screens share for property-change notification, toasts, culture
 * setup and navigation into the main page's detail area. The bottom-bar commands build a target
 * page on a worker thread behind a loading dialog, record it in App.PageStack on Android, then
 * hand it to Navigate on the main thread. Navigate is guarded by the static IsNavigating flag,
 * which stays set until Page_Appearing clears it after a short delay, so a second tap during a
 * transition is dropped. LoadConfiguration fetches server settings as a string dictionary and
 * feeds them to the history limit, share-policy labels and live-bid startup before starting
 * background posts.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using PELROBEX.Helpers;
using SS.Xamarin.Helpers;
using SS.Xamarin.Services;
using PELROBEX.DTOs;
using Acr.UserDialogs;
using PELROBEX.DTO;
using XLabs.Forms.Mvvm;
using SS.Xamarin;
using Xamarin.Forms;
using PELROBEX.DTO.DTOs;
using CYNENOR.LiveBid.Mobile.Adapter;
using System.Net.Http;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Net;

namespace PELROBEX.ViewModels
{
    public class ViewModelBase : ViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Created lazily by the TranslateLabel property and then shared by every view model in the
        /// process.
        /// </summary>
        private static TranslateLabel translateLabel = null;
        
        /// <summary>
        /// Per-instance; created on the first read of NavBarDetail.
        /// </summary>
        private NavBarDTO navBarDetail;

        private readonly static object _lockObject = new object();

        /// <summary>
        /// Assigns and raises PropertyChanged only when the value differs under
        /// EqualityComparer&lt;T&gt;.Default; for example setting an int field holding 3 to 3 again
        /// does nothing, while 4 stores it and notifies with the caller's property name.
        /// </summary>
        protected void SetObservableProperty<T>(ref T field, T value, [CallerMemberName]string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            OnPropertyChanged(propertyName);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Static, so it holds the pageName passed to the most recent Navigate call from any view
        /// model.
        /// </summary>
        public static string PageName { get; set; }

        public static bool IsLoadConfigure { get; set; }

        public string PreviousPage { get; set; }

        public object PreviousPageInitialData { get; set; }

        /// <summary>
        /// Static guard shared by all view models; Navigate sets it, and Page_Appearing or one of
        /// Navigate's early returns clears it.
        /// </summary>
        public static bool IsNavigating { get; set; }

        public static TranslateLabel TranslateLabel
        {
            get
            {
                if (translateLabel == null)
                {
                    translateLabel = new TranslateLabel();
                }
                return translateLabel;
            }
        }

        /// <summary>
        /// Built when the view model is constructed, from API.Url followed by
        /// "Web/PlaceholderImage".
        /// </summary>
        private UriImageSource placeHolderImageSource = new UriImageSource { Uri = new Uri($"{API.Url}Web/PlaceholderImage") };

        /// <summary>
        /// The backing field is static, so this flag, like the count below, is shared by every view
        /// model, though the setter raises change notification only on the instance it was called
        /// on.
        /// </summary>
        protected static bool isShowNotification = false;
        public bool IsShowNotification
        {
            get { return isShowNotification; }
            set
            {
                SetProperty(ref isShowNotification, value);
                OnPropertyChanged("IsShowNotification");
            }
        }

        protected static int notificationNumber = 0;
        public int NotificationNumber
        {
            get { return notificationNumber; }
            set
            {
                SetProperty(ref notificationNumber, value);
                OnPropertyChanged("NotificationNumber");
            }
        }

        /// <summary>
        /// Returns the Acr.UserDialogs singleton; the commands below use it for their loading
        /// overlays.
        /// </summary>
        public IUserDialogs Dialogs
        {
            get
            {
                return UserDialogs.Instance;
            }
        }

        /// <summary>
        /// Resolves the localizer from the XLabs container and sets the culture on every
        /// construction: "th-TH" when the user's year format setting is "BE", and "en-US" for any
        /// other value.
        /// </summary>
        public ViewModelBase()
        {
            ILocalize Localized = XLabs.Ioc.Resolver.Resolve<ILocalize>();
            if (Settings.CurrentUserYearFormat == "BE")
                Localized.SetCulture(new System.Globalization.CultureInfo("th-TH"));
            else
                Localized.SetCulture(new System.Globalization.CultureInfo("en-US"));
        }
        /// <summary>
        /// Raises PropertyChanged with the given name, or the calling member's name when none is
        /// passed; nothing happens when no handler is attached.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// time is in seconds. On iOS the toast call is posted to the main thread and this task
        /// completes without waiting for it; on other platforms the notificator's task is awaited
        /// here.
        /// </summary>
        public async Task ShowMessage(ToastNotificationType type, string message, int time = 5)
        {
            IToastNotificator notificator = DependencyService.Get<IToastNotificator>();
            if (Device.OS == TargetPlatform.iOS)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await notificator.Notify(type, string.Empty, message, TimeSpan.FromSeconds(time)).ConfigureAwait(false);
                });
            }
            else
            {
                await notificator.Notify(type, string.Empty, message, TimeSpan.FromSeconds(time)).ConfigureAwait(false);
            };
        }
        /// <summary>
        /// Dismisses the toasts shown through the same notificator service.
        /// </summary>
        public void HideAllAlert()
        {
            DependencyService.Get<IToastNotificator>().HideAll();
        }

        public NavBarDTO NavBarDetail
        {
            get
            {
                if (navBarDetail == null)
                    navBarDetail = new NavBarDTO();
                return navBarDetail;
            }
        }

        /// <summary>
        /// Creates the page on a thread-pool thread and hands it back through the captured
        /// variable; the result is null if the factory's product is not a Page.
        /// </summary>
        private async Task<Page> CreateCalendarPage()
        {
            Page page = null;
            await Task.Run(() => { page = XLabs.Forms.Mvvm.ViewFactory.CreatePage<CalendarPageViewModel, Views.CalendarPage>() as Page; });
            return page;
        }

        /// <summary>
        /// Each read runs a full garbage collection and returns a new Command instance.
        /// </summary>
        public Command CalendarCommand
        {
            get
            {
                GC.Collect();
                return new Command(async () =>
                {
                    // Lets an open product detail page run its proxy step before it is left.
                    await CheckConfirmProxy();
                    IEventTracker eventTracker = XLabs.Ioc.Resolver.Resolve<IEventTracker>();
                    eventTracker.SendEvent("navigate_from_bottom", "screen_name", "CalendarPage");
                    eventTracker.SendEvent("navigate", "screen_name", "CalendarPage");
                    Page calendarPage = null;
                    // The 100 ms delay comes before page creation inside the loading scope so the
                    // overlay is up while the page is built; the overlay closes when the using
                    // block ends.
                    using (Dialogs.Loading(""))
                    {
                        await Task.Delay(TimeSpan.FromMilliseconds(100));
                        // With ConfigureAwait(false) the code after this may run off the UI
                        // thread, which is why the navigation below is posted with
                        // BeginInvokeOnMainThread.
                        calendarPage = await CreateCalendarPage().ConfigureAwait(false);
                    }

                    //Save page to stacks
                    if (Device.OS == TargetPlatform.Android)
                    {
                        var mainPage = Application.Current.MainPage as Views.MainPage;
                        var itemPage = new StackObjectDTO();
                        // Stores the simple type name: "PELROBEX.Views.CalendarPage" becomes
                        // "CalendarPage".
                        itemPage.PageName = typeof(Views.CalendarPage).ToString().Substring(typeof(Views.CalendarPage).ToString().LastIndexOf('.') + 1);
                        // PageStack is filled only when the detail stack holds more than one page,
                        // that is when something sits above its root; otherwise it keeps its
                        // default.
                        if (mainPage.Detail.Navigation.NavigationStack.Count > 1) itemPage.PageStack = mainPage.Detail.Navigation.NavigationStack;
                        App.PageStack.Add(itemPage);
                    }

                    //Navigate
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // resetPage true makes Navigate replace the whole detail page instead of
                        // pushing onto its stack.
                        Navigate(new NavigationPage(calendarPage), true, 0, "CalendarPage");
                    });
                });
            }
        }

        private async Task<Page> CreateSearchPage()
        {
            Page page = null;
            await Task.Run(() => { page = XLabs.Forms.Mvvm.ViewFactory.CreatePage<SearchPageViewModel, Views.SearchPage>() as Page; });
            return page;
        }
        
        public UriImageSource PlaceHolderImageSource
        {
            get
            {
                return placeHolderImageSource;
            }
        }
        
        /// <summary>
        /// Same flow as CalendarCommand, except the Android stack entry is recorded before the
        /// tracking events and the loading overlay.
        /// </summary>
        public Command SearchCommand
        {
            get
            {
                GC.Collect();
                return new Command(async () =>
                {
                    await CheckConfirmProxy();

                    //Save page to stacks
                    if (Device.OS == TargetPlatform.Android)
                    {
                        var mainPage = Application.Current.MainPage as Views.MainPage;
                        var itemPage = new StackObjectDTO();
                        itemPage.PageName = typeof(Views.SearchPage).ToString().Substring(typeof(Views.SearchPage).ToString().LastIndexOf('.') + 1);
                        if (mainPage.Detail.Navigation.NavigationStack.Count > 1) itemPage.PageStack = mainPage.Detail.Navigation.NavigationStack;
                        App.PageStack.Add(itemPage);
                    }


                    IEventTracker eventTracker = XLabs.Ioc.Resolver.Resolve<IEventTracker>();
                    eventTracker.SendEvent("navigate_from_bottom", "screen_name", "SearchPage");
                    eventTracker.SendEvent("navigate", "screen_name", "SearchPage");
                    Page searchPage = null;
                    using (Dialogs.Loading(""))
                    {
                        await Task.Delay(TimeSpan.FromMilliseconds(100));
                        searchPage = await CreateSearchPage().ConfigureAwait(false);
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigate(new NavigationPage(searchPage), true, 0, "SearchPage");
                    });
                });
            }
        }
        
        private async Task<Page> CreateLiveBidPage()
        {
            Page page = null;
            await Task.Run(() => { page = XLabs.Forms.Mvvm.ViewFactory.CreatePage<LiveBidLanesListViewModel, Views.LiveBidLanesList>() as Page; });
            return page;
        }
        
        /// <summary>
        /// Unlike the other bottom-bar commands, this one skips CheckConfirmProxy and sends no
        /// tracking events.
        /// </summary>
        public Command LiveBidCommand
        {
            get
            {
                GC.Collect();
                return new Command(async () =>
                {

                    //Save page to stacks
                    if (Device.OS == TargetPlatform.Android)
                    {
                        var mainPage = Application.Current.MainPage as Views.MainPage;
                        var itemPage = new StackObjectDTO();
                        // The page opened below: live bidding for a signed-in user, else the login page.
                        var pageType = App.UserAccount != null && !string.IsNullOrEmpty(App.UserAccount.UserCode) ? typeof(Views.LiveBidLanesList) : typeof(Views.LoginPage);
                        itemPage.PageName = pageType.ToString().Substring(pageType.ToString().LastIndexOf('.') + 1);
                        if (mainPage.Detail.Navigation.NavigationStack.Count > 1) itemPage.PageStack = mainPage.Detail.Navigation.NavigationStack;
                        App.PageStack.Add(itemPage);
                    }

                    // A user counts as signed in only when an account exists and its UserCode is
                    // non-empty; the same test chose pageType above, so the stack entry matches
                    // the page opened.
                    if (App.UserAccount != null && !string.IsNullOrEmpty(App.UserAccount.UserCode))
                    {

                        ContentPage liveBidPage;
                        using (Dialogs.Loading(""))
                        {
                            await Task.Delay(TimeSpan.FromMilliseconds(100));
                            // The page comes from the registered ILiveBidPageFactory; when it
                            // returns null no navigation happens, while the Android stack entry
                            // recorded above remains.
                            liveBidPage = await XLabs.Ioc.Resolver.Resolve<ILiveBidPageFactory>()
                                        .GetLiveBidPage();

                            if (liveBidPage != null)
                            {
                                // Navigation is only queued here, so the loading overlay closes as
                                // soon as the using block ends, possibly before the page is shown.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Navigate(new NavigationPage(liveBidPage), true, 0, "LiveBidLaneList");
                                });
                            }
                        }
                    }
                    else
                    {
                        using (Dialogs.Loading(""))
                        {
                            await Task.Delay(TimeSpan.FromMilliseconds(100));
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // The login page is created on the main thread inside the queued
                                // action, with its view model's IsFromUnauthorized set to false
                                // before the page is wrapped.
                                Navigate(new NavigationPage((Page)XLabs.Forms.Mvvm.ViewFactory.CreatePage<LoginPageViewModel, PELROBEX.Views.LoginPage>((viewmodel, page) =>
                                {
                                    viewmodel.IsFromUnauthorized = false;
                                })), true, 0, "LoginPage");
                            });
                        }
                    }
                });
            }
        }
        
        private async Task<Page> CreateNotificationPage()
        {
            Page page = null;
            await Task.Run(() => { page = XLabs.Forms.Mvvm.ViewFactory.CreatePage<NotificationPageViewModel, Views.NotificationPage>() as Page; });
            return page;
        }
        
        /// <summary>
        /// Same flow as SearchCommand, for the notification page.
        /// </summary>
        public Command NotifyCommand
        {
            get
            {
                GC.Collect();
                return new Command(async () =>
                {
                    
                    await CheckConfirmProxy();
                    
                    //Save page to stacks
                    if (Device.OS == TargetPlatform.Android)
                    {
                        var mainPage = Application.Current.MainPage as Views.MainPage;
                        var itemPage = new StackObjectDTO();
                        itemPage.PageName = typeof(Views.NotificationPage).ToString().Substring(typeof(Views.NotificationPage).ToString().LastIndexOf('.') + 1);
                        if (mainPage.Detail.Navigation.NavigationStack.Count > 1) itemPage.PageStack = mainPage.Detail.Navigation.NavigationStack;
                        App.PageStack.Add(itemPage);
                    }
                    
                    IEventTracker eventTracker = XLabs.Ioc.Resolver.Resolve<IEventTracker>();
                    eventTracker.SendEvent("navigate_from_bottom", "screen_name", "NotificationPage");
                    eventTracker.SendEvent("navigate", "screen_name", "NotificationPage");
                    Page notipage = null;
                    
                    using (Dialogs.Loading(""))
                    {
                        await Task.Delay(TimeSpan.FromMilliseconds(100));
                        notipage = await CreateNotificationPage().ConfigureAwait(false);
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigate(new NavigationPage(notipage), true, 0, "NotificationPage");
                    });
                });
            }
        }
        
        /// <summary>
        /// Shows page in the main page's detail area: with resetPage it replaces Detail, with
        /// popPreviousNum above zero it pops that many pages and then pushes, otherwise it just
        /// pushes. A call made while IsNavigating is set is ignored, so the flag has to be cleared
        /// before any later navigation can work.
        /// </summary>
        public async Task Navigate(Page page, bool resetPage = false, int popPreviousNum = 0, string pageName = "")
        {
            if (IsNavigating)
            {
                return;
            }
            IsNavigating = true;
            var app = Application.Current as App;
            var mainPage = (Views.MainPage)app.MainPage;
            PageName = pageName;
            NavigationPage newPage = page as NavigationPage;
            
            // When the current account must change its password and the target is anything but
            // ChangePasswordPage, the account is swapped for a blank one whose Email shows the
            // translated "Welcome" text, and the stored token is cleared before the page is shown.
            if (newPage != null && !(newPage.CurrentPage is Views.ChangePasswordPage) && App.UserAccount != null && App.UserAccount.IsForceChangePassword)
            {
                App.UserAccount = new UserAccountDTO();
                App.UserAccount.UserCode = "";
                App.UserAccount.UserName = "";
                App.UserAccount.Email = TranslateLabel.Get("Welcome");
                HttpClientExtension.Token = string.Empty;
            }
            
            if (resetPage)
            {
                // Returns early, releasing the flag, when the detail page's type equals the type
                // of the incoming wrapper's current page.
                if (newPage != null && newPage.CurrentPage != null && mainPage != null && mainPage.Detail != null && mainPage.Detail is NavigationPage && (mainPage.Detail as NavigationPage).GetType() == newPage.CurrentPage.GetType())
                {
                    IsNavigating = false;
                    return;
                }
                
                // Hooking Appearing is what later clears IsNavigating; Detail is assigned on the
                // main thread because Navigate may be running on a worker.
                page.Appearing += Page_Appearing;
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (mainPage != null) mainPage.Detail = page;
                });
            }
            else if(popPreviousNum>0)
            {
                for (int i = 0; i < popPreviousNum; i++)
                {
                    // Pops run in order without animation, so popPreviousNum 2 removes the top two
                    // pages before the push.
                    await mainPage.Detail.Navigation.PopAsync(false);
                }
                
                // Hides the bar and back button on the page passed in; when that is a
                // NavigationPage wrapper, its inner CurrentPage is what gets pushed.
                NavigationPage.SetHasNavigationBar(page, false);
                NavigationPage.SetHasBackButton(page, false);

                var detailPage = mainPage.Detail as NavigationPage;

                if (newPage != null)
                {
                    // A push of a page whose type matches the page already on top is skipped, so
                    // pressing the same bottom button twice does not stack duplicates.
                    if (detailPage.CurrentPage != null && newPage.CurrentPage != null && detailPage.CurrentPage.GetType() == newPage.CurrentPage.GetType())
                    {
                        IsNavigating = false;
                        return;
                    }
                    
                    // The wrapper is unwrapped so its inner page joins the existing detail stack
                    // instead of nesting one NavigationPage inside another.
                    newPage.CurrentPage.Appearing += Page_Appearing;
                    await detailPage.PushAsync(newPage.CurrentPage, false);
                }
                else
                {
                    if (detailPage.CurrentPage != null && detailPage.CurrentPage.GetType() == page.GetType())
                    {
                        IsNavigating = false;
                        return;
                    }
                    page.Appearing += Page_Appearing;
                    await detailPage.PushAsync(page, false);
                }
            }
            else
            {

                // Same push logic as the branch above, without popping first.
                NavigationPage.SetHasNavigationBar(page, false);
                NavigationPage.SetHasBackButton(page, false);

                var detailPage = mainPage.Detail as NavigationPage;
                if (newPage != null)
                {
                    if (detailPage.CurrentPage != null && newPage.CurrentPage != null && detailPage.CurrentPage.GetType() == newPage.CurrentPage.GetType())
                    {
                        IsNavigating = false;
                        return;
                    }

                    newPage.CurrentPage.Appearing += Page_Appearing;
                    await detailPage.PushAsync(newPage.CurrentPage, false);
                }
                else
                {
                    if (detailPage.CurrentPage != null && detailPage.CurrentPage.GetType() == page.GetType())
                    {
                        IsNavigating = false;
                        return;
                    }

                    page.Appearing += Page_Appearing;
                    await detailPage.PushAsync(page, false);
                }
            }
            // Reached after a reset or a push but never after an early return; closes the master
            // pane so the new detail page is visible.
            mainPage.IsPresented = false;
        }
        
        /// <summary>
        /// Clears IsNavigating on the main thread after a pause of 1000 ms on Android and 400 ms
        /// elsewhere, so further navigation stays blocked for that long after the new page appears.
        /// </summary>
        private void Page_Appearing(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {   
                if (Device.OS == TargetPlatform.Android)
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(1000));
                    IsNavigating = false;
                }
                else
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(400));
                    IsNavigating = false;
                }
            });
        }
        
        /// <summary>
        /// Looks at the page on top of the detail stack; only a ProductDetailPage whose view model
        /// has IsEnableProxy set gets its OnProxy awaited, otherwise this returns at once.
        /// </summary>
        public async Task CheckConfirmProxy()
        {
            var mainPage = Application.Current.MainPage as PELROBEX.Views.MainPage;
            var detailPage = mainPage.Detail as NavigationPage;
            if (detailPage.CurrentPage is PELROBEX.Views.ProductDetailPage)
            {
                var detailpagemodel = (detailPage.CurrentPage as Page).BindingContext as ProductDetailPageViewModel;
                if (detailpagemodel.IsEnableProxy)
                    await detailpagemodel.OnProxy();
            }
        }

        /// <summary>
        /// Order matters: the configuration must arrive before the history limit, share labels and
        /// live-bid setup use it, and a null result stops everything, including the background
        /// posts.
        /// </summary>
        public async Task LoadConfiguration()
        {
            ILiveBidInitialService liveBidService = XLabs.Ioc.Resolver.Resolve<ILiveBidInitialService>();
            
            var configs = await GetConfiguration().ConfigureAwait(false);
            if (configs == null) return;
            
            InitialiHistoryStack(configs);

            InitGoogleAnalytic(configs);

            // Every key starting with "SharePolicy" is copied into LanguageLabel.Labels,
            // overwriting any label already under the same key.
            foreach (var item in configs.Where(x => x.Key.StartsWith("SharePolicy")))
            {
                LanguageLabel.Labels[item.Key] = item.Value;
            }

            liveBidService.InitLiveBid();

            // Both tasks are started without being awaited, so this method finishes before their
            // requests complete and their outcome is not seen here.
            RegisterUniqueID().ConfigureAwait(false);
            SendingLastestException().ConfigureAwait(false);
        }

        /// <summary>
        /// Changes App.HistoryStack only when the key "67" exists; a value that converts gives that
        /// number, for example "20" gives 20, and a null conversion gives 10.
        /// </summary>
        private void InitialiHistoryStack(Dictionary<string, string> configs)
        {
            var stackValue = string.Empty;
            if (configs.TryGetValue("67", out stackValue))
            {
                App.HistoryStack = TypeConverter.ToInteger(stackValue) ?? 10;
            }
        }

        private async Task<Dictionary<string, string>> GetConfiguration()
        {
            // The request is waited on synchronously through Result; only the body read further
            // down is awaited.
            var responseMessage = HttpClientExtension.HttpClientInstance.SendAsyncWithToken(PELROBEX.DTO.API.BaseUrl + "Parameter/GetConfiguration",
                HttpMethod.Get).Result;
            // A missing response, missing content or any status other than 200 OK yields null,
            // with an error toast shown on Android only.
            if (responseMessage == null || responseMessage.Content == null || responseMessage.StatusCode != HttpStatusCode.OK)
            {
                if (Device.OS == TargetPlatform.Android)
                {
                    IToastNotificator notificator = DependencyService.Get<IToastNotificator>();
                    TranslateLabel translateLabel = new TranslateLabel();
                    notificator.Notify(ToastNotificationType.Error, "Error", translateLabel.Get("PleaseConnectToInternet"), TimeSpan.FromSeconds(5)).ConfigureAwait(false);
                }
                return null;
            }
            else
            {
                var resultString = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
                // The body must be a flat JSON object of string values; for example {"67":"20"}
                // becomes one entry with key "67" and value "20".
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(resultString);
            }
        }

        /// <summary>
        /// Posts the stored error log when it holds more than whitespace, and clears it only after
        /// a 200 OK, so a failed or rejected post keeps the log for the next LoadConfiguration.
        /// </summary>
        private async Task SendingLastestException()
        {
            if (!string.IsNullOrEmpty(Settings.CurrentErrorLog.Trim()))
            {
                var parameter = new ParameterValueDTO();
                parameter.Data = Settings.CurrentErrorLog;
                var responseMessage = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(PELROBEX.DTO.API.BaseUrl + $"Log/PostLog/",
                    HttpMethod.Post, parameter, Settings.CurrentUserLanguage);
                if (responseMessage != null)
                {
                    if (responseMessage.StatusCode == HttpStatusCode.OK)
                    {
                        Settings.CurrentErrorLog = string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// Posts the device's unique ID; the send is not awaited, so its response is neither waited
        /// for nor examined.
        /// </summary>
        private async Task RegisterUniqueID()
        {
            var parameter = new ParameterValueDTO();
            parameter.Data = Settings.GetUniqueID;
            HttpClientExtension.HttpClientInstance.SendAsyncWithToken(PELROBEX.DTO.API.BaseUrl + $"Account/PostUniqueID/",
                        HttpMethod.Post, parameter, Settings.CurrentUserLanguage);
        }

        /// <summary>
        /// Reads the value under key "35" into a local; when the key is missing TryGetValue leaves
        /// the local null.
        /// </summary>
        private void InitGoogleAnalytic(Dictionary<string, string> configs)
        {
            var GoogleAnalyticsTrackingId = string.Empty;
            configs.TryGetValue("35", out GoogleAnalyticsTrackingId);
        }

        /// <summary>
        /// Binding converter that inverts a bool in both directions; because of the unboxing cast,
        /// a null or non-bool value throws instead of converting.
        /// </summary>
        public class NegateBooleanConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return !(bool)value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return !(bool)value;
            }
        }

    }
}
