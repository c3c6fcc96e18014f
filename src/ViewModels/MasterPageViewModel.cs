/*
 * Builds the side menu and turns menu picks into navigation. GetData, started from the constructor
 * without being awaited, fetches the user's menu into the static Menu, keeps only entries in the
 * current language and sizes the list at 48 per item. SelectMenu opens a ProgramPath that looks
 * like a host name in the system browser, navigates to a created page for any other non-empty
 * path, and logs out on an empty one. SelectGeneralMenu does only the page step. InvokePage finds
 * the view and view-model types by name, so each ProgramPath must match both class names.
 */
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using PELROBEX.DTOs;
using PELROBEX.Views;
using Acr.UserDialogs;
using CYNENOR.LiveBid.Mobile.Adapter;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using XLabs.Ioc;
using SS.Xamarin.Services;
using SS.Xamarin.Helpers;
namespace PELROBEX.ViewModels
{
    public class MasterPageViewModel : ViewModelBase
    {

        private string userName;
        private string userEmail;
        private bool isShowIcon;
        private ObservableCollection<MasterMenuItem> masterPageItems;
        private ObservableCollection<MasterMenuItem> masterPageInfoItems;
        private ObservableCollection<MasterMenuItem> masterPageSettingItems;
        /// <summary>
        /// Menu is static, so every instance shares the last menu fetched. A failed fetch leaves
        /// the previous list in place.
        /// </summary>
        public static List<MasterMenuItem> Menu { get; set; }
        private int mainHeight;
        private int settingHeight;
        private int infoHeight;

        public MasterPageViewModel()
        {
            // Not awaited: the constructor returns while the menu request is in flight, and the
            // collections fill in later.
            GetData();     
        }

        /// <summary>
        /// Builds the page and its view model on a pool thread. On Android it also appends the
        /// target name to App.PageStack, with the current detail stack attached when that stack
        /// holds more than one page.
        /// </summary>
        public async Task<Page> InvokePage(MasterMenuItem value)
        {
            Page pg = null;
            await Task.Run(() =>
            {
                // Pages are found by name: ProgramPath "X" needs a type PELROBEX.Views.X and a
                // PELROBEX.ViewModels.XViewModel in the PELROBEX assembly.
                Type type = Type.GetType("PELROBEX.Views." + value.ProgramPath + ", PELROBEX");
                Type typeViewModel = Type.GetType("PELROBEX.ViewModels." + value.ProgramPath + "ViewModel, PELROBEX");

                if (Device.OS == TargetPlatform.Android)
                {
                    MainPage mainPage = Application.Current.MainPage as MainPage;
                    mainPage.Detail.Navigation.NavigationStack[0].GetType().ToString();
                    StackObjectDTO stackObject = new StackObjectDTO();
                    stackObject.PageName = value.ProgramPath;
                    if (mainPage.Detail.Navigation.NavigationStack.Count > 1)
                    {
                        stackObject.PageStack = mainPage.Detail.Navigation.NavigationStack;
                    }
                    App.PageStack.Add(stackObject);
                }
               
                // Both types need public parameterless constructors for Activator.CreateInstance.
                pg = Activator.CreateInstance(type) as Page;
                pg.BindingContext = Activator.CreateInstance(typeViewModel);
            });


            return pg;
        }

        public async Task SelectMenu(MasterMenuItem value)
        {
            await CheckConfirmProxy();

            if (value != null)
            {
                GC.Collect();

            
                // The match needs two or more allowed characters, a dot, then two to six letters
                // in any case. A view name such as "SettingPage" has no dot and falls through to
                // page creation. UriBuilder assumes http when the path has no scheme.
                if (!string.IsNullOrEmpty(value.ProgramPath) && Regex.IsMatch(value.ProgramPath, @"[-a-zA-Z0-9@:%._\+~#=]{2,256}\.[a-z]{2,6}\b([-a-zA-Z0-9@:%_\+.~#?&\/=]*)", RegexOptions.IgnoreCase))
                {
                     Device.BeginInvokeOnMainThread(() =>
                    {
                        Device.OpenUri(new UriBuilder(value.ProgramPath).Uri);
                    });
                }
                else if (!string.IsNullOrEmpty(value.ProgramPath))
                {

                    Page pg = null;
                    // The loading dialog stays up through the delay and the page build, and it
                    // closes when the using block ends.
                    using (Dialogs.Loading())
                    {
                        await Task.Delay(TimeSpan.FromMilliseconds(100));
                        pg = await InvokePage(value).ConfigureAwait(false);
                    }

                    if (pg != null)
                    {
                        // Each side-menu pick sends two events: one specific to the side menu and
                        // one general.
                        var analytics = Resolver.Resolve<IEventTracker>();
                        analytics.SendEvent("navigate_from_side_menu", "screen_name", value.ProgramPath);
                        // name of the event and parameters/values to track
                        analytics.SendEvent("navigate", "screen_name", value.ProgramPath);

                        // ConfigureAwait(false) above can resume off the UI thread, so navigation
                        // is queued back onto it.
                        Device.BeginInvokeOnMainThread(() =>
                        {

                       
                           
                        Navigate(new NavigationPage(pg), true, 0, value.ProgramPath);
                        });
                    }


                  


                }
                else
                {


                    // An empty ProgramPath is the logout entry. The account is reset to a guest
                    // with no user code and a welcome line, the same state GetData shows when no
                    // user name is set.
                    App.UserAccount = new UserAccountDTO();
                    App.UserAccount.UserCode = "";
                    App.UserAccount.UserName = "";
                    App.UserAccount.Email = TranslateLabel.Get("Welcome");
                    App.IsShowIcon = true;
                    // Not awaited; called before the token is cleared, so the logout request is
                    // sent with it.
                    Logout();
                    HttpClientExtension.Token = null;

                    // Clear last page
                    App.ClearStack();
                    // Back to home
                        Xamarin.Forms.Application.Current.MainPage = new MainPage(false);
                }

            }

        }

        /// <summary>
        /// Same page step as SelectMenu, without the proxy check, external links, analytics or
        /// logout branch.
        /// </summary>
        public async Task SelectGeneralMenu(MasterMenuItem value)
        {
            if (value != null)
            {

                Page pg = null;
                using (Dialogs.Loading())
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(100));
                    pg = await InvokePage(value).ConfigureAwait(false);
                }

                if (pg != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigate(new NavigationPage(pg), true, 0, value.ProgramPath);
                    });
                }



            }

        }

        public string UserName { get { return userName; } set { SetProperty(ref userName, value); OnPropertyChanged(nameof(UserName)); } }
        public string UserEmail { get { return userEmail; } set { SetProperty(ref userEmail, value); OnPropertyChanged(nameof(UserEmail)); } }
        public bool IsShowIcon { get { return isShowIcon; } set { SetProperty(ref isShowIcon, value); OnPropertyChanged(nameof(IsShowIcon)); } }
        public ObservableCollection<MasterMenuItem> MasterPageItems { get { if (masterPageItems == null) { masterPageItems = new ObservableCollection<MasterMenuItem>(); } return masterPageItems; } set { masterPageItems = value; } }
        public ObservableCollection<MasterMenuItem> MasterPageInfoItems { get { if (masterPageInfoItems == null) { masterPageInfoItems = new ObservableCollection<MasterMenuItem>(); } return masterPageInfoItems; } set { masterPageInfoItems = value; } }
        public ObservableCollection<MasterMenuItem> MasterPageSettingItems { get { if (masterPageSettingItems == null) { masterPageSettingItems = new ObservableCollection<MasterMenuItem>(); } return masterPageSettingItems; } set { masterPageSettingItems = value; } }
        public int MainHeight { get { return mainHeight; } set { SetProperty(ref mainHeight, value); OnPropertyChanged(nameof(MainHeight)); } }
        public int SettingHeight { get { return settingHeight; } set { SetProperty(ref settingHeight, value); OnPropertyChanged(nameof(SettingHeight)); } }
        public int InfoHeight { get { return infoHeight; } set { SetProperty(ref infoHeight, value); OnPropertyChanged(nameof(InfoHeight)); } }
        /// <summary>
        /// The user code is escaped for the query string, and null is sent as empty. On 200 the
        /// whole list, in all languages, replaces Menu. Otherwise an error toast is started without
        /// being awaited.
        /// </summary>
        public async Task GetMenuByProfileCode(string userCode="")
        {
            HttpResponseMessage response = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance, DTO.API.BaseUrl + $"Menu/GetMenuByProfileCode/?userCode={Uri.EscapeDataString(userCode ?? "")}",
                HttpMethod.Get, null, Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                Menu = JsonConvert.DeserializeObject<List<MasterMenuItem>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
            else
            {
                ShowMessage(SS.Xamarin.ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }


        }

        public async Task GetData()
        {
            UserName = App.UserAccount.UserName;
            if (string.IsNullOrEmpty(App.UserAccount.UserName))
            {
                UserEmail = TranslateLabel.Get("Welcome");
            }
            else
            {
                UserEmail = App.UserAccount.Email;
            }
            IsShowIcon = App.IsShowIcon;

            await GetMenuByProfileCode(App.UserAccount.UserCode).ConfigureAwait(true);

            if (Menu != null)
            {
                // The collection is cleared and rebuilt, so a second GetData adds no duplicates.
                // Each IconPath must parse as an absolute URI.
                List<MasterMenuItem> list = Menu.Where(x => x.LangCode == Settings.CurrentUserLanguage).ToList();

                MasterPageItems.Clear();
                foreach (var o in list)
                {
                    MasterPageItems.Add(new MasterMenuItem()
                    {
                        Title = o.MenuName,
                        IconSource = ImageSource.FromUri(new Uri(o.IconPath)),
                        LangCode = o.LangCode,
                        MenuSequence = o.MenuSequence,
                        ProgramCode = o.ProgramCode,
                        MenuCode = o.MenuCode,
                        ProgramName = o.ProgramName,
                        MenuName = o.MenuName,
                        IconPath = o.IconPath,
                        ProgramPath = o.ProgramPath
                    });
                }
            }


            // Five items give 240. When Menu is null the collection is left as it was, and its
            // current count is used.
            MainHeight = MasterPageItems.Count * 48;


        }

        /// <summary>
        /// The page factory's LogOut runs only after the logout request has completed.
        /// </summary>
        public async Task Logout()
        {
            await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance, DTO.API.BaseUrl + "Account/GetLogout/",
                    HttpMethod.Get, null, null, "application/json").ConfigureAwait(false);

            Resolver.Resolve<ILiveBidPageFactory>().LogOut();
        }

        public Command CloseMenu
        {
            get
            {
                return new Command(() =>
                {
                    // Closing only sets IsPresented to false on the current MainPage, which hides
                    // the master pane.
                    MainPage page = (MainPage)((App)Application.Current).MainPage;
                    if (page != null)
                    {
                        page.IsPresented = false;
                    }
                });
            }
        }
    }
}
