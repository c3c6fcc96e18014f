/*
 * Drives the auction calendar page, which marks the days that have auction events and lists the
 * auction lanes held on the selected day. On construction it loads the event list in the
 * background, builds the lanes for the current day, and then marks the event days on the calendar
 * on the UI thread. Picking a day through OnSelectDate reloads only the lane list for that day.
 * Choosing an active lane, or running SelectedLocationCommand, opens a catalogue page built from
 * two server calls, and PrintCommand asks the server for a printable catalogue and opens it in the
 * browser. The IsLaneSelected flag prevents a second catalogue from opening while one is being
 * built.
 */
using PELROBEX.Controls;
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using PELROBEX.DTO.Entities.AU;
using PELROBEX.Views;
using Newtonsoft.Json;
using SS.Xamarin.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using XLabs.Ioc;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Media;
using Xamarin.Forms.Internals;
using Storage = PCLStorage;
using Acr.UserDialogs;

namespace PELROBEX.ViewModels
{
    public class CalendarPageViewModel : ViewModelBase
    {
        #region Calendar

        /// <summary>
        /// Raw event list from the last successful GetAuctionEvent call; it stays null until then.
        /// Assigning it raises no change notification, and SetAuctionEventDate copies it into
        /// AuctionDates.
        /// </summary>
        public List<AuAuctionEvent> auctionEvents
        {
            get; set;
        }

        /// <summary>
        /// Raw lanes from the last successful GetAuctionEventLane call; a failed call keeps the
        /// previous day's lanes, which SetAuctionEventLanes then rebuilds.
        /// </summary>
        public List<AuctionEventLaneDTO> auctionEventLanes { get; set; }

        #region Location lane
        /// <summary>
        /// Re-entry guard for NavigateToCatalog: it is set on entry and cleared only once the
        /// catalogue page has been pushed.
        /// </summary>
        private bool IsLaneSelected
        {
            get; set;
        }

        private AuctionLane selectedLocation;
        public AuctionLane SelectedLocation
        {
            get { return selectedLocation; }
            set
            {
                // A lane counts as active only when it has a catalogue (nonzero AuctionCatalogID)
                // and may be shown on the web portal. SetAuctionEventLanes uses the same test to
                // choose greyed icons and colours.
                if (value != null && value.AuctionCatalogID != 0 && value.CanViewOnWebPortal == true)
                {
                    selectedLocation = value;
                    // The navigation task is not awaited, so the setter returns at once and the
                    // catalogue opens later on the UI thread.
                    NavigateToCatalog(value).ConfigureAwait(true);
                }
                else
                {
                    // An inactive lane is never stored, so SelectedLocation keeps the last active
                    // lane. Only a real selection triggers the toast; a null, such as a cleared
                    // list selection, is ignored silently.
                    if (value != null)
                    {
                        ShowMessage(SS.Xamarin.ToastNotificationType.Info, TranslateLabel.Get("LaneInactive"), 5);
                    }
                }
            }
        }

        public Command SelectedLocationCommand
        {
            get
            {
                return new Command(() =>
                {

                    // The page is told to close the calendar popup before the catalogue of the
                    // stored lane opens.
                    MessagingCenter.Send(this, "ClearPopupCalendar");

                    NavigateToCatalog(SelectedLocation).ConfigureAwait(true);
                });
            }
        }

        public Command PrintCommand
        {
            get
            {
                return new Command(async () =>
                {
                    MessagingCenter.Send(this, "ClearPopupCalendar");

                    // Uses the last active lane stored by the SelectedLocation setter.
                    string url = $"{API.BaseUrl}AuAuctionEventLane/GetCatalogPrinting/?companyCode={SelectedLocation.CompanyCode}&auctionEventLaneID={SelectedLocation.auctionEventLaneID}";
                    string path = null;

                    using (Dialogs.Loading())
                    {
                        // A short pause so the loading dialog can appear before the request
                        // starts.
                        await Task.Delay(300);

                        HttpResponseMessage responseOrg = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(url, System.Net.Http.HttpMethod.Get, null, Settings.CurrentUserLanguage, "application/json").ConfigureAwait(true);
                        if (responseOrg != null && responseOrg.Content != null)
                        {
                            // For a BadRequest the response body is shown as the message. Any
                            // other status falls to the next branch, and its body is taken as a
                            // file key.
                            if (responseOrg.StatusCode == HttpStatusCode.BadRequest)
                            {
                                var msg = await responseOrg.Content.ReadAsStringAsync();
                                ShowMessage(SS.Xamarin.ToastNotificationType.Info, msg, 5).ConfigureAwait(true);
                            }
                            else
                            {
                                string userResposeString = await responseOrg.Content.ReadAsStringAsync().ConfigureAwait(true);

                                if (!string.IsNullOrEmpty(userResposeString))
                                {
                                    // The first call returns only a key; the file itself is
                                    // fetched from GetFile with that key.
                                    path = $"{API.BaseUrl}AuAuctionEventLane/GetFile?key=" + userResposeString;
                                }
                            }
                        }
                        else
                        {
                            ShowMessage(SS.Xamarin.ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(true);
                        }
                    }
                    // The URI is opened after the loading dialog has been disposed, and only when
                    // a non-empty key came back.
                    if (!string.IsNullOrEmpty(path))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Device.OpenUri(new Uri(path));
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Builds and pushes a catalogue page for a lane. First it fetches the lane's items
        /// (companyCode 001, PageSize 1, PageNum 0), then the site description. It hands both to
        /// CatalogPageViewModel.GetData with "CalendarPage" as the caller name. A call made while
        /// another is in progress does nothing.
        /// </summary>
        public async Task NavigateToCatalog(AuctionLane lane)
        {
            if (!IsLaneSelected)
            {
                IsLaneSelected = true;
                List<ProductDTO> productList = null;
                AuctionSiteDescDTO site = null;
                Page pg = null;

                using (Dialogs.Loading())
                {
                    await Task.Delay(200);

                    var client = HttpClientExtension.HttpClientInstance;

                    // ConfigureAwait(false) means the code after this point may run off the UI
                    // thread. That is why the final navigation is posted back with
                    // BeginInvokeOnMainThread.
                    var responseOrg = await client.SendAsyncWithToken(
                        API.BaseUrl + "AuAuctionItem/GetAuAuctionItemList/?companyCode=001&auctionEventLaneID=" + lane.auctionEventLaneID.ToString() +
                    "&LangCode=TH&GDCR=1&GDMT=1&GDOT=1&PageSize=1&PageNum=0", System.Net.Http.HttpMethod.Get, null, Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
                    string userOrgResponseString = string.Empty;
                    if (responseOrg != null && responseOrg.Content != null && responseOrg.StatusCode == HttpStatusCode.OK)
                    {
                        userOrgResponseString = await responseOrg.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // If the item request fails, productList stays null and is still passed on
                        // to GetData.
                        productList = JsonConvert.DeserializeObject<List<ProductDTO>>(userOrgResponseString);
                    }
                    else
                    {
                        ShowMessage(SS.Xamarin.ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                    }

                    HttpResponseMessage responseOrgSite = await client.SendAsyncWithToken(
            API.BaseUrl + "AuctionEvent/GetAuctionEventSite/?auctionEventLaneID=" + lane.auctionEventLaneID.ToString(), System.Net.Http.HttpMethod.Get, null, Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
                    string userOrgResponseStringSite = string.Empty;
                    // As with the item request, only an OK response is read; otherwise site stays
                    // null and the catalogue opens without its title.
                    if (responseOrgSite != null && responseOrgSite.Content != null && responseOrgSite.StatusCode == HttpStatusCode.OK)
                    {
                        userOrgResponseStringSite = await responseOrgSite.Content.ReadAsStringAsync().ConfigureAwait(false);
                        site = JsonConvert.DeserializeObject<AuctionSiteDescDTO>(userOrgResponseStringSite);
                    }
                    else
                    {
                        ShowMessage(SS.Xamarin.ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                    }

                    // Entry for App.PageStack that records the catalogue page and, once GetData
                    // has run, its view model.
                    var stkObject = new StackObjectDTO();
                    if (Device.OS == TargetPlatform.Android)
                    {
                        var mainPage = Xamarin.Forms.Application.Current.MainPage as MainPage;
                        // This keeps the type name after the last dot, so "PELROBEX.Views.CatalogPage"
                        // becomes "CatalogPage".
                        stkObject.PageName = typeof(CatalogPage).ToString().Substring(
                                       typeof(CatalogPage).ToString().LastIndexOf('.') + 1);
                        // The current stack is recorded only when pages sit above the root, so
                        // from a root page PageStack is left unset.
                        if (mainPage.Detail.Navigation.NavigationStack.Count > 1)
                        {
                            stkObject.PageStack = mainPage.Detail.Navigation.NavigationStack;
                        }
                        App.PageStack.Add(stkObject);
                    }

                    pg = new Xamarin.Forms.NavigationPage((Page)ViewFactory.CreatePage<CatalogPageViewModel, CatalogPage>(async (viewModel, _) =>
                    {
                        // Runs when the factory creates the view model. BindingContext on the
                        // stack entry is set only after GetData has finished.
                        await viewModel.GetData(productList, site, lane,"CalendarPage").ConfigureAwait(false);
                        stkObject.BindingContext = viewModel;
                    }));
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // IsLaneSelected is cleared only after Navigate completes, so taps during the
                    // push are still ignored.
                    await Navigate(pg, true, 0, "CatalogPage");
                    IsLaneSelected = false;
                });
            }
        }

        private List<AuctionLane> locations;
        public List<AuctionLane> Locations
        {
            get
            {
                // Created on first read so that bindings and Clear() never see a null list.
                if (locations == null)
                {
                    locations = new List<AuctionLane>();
                }

                return locations;
            }
            set
            {
                SetObservableProperty(ref locations, value);
            }
        }

        private DateTime? selectedDate;
        public DateTime? SelectedDate
        {
            get
            {
                // A null date is replaced with the current time when read, so the getter never
                // returns null.
                if (!selectedDate.HasValue)
                {
                    selectedDate = DateTime.Now;
                }

                return selectedDate;
            }

            set
            {
                SetProperty(ref selectedDate, value);
                OnPropertyChanged("SelectedDate");
            }
        }

        private string titleLabelFormat;
        public string TitleLabelFormat
        {
            get
            {
                // Defaults to a month-and-year header such as "March 2024" when nothing has been
                // set.
                if (titleLabelFormat == null)
                {
                    titleLabelFormat = "MMMM yyyy";
                }
                return titleLabelFormat;
            }
            set
            {
                SetProperty(ref titleLabelFormat, value);
                OnPropertyChanged("TitleLabelFormat");
            }
        }

        private string eventDate;
        public string EventDate
        {
            get
            {
                // The lazy default is just the formatted date. The constructor and SelectEventDate
                // overwrite it with the translated "AuctionDate" prefix.
                if (eventDate == null)
                {
                    eventDate = TypeConverter.ToDateString(SelectedDate, "d MMM yyyy");
                }
                return eventDate;
            }
            set
            {
                SetProperty(ref eventDate, value);
                OnPropertyChanged("EventDate");
            }
        }

        private List<SpecialDate> auctionDates;
        public List<SpecialDate> AuctionDates
        {
            get
            {
                // Created on first read so that SetAuctionEventDate can always call Clear() on it.
                if (auctionDates == null)
                {
                    auctionDates = new List<SpecialDate>();
                }
                return auctionDates;
            }
            set
            {
                SetProperty(ref auctionDates, value);
                OnPropertyChanged("AuctionDates");
            }
        }
        #endregion

        private ICommand onSelectDate;
        /// <summary>
        /// Bound by the view to date selection; the constructor sets it to call SelectEventDate.
        /// </summary>
        public ICommand OnSelectDate
        {
            get { return onSelectDate; }
            set
            {
                SetProperty(ref onSelectDate, value);
                OnPropertyChanged("OnSelectDate");
            }
        }

        private int auAcutionEventLaneID;
        public int AuAcutionEventLaneID
        {
            get
            {
                return auAcutionEventLaneID;
            }
            set
            {
                SetProperty(ref auAcutionEventLaneID, value);
                OnPropertyChanged("AuAcutionEventLaneID");
            }
        }

        public CalendarPageViewModel()
        {
            // NavigationBar Details.
            this.NavBarDetail.IsShowBurger = true;
            this.NavBarDetail.IsShowIcon = true;
            this.NavBarDetail.IsShowSelectToolbar = false;
            this.NavBarDetail.IsShowFirstToolbar = false;
            this.NavBarDetail.IsShowNavbarTitle = false;
            this.NavBarDetail.IsShowNavbarSubTitle = false;
            this.NavBarDetail.IsShowTitle = true;
            this.NavBarDetail.Title = TranslateLabel.Get("AuctionCalendar");

            // These assignments go through the setters, so change notifications are raised before
            // the page binds.
            SelectedDate = DateTime.Now;

            TitleLabelFormat = "MMMM yyyy";

            EventDate = TranslateLabel.Get("AuctionDate") + " " + TypeConverter.ToDateString(SelectedDate, "d MMM yyyy");

            // to be server base data.
            Task.Run(async () =>
            {
                // The three steps must run in this order. Lanes need SelectedDate, and event dates
                // need the list that GetAuctionEvent filled. The whole chain runs on a pool
                // thread, so it can finish after the page has appeared.
                await GetAuctionEvent();
                await SetAuctionEventLanes();
                SetAuctionEventDate();
            });

            // IsLoadConfigure is set before the task starts, so the configuration is loaded only
            // while the flag is still false.
            if (!IsLoadConfigure)
            {
                IsLoadConfigure = true;
                Task.Run(async () =>
                {
                    await this.LoadConfiguration();
                });
            }

            OnSelectDate = new Command(() =>
            {
                SelectEventDate();
            });
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();

            // The flag is set even when neither notice URL is present, so the popup is requested
            // at most once while App.IsNoticeImageShowed stays true. The URLs come from
            // GetNoticeImage, and they must be filled before this runs for the popup to show.
            if (!App.IsNoticeImageShowed)
            {
                App.IsNoticeImageShowed = true;
                if (!string.IsNullOrEmpty(NoticeImageVerticalUrl) || !string.IsNullOrEmpty(NoticeImageHorizontalUrl))
                {
                    MessagingCenter.Send(this, "OnOpenPopup");
                }
            }
        }

        /// <summary>
        /// Get auction event. to get list of available date.
        /// </summary>
        /// <returns></returns>
        public async Task GetAuctionEvent()
        {
            // send response from server
            HttpResponseMessage response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "AuctionEvent/GetAuctionEventList/", System.Net.Http.HttpMethod.Get, null, Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
            // On failure auctionEvents keeps its previous value, null the first time, and only a
            // toast is shown.
            string userResponseString = string.Empty;
            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                userResponseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                auctionEvents = JsonConvert.DeserializeObject<List<AuAuctionEvent>>(userResponseString);
            }
            else
            {
                ShowMessage(SS.Xamarin.ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Get auction event lanes. to get list of auction event lanes.
        /// </summary>
        /// <returns></returns>
        public async Task GetAuctionEventLane()
        {
            // send response from server
            HttpResponseMessage response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "AuAuctionEventLane/GetAuAuctionEventLaneList/?year=" + SelectedDate.GetValueOrDefault().Year.ToString() + "&month=" + SelectedDate.GetValueOrDefault().Month.ToString() + "&day=" + SelectedDate.GetValueOrDefault().Day.ToString() + "&companyCode=001", System.Net.Http.HttpMethod.Get, null, Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
            // Year, month and day come from SelectedDate as plain integers with no zero padding,
            // for example month=3&day=7. A null date becomes DateTime's default value through
            // GetValueOrDefault.
            string userResponseString = string.Empty;
            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                userResponseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                auctionEventLanes = JsonConvert.DeserializeObject<List<AuctionEventLaneDTO>>(userResponseString);
            }
            else
            {
                ShowMessage(SS.Xamarin.ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Set auctionEvent date.
        /// </summary>
        public void SetAuctionEventDate()
        {
            // The copy is taken now, before the UI-thread work runs, so a later change to
            // auctionEvents cannot affect this pass.
            List<AuAuctionEvent> eventList = null;
            if (auctionEvents != null)
            {
                eventList = auctionEvents.ToList<AuAuctionEvent>();
            }

            List<SpecialDate> auctiondates = new List<SpecialDate>();

            Device.BeginInvokeOnMainThread(() =>
            {
                // The old list is emptied first. A new list is then assigned instead of refilling
                // the old one, so SetProperty sees a new reference and raises the change.
                AuctionDates.Clear();
            if (eventList != null && eventList.Count > 0)
            {
                foreach (var item in eventList)
                {
                    // Every event date gets the same style: red background, white text and a white
                    // border 2 wide, all taken from the application resources. Two events on one
                    // day give two SpecialDate entries.
                    auctiondates.Add(new SpecialDate(item.AuctionEventDate)
                    {
                        BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["redColor"],
                        TextColor = (Color)Xamarin.Forms.Application.Current.Resources["whiteColor"],
                        BorderColor = (Color)Xamarin.Forms.Application.Current.Resources["whiteColor"],
                        BorderWidth = 2,
                        Selectable = true
                    });
                }
            }

                AuctionDates = auctiondates;
            });
        }

        /// <summary>
        /// Set auction event lanes.
        /// </summary>
        public async Task SetAuctionEventLanes()
        {

            // Fetches the lanes for SelectedDate first. The code after it may run off the UI
            // thread because of ConfigureAwait(false).
            await GetAuctionEventLane().ConfigureAwait(false);

            List<AuctionEventLaneDTO> lanes = null;

            if (auctionEventLanes != null)
            {
                lanes = auctionEventLanes.ToList<AuctionEventLaneDTO>();
            }

            // Empties the list that bindings currently hold before a new list replaces it at the
            // end of the method.
            Locations.Clear();

            List<AuctionLane> auctionLanes = new List<AuctionLane>();

            if (lanes != null)
            {
                if (lanes.Count > 0)
                {
                    foreach (var item in lanes)
                    {
                        string imageLocation = string.Empty;
                        // The icon depends on the category code (CR, MT or OT) and on whether the
                        // lane is active. An inactive lane gets the "-dis" version; for example, a
                        // CR lane with AuctionCatalogID 0 shows Car-dis.png. Any other code gives
                        // an empty resource name.
                        if (item.ProductCategoryCode.Equals("CR"))
                        {
                            if (!item.CanViewOnWebPortal || item.AuctionCatalogID == 0)
                            {
                                imageLocation = "PELROBEX.Images.Car-dis.png";
                            }
                            else
                            {
                                imageLocation = "PELROBEX.Images.Car.png";
                            }
                        }
                        else if (item.ProductCategoryCode.Equals("MT"))
                        {
                            if (!item.CanViewOnWebPortal || item.AuctionCatalogID == 0)
                            {
                                imageLocation = "PELROBEX.Images.Motorcycle-dis.png";
                            }
                            else
                            {
                                imageLocation = "PELROBEX.Images.Motorcycle.png";
                            }
                        }
                        else if (item.ProductCategoryCode.Equals("OT"))
                        {
                            if (!item.CanViewOnWebPortal || item.AuctionCatalogID == 0)
                            {
                                imageLocation = "PELROBEX.Images.Other-dis.png";
                            }
                            else
                            {
                                imageLocation = "PELROBEX.Images.Other.png";
                            }
                        }
                        else
                        {
                            imageLocation = string.Empty;
                        }

                        auctionLanes.Add(new AuctionLane()
                        {
                            CompanyCode = item.CompanyCode,
                            auctionEventLaneID = item.AuctionEventLaneID,
                            AuctionCatalogID = item.AuctionCatalogID,
                            LocationName = $"{item.AuctionSiteDesc} ",
                            Lane = string.Format("{0} {1}", TranslateLabel.Get("Lane"), item.AuctionLaneNo),
                            CarImageSource = ImageSource.FromResource(imageLocation, typeof(CatalogPageViewModel).GetTypeInfo().Assembly),
                            AuctionTime = item.AuctionEventLaneTime,
                            CanViewOnWebPortal = item.CanViewOnWebPortal
                        });
                        // All() is used as a for-each loop: it stops at the first false, so each
                        // lambda returns true to reach every lane. These six passes run inside the
                        // foreach, so each iteration recolours every lane added so far. Active
                        // lanes get a black name, red lane text and black time.
                        auctionLanes.Where(a => a.CanViewOnWebPortal == true && a.AuctionCatalogID != 0).All(c =>
                        {
                            c.LaneNameColor = (Color)Xamarin.Forms.Application.Current.Resources["blackColor"];
                            return true;
                        });
                        auctionLanes.Where(a => a.CanViewOnWebPortal == true && a.AuctionCatalogID != 0).All(c =>
                        {
                            c.LaneColor = (Color)Xamarin.Forms.Application.Current.Resources["redColor"];
                            return true;
                        });
                        auctionLanes.Where(a => a.CanViewOnWebPortal == true && a.AuctionCatalogID != 0).All(c =>
                        {
                            c.TimeColor = (Color)Xamarin.Forms.Application.Current.Resources["blackColor"];
                            return true;
                        });
                        // Inactive lanes use the same test as the SelectedLocation setter. Only
                        // their lane text differs, in gray instead of red.
                        auctionLanes.Where(a => a.CanViewOnWebPortal == false || a.AuctionCatalogID == 0).All(c =>
                        {
                            c.LaneNameColor = (Color)Xamarin.Forms.Application.Current.Resources["blackColor"];
                            return true;
                        });
                        auctionLanes.Where(a => a.CanViewOnWebPortal == false || a.AuctionCatalogID == 0).All(c =>
                        {
                            c.LaneColor = (Color)Xamarin.Forms.Application.Current.Resources["grayColor"];
                            return true;
                        });
                        auctionLanes.Where(a => a.CanViewOnWebPortal == false || a.AuctionCatalogID == 0).All(c =>
                        {
                            c.TimeColor = (Color)Xamarin.Forms.Application.Current.Resources["blackColor"];
                            return true;
                        });
                    }
                }
                else
                {
                    // With no lanes, the date text becomes the no-auction message. An empty list
                    // is still assigned below, so the old lanes disappear.
                    EventDate = TranslateLabel.Get("MsgNoAuction");
                }
            }
            else
            {
                EventDate = TranslateLabel.Get("MsgNoAuction");
            }

            // A new list reference, so SetObservableProperty raises a change for Locations.
            Locations = auctionLanes;
        }

        /// <summary>
        /// Called from OnSelectDate. It refreshes only the lanes; the marked calendar days stay as
        /// they are. EventDate is set before the reload, so the no-auction message that
        /// SetAuctionEventLanes may write takes precedence.
        /// </summary>
        public async void SelectEventDate()
        {
            EventDate = TranslateLabel.Get("AuctionDate") + " " + TypeConverter.ToDateString(SelectedDate, "d MMM yyyy");

            using (Dialogs.Loading())
            {
                await this.SetAuctionEventLanes().ConfigureAwait(false);
            }

        }

        private ImageSource noticeImage;
        public ImageSource NoticeImage
        {
            get
            {
                return noticeImage;
            }

            set
            {
                SetProperty(ref noticeImage, value);
                OnPropertyChanged("NoticeImage");
            }
        }

        public ImageSource NoticeImageVertical
        {
            get
            {
                // Each read builds a new UriImageSource. This needs an absolute URL, otherwise the
                // Uri constructor throws. With no URL, an empty string is converted implicitly to
                // an ImageSource.
                if (!string.IsNullOrEmpty(NoticeImageVerticalUrl))
                    return ImageSource.FromUri(new Uri(NoticeImageVerticalUrl));
                else
                    return string.Empty;
            }
        }

        public ImageSource NoticeImageHorizontal
        {
            get
            {
                if (!string.IsNullOrEmpty(NoticeImageHorizontalUrl))
                    return ImageSource.FromUri(new Uri(NoticeImageHorizontalUrl));
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Filled by GetNoticeImage; OnViewAppearing checks them to decide whether to request the
        /// popup.
        /// </summary>
        public string NoticeImageVerticalUrl { get; set; }
        public string NoticeImageHorizontalUrl { get; set; }

        public async Task GetNoticeImage()
        {
            var client = HttpClientExtension.HttpClientInstance;

            var responseOrg = await client.SendAsyncWithToken(
                API.BaseUrl + "Parameter/GetNoticeImage", System.Net.Http.HttpMethod.Get, null, Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
            string userOrgResponseString = string.Empty;
            if (responseOrg != null && responseOrg.Content != null && responseOrg.StatusCode == HttpStatusCode.OK)
            {
                userOrgResponseString = await responseOrg.Content.ReadAsStringAsync().ConfigureAwait(false);
                // The response must be a JSON array of at least two strings: index 0 is the
                // vertical image URL and index 1 the horizontal one.
                string[] returnData = JsonConvert.DeserializeObject<string[]>(userOrgResponseString);
                NoticeImageVerticalUrl = returnData[0];
                NoticeImageHorizontalUrl = returnData[1];
            }
            else
            {
                ShowMessage(SS.Xamarin.ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }
        #endregion
    }
}
