/*
 * Backs the settings page: language, default layout, auction confirmation, notifications, and year
 * and time formats. Each property setter saves its value to the shared Settings store as soon as
 * it changes. The language, year-format and time-format choice lists are loaded from the server
 * without waiting; the year and time lists are requested in the current language. Changing the
 * language reloads those two lists, rebuilds the master menu page and raises change notices for
 * every translated label. On Android the constructor fills the fields from Settings; otherwise
 * InitialCurrentData does that and reloads the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using PELROBEX.DTOs;
using PELROBEX.Helpers;
using PELROBEX.Views;
using Newtonsoft.Json;
using SS.Xamarin;
using SS.Xamarin.DTOs;
using SS.Xamarin.Helpers;
using SS.Xamarin.Services;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using XLabs.Ioc;
using Settings = SS.Xamarin.Helpers.Settings;

namespace PELROBEX.ViewModels
{
    /// <summary>
    /// View model of the settings page; its properties write straight through to the shared
    /// Settings.
    /// </summary>
    public class SettingPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Reading the saved values into the backing fields skips the setters, so nothing is
        /// written back to Settings and the master page is not rebuilt.
        /// </summary>
        public SettingPageViewModel()
        {
            if (Device.OS == TargetPlatform.Android)
            {
                this.userLanguage = Settings.CurrentUserLanguage;
                this.userLayout = Settings.CurrentUserLayout;
                this.userConfirmAuction = Settings.CurrentUserConfirmAuction;
                this.userNotify = Settings.CurrentUserNotify;
                this.userYearFormat = Settings.CurrentUserYearFormat;
                this.userTimeFormat = Settings.CurrentUserTimeFormat;
            }
            
            InitialData();
            NavBarDetail.Title = TranslateLabel.Get("Setting");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowBack = false;
            NavBarDetail.IsShowBurger = true;
        }
        /// <summary>
        /// The three list fields are static, so a new instance already sees any lists loaded by an
        /// earlier one until its own requests finish.
        /// </summary>
        private static List<ListItem> languageList;
        public List<ListItem> LanguageList
        {
            get
            {
                return languageList;
            }
            set
            {
                // The setter also notifies UserLanguage, so the picker can select the saved value
                // again once its items exist.
                SetProperty(ref languageList, value);
                OnPropertyChanged(nameof(this.LanguageList));
                OnPropertyChanged(nameof(UserLanguage));
            }
        }

        private static List<ListItem> yearFormatList;
        public List<ListItem> YearFormatList
        {
            get
            {
                return yearFormatList;
            }
            set
            {
                SetProperty(ref yearFormatList, value);
                OnPropertyChanged(nameof(this.YearFormatList));
                OnPropertyChanged(nameof(UserYearFormat));
            }
        }

        private static List<ListItem> timeFormatList;
        public List<ListItem> TimeFormatList
        {
            get
            {
                return timeFormatList;
            }
            set
            {
                SetProperty(ref timeFormatList, value);
                OnPropertyChanged(nameof(this.TimeFormatList));
                OnPropertyChanged(nameof(UserTimeFormat));
            }
        }

        /// <summary>
        /// Starts all three list requests without awaiting them; the lists appear on the page as
        /// each response arrives.
        /// </summary>
        private void InitialData()
        {
            this.GetLangList().ConfigureAwait(false);
            this.GetYearList().ConfigureAwait(false);
            this.GetTimeList().ConfigureAwait(false);
        }

        /// <summary>
        /// Each label is re-read from TranslateLabel on every get, so raising its change notice is
        /// enough to show the new language.
        /// </summary>
        public string ActiveLangLabel
        {
            get
            {
                return TranslateLabel.Get("LblActiveLang");
            }
        }

        public string DefaultLayoutLabel
        {
            get
            {
                return TranslateLabel.Get("LblDefaultLayout");
            }
        }

        public string BiddingConfirmLabel
        {
            get
            {
                return TranslateLabel.Get("LblBiddingConfirm");
            }
        }

        public string ActiveNotifyLabel
        {
            get
            {
                return TranslateLabel.Get("LblActiveNotify");
            }
        }

        public string TypeOfYearLabel
        {
            get
            {
                return TranslateLabel.Get("LblTypeOfYear");
            }
        }

        public string TypeOfTimeLabel
        {
            get
            {
                return TranslateLabel.Get("LblTypeOfTime");
            }
        }

        protected async Task GetLangList()
        {
            await this.GetListItemSetting("Lang", "Settings/GetLangListItem/").ConfigureAwait(false);
        }

        protected async Task GetYearList()
        {
            // The language is sent as a query value; when no language is set yet, it goes out as
            // an empty "lang=".
            await this.GetListItemSetting("Year", "Settings/GetYearListItem/" + $"?lang={this.userLanguage}").ConfigureAwait(true);
        }

        protected async Task GetTimeList()
        {
            await this.GetListItemSetting("Time", "Settings/GetTimeListItem/" + $"?lang={this.userLanguage}").ConfigureAwait(true);
        }

        /// <summary>
        /// Fetches a list of items from the API path and stores it in the list chosen by type:
        /// "Lang", "Year" or "Time". Any other type is fetched and then discarded. A failed or
        /// non-OK response leaves the list unchanged and shows an error toast that is not awaited.
        /// </summary>
        public async Task GetListItemSetting(string type, string api)
        {
            // ConfigureAwait(true) resumes on the caller's context, so the list setters raise
            // their notices there.
            var response = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance, API.BaseUrl + api, HttpMethod.Get, null, null).ConfigureAwait(true);

            string result = string.Empty;

            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                result = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                if (type == "Lang")
                {
                    this.LanguageList = JsonConvert.DeserializeObject<List<ListItem>>(result);
                }
                else if (type == "Year")
                {
                    this.YearFormatList = JsonConvert.DeserializeObject<List<ListItem>>(result);
                }
                else if(type == "Time")
                {
                    this.TimeFormatList = JsonConvert.DeserializeObject<List<ListItem>>(result);
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        private string userLanguage;
        public string UserLanguage
        {
            get
            {
                return userLanguage;
            }
            set
            {
                SetProperty(ref userLanguage, value);
                OnPropertyChanged(nameof(this.UserLanguage));
                // The year and time lists are refetched only when the language really changes.
                // This check must stay before the line that saves the language, or it would always
                // be false. The caller does not wait: the lists fill in as the responses arrive,
                // back on the caller's thread.
                if (Settings.CurrentUserLanguage != userLanguage)
                {
                    this.GetYearList();
                    this.GetTimeList();
                }
                Settings.CurrentUserLanguage = userLanguage;
                // The saved culture is the AdditionalInfo of the list item whose Value matches the
                // language. It is left unchanged when the language is empty, the list is not
                // loaded yet, or nothing matches.
                if (!string.IsNullOrEmpty(userLanguage) && LanguageList != null && LanguageList.Count > 0)
                {
                    var currentLang = LanguageList.FirstOrDefault(x => x.Value == userLanguage);
                    if (currentLang != null)
                    {
                        Settings.CurrentUserCulture = currentLang.AdditionalInfo;
                    }
                }
                
                
                // Replacing the master page on the main thread rebuilds the side menu in the new
                // language. A user with no UserCode gets the translated welcome text shown in
                // place of an email.
                Device.BeginInvokeOnMainThread
                (
                    () => 
                    {
                        ((MainPage)Xamarin.Forms.Application.Current.MainPage).Master = new MasterPage();
                        if(string.IsNullOrEmpty(App.UserAccount.UserCode))
                        {
                            App.UserAccount.Email = TranslateLabel.Get("Welcome");
                        }
                    }
                );

                // These notices make the bindings read every translated label, and the version
                // text, again.
                OnPropertyChanged("ActiveLangLabel");
                OnPropertyChanged("DefaultLayoutLabel");
                OnPropertyChanged("BiddingConfirmLabel");
                OnPropertyChanged("ActiveNotifyLabel");
                OnPropertyChanged("TypeOfYearLabel");
                OnPropertyChanged("TypeOfTimeLabel");
                OnPropertyChanged("Version");
                NavBarDetail.Title = TranslateLabel.Get("Setting");
            }
        }

        private string userLayout;
        public string UserLayout
        {
            get
            {
                return userLayout;
            }
            set
            {
                SetProperty(ref userLayout, value);
                OnPropertyChanged(nameof(this.UserLayout));
                // Only Settings is changed here; SearchResultPageViewModel reads this value when
                // it is created, so the new layout applies to result pages opened afterwards.
                Settings.CurrentUserLayout = userLayout;
            }
        }

        private bool userConfirmAuction;
        public bool UserConfirmAuction
        {
            get
            {
                return userConfirmAuction;
            }
            set
            {
                SetProperty(ref userConfirmAuction, value);
                OnPropertyChanged(nameof(this.UserConfirmAuction));
                Settings.CurrentUserConfirmAuction = userConfirmAuction;
            }
        }

        private bool userNotify;
        public bool UserNotify
        {
            get
            {
                return userNotify;
            }
            // Saves the value first. On iOS it then compares the new value with the old one, still
            // held in userNotify until SetProperty runs. Turning notifications off unsubscribes
            // every saved topic, and turning them on subscribes each one. For example, a stored
            // "a;;b" gives topics "a" and "b"; empty parts are dropped and each topic is trimmed.
            set
            {
                Settings.CurrentUserNotify = value;
                if(Device.OS == TargetPlatform.iOS)
                {
                    var registerService = Resolver.Resolve<IRegisterService>();
                    var currentTopic = Settings.CurrentSubScripting;
                    if (!string.IsNullOrEmpty(currentTopic) && !value && userNotify)
                    {
                        var topicList = currentTopic.Split(new string[] { ";;" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        foreach (var topic in topicList)
                        {
                            registerService.Unsubscribe(topic.Trim());
                        }
                    }
                    else if (!string.IsNullOrEmpty(currentTopic) & value && !userNotify)
                    {
                        var topicList = currentTopic.Split(new string[] { ";;" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        foreach (var topic in topicList)
                        {
                            registerService.Subscribe(topic.Trim());
                        }
                    }
                }
                
                SetProperty(ref userNotify, value);
                OnPropertyChanged(nameof(this.UserNotify));
            }
        }

        private string userYearFormat;
        public string UserYearFormat
        {
            get
            {
                return userYearFormat;
            }
            set
            {
                SetProperty(ref userYearFormat, value);
                OnPropertyChanged(nameof(this.UserYearFormat));
                Settings.CurrentUserYearFormat = userYearFormat;
            }
        }

        private string userTimeFormat;
        public string UserTimeFormat
        {
            get
            {
                return userTimeFormat;
            }
            set
            {
                SetProperty(ref userTimeFormat, value);
                OnPropertyChanged(nameof(this.UserTimeFormat));
                Settings.CurrentUserTimeFormat = userTimeFormat;
            }
        }

        /// <summary>
        /// Reloads every setting from Settings straight into the backing fields, with no setter
        /// side effects and no change notices, then refetches the lists. The list setters raise the
        /// selected-value notices once the data arrives.
        /// </summary>
        public void InitialCurrentData()
        {
            userLanguage = Settings.CurrentUserLanguage;
            userLayout = Settings.CurrentUserLayout;
            userConfirmAuction = Settings.CurrentUserConfirmAuction;
            userNotify = Settings.CurrentUserNotify;
            userYearFormat = Settings.CurrentUserYearFormat;
            userTimeFormat = Settings.CurrentUserTimeFormat;
            InitialData();
        }

        private bool isGridColor;
        /// <summary>
        /// The getter ignores any stored value and recomputes it from the saved layout on each
        /// read. A layout other than "Grid" or "List" reads as false for both.
        /// </summary>
        public bool IsGridColor
        {
            get
            {
                if(Settings.CurrentUserLayout == "Grid")
                {
                    SetProperty(ref isGridColor, true);
                }
                else
                {
                    SetProperty(ref isGridColor, false);
                }
                return isGridColor;
            }
            set
            {
                SetProperty(ref isGridColor, value);
            }
        }
        private bool isListColor;
        public bool IsListColor
        {
            get
            {
                if (Settings.CurrentUserLayout == "List")
                {
                    SetProperty(ref isListColor, true);
                }
                else
                {
                    SetProperty(ref isListColor, false);
                }
                return isListColor;
            }
            set
            {
                SetProperty(ref isListColor, value);
            }
        }
        /// <summary>
        /// Each read returns a new command. It saves the layout and then raises both notices, so
        /// both buttons re-read their state from the setting.
        /// </summary>
        public Command SelectGrid
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    Settings.CurrentUserLayout = "Grid";
                    IsGridColor = true;
                    IsListColor = false;
                    OnPropertyChanged("IsGridColor");
                    OnPropertyChanged("IsListColor");
                });
            }
        }
        public Command SelectList
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    Settings.CurrentUserLayout = "List";
                    IsListColor = true;
                    IsGridColor = false;
                    OnPropertyChanged("IsGridColor");
                    OnPropertyChanged("IsListColor");
                });
            }
        }

        /// <summary>
        /// Built on each read from the platform's version service, as a leading space, the
        /// translated "Version" label, a space and the build number.
        /// </summary>
        public string Version
        {
            get
            {
                var versionService = DependencyService.Get<IVersionService>();
                return $" {TranslateLabel.Get("Version")} {versionService.GetBuildNumber}";
            }
        }
    }
}
