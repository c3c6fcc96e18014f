/*
 * View model for a catalog page that shows auction items either as a list or as a thumbnail grid.
 * GetData seeds one shared collection, catalogItemList, from a product list it is given and fills
 * the nav bar title. ListDatas or ThumbnailDatas then points at that same collection, depending on
 * the layout. ExecuteRefreshCommand loads more pages through GetAuctionItem, which appends to that
 * collection on the main thread and sets IsFullLoad once a page comes back empty. The grid and
 * list toolbar commands move the collection between the two bound properties. SelectProduct opens
 * the detail page and hands it InitialData, which carries the loaded products, the site
 * description with its page number, and the layout.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.ComponentModel;
using System.Collections.Generic;
using Xamarin.Forms;
using XLabs.Platform.Services;
using XLabs.Platform.Device;
using XLabs.Forms.Mvvm;
using SS.Xamarin;
using SS.Xamarin.Helpers;
using PELROBEX.Views;
using PELROBEX.DTOs;
using PELROBEX.DTO;
using PELROBEX.DTO.Config;
using PELROBEX.DTO.DTOs;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using Xamarin.Forms.Internals;
using Newtonsoft.Json.Linq;

namespace PELROBEX.ViewModels
{
    public class CatalogPageViewModel : ViewModelBase
    {
        /// <summary>
        /// The constructor, ShowAsGrid and ShowAsList set these two layout flags as opposites.
        /// </summary>
        private bool isShowList;
        private bool isShowThumbnail;
        private bool isRefresh;
        /// <summary>
        /// Set to true when a fetched page holds no items. ExecuteRefreshCommand then refuses to
        /// load more until it is called with reset set to true.
        /// </summary>
        public bool IsFullLoad;
        private int PageSize = 20;
        private int auctionEventLaneID;
        private int auctionCatalogID;
        private int listHeight;
        /// <summary>
        /// Row height used in the ListHeight formula (int)(Count * (RowHeight + 0.25) + 5); for 10
        /// rows that is (int)(10 * 137.25 + 5) = 1377.
        /// </summary>
        private int rowHeight = 137;
        private ObservableCollection<ProductDTO> listDatas, thumbnailDatas;
        /// <summary>
        /// Starts at 1 and is raised before each non-reset fetch. GetData replaces it with a
        /// positive PageNum it finds on the site description.
        /// </summary>
        public int PageNum = 1;
        /// <summary>
        /// Static, so every instance shares it; whichever of GetData or GetAuctionEventSite runs
        /// last decides its value.
        /// </summary>
        public static AuctionSiteDescDTO auctionSite { get; set; }
        /// <summary>
        /// The one collection that ListDatas or ThumbnailDatas is pointed at. It stays null until
        /// GetData runs or the first successful GetAuctionItem creates it.
        /// </summary>
        public ObservableCollection<ProductDTO> catalogItemList { get; set; }

        public Command SelectProductCommand { get; set; }
        public CatalogInitialDataDTO InitialData { get; set; }

        public bool IsProductSelected { get; set; }
        public bool IsShowList
        {
            get
            {   
                return isShowList;
            }
            set
            {
                if (isShowList != value)
                {
                    // InitialData is handed to the detail page, so the layout is mirrored into it.
                    // InitialData is null until GetData runs, so the assignments in the
                    // constructor only change the field.
                    if (InitialData != null)
                    {
                        InitialData.IsShowList = value;
                    }
                    SetProperty(ref isShowList, value);
                    OnPropertyChanged("IsShowList");
                }
            }
        }
        public bool IsShowThumbnail
        {
            get
            {
                return isShowThumbnail;
            }
            set
            {
                if (isShowThumbnail != value)
                {
                    SetProperty(ref isShowThumbnail, value);
                    OnPropertyChanged("IsShowThumbnail");
                }
            }
        }
        public bool IsRefresh
        {
            get
            {
                return isRefresh;
            }
            set
            {
                if (isRefresh != value)
                {
                    SetProperty(ref isRefresh, value);
                    OnPropertyChanged("IsRefresh");
                }
            }
        }
        public int AuctionEventLaneID
        {
            get { return auctionEventLaneID; }
            set
            {
                SetProperty(ref auctionEventLaneID, value);
                OnPropertyChanged("AuctionEventLaneID");
            }
        }
        public int AuctionCatalogID
        {
            get { return auctionCatalogID; }
            set
            {
                SetProperty(ref auctionCatalogID, value);
                OnPropertyChanged("AuctionCatalogID");
            }
        }

        public int ListHeight
        {
            set
            {
                SetProperty(ref listHeight, value);
                OnPropertyChanged("ListHeight");
            }
            get
            {
                return listHeight;
            }
        }
        public int RowHeight
        {
            get { return rowHeight; }
            set
            {
                SetProperty(ref rowHeight, value);
                OnPropertyChanged("RowHeight");
            }
        }
        /// <summary>
        /// Computed and without a setter, so nothing notifies the view automatically; GetData and
        /// GetAuctionItem raise its change by name after they alter the collection.
        /// </summary>
        public bool IsResultNotFound
        {
            get
            {
                return catalogItemList == null || catalogItemList.Count == 0;
            }
        }

        public ObservableCollection<ProductDTO> ListDatas
        {
            set
            {
                SetProperty(ref listDatas, value);
                OnPropertyChanged("ListDatas");
            }
            get
            {
                // A null field, for example after ShowAsGrid clears it, comes back as a new empty
                // collection. Code reading ListDatas.Count therefore gets 0 instead of failing.
                if (listDatas == null)
                {
                    listDatas = new ObservableCollection<ProductDTO>();
                }
                return listDatas;
            }
        }
        public ObservableCollection<ProductDTO> ThumbnailDatas
        {
            set
            {
                SetProperty(ref thumbnailDatas, value);
                OnPropertyChanged("ThumbnailDatas");
            }
            get
            {
                if (thumbnailDatas == null)
                {
                    thumbnailDatas = new ObservableCollection<ProductDTO>();
                }
                return thumbnailDatas;
            }
        }
        public CatalogPageViewModel()
        {
            NavBarDetail.NavbarTitle = "";
            NavBarDetail.NavbarSubTitle = "";
            NavBarDetail.IsShowIcon = false;
            NavBarDetail.IsShowBack = true;
            NavBarDetail.IsShowBurger = false;
            NavBarDetail.IsShowSelectToolbar = false;
            NavBarDetail.IsShowFirstToolbar = false;
            // The second toolbar item switches to the grid and the third switches to the list,
            // matching the icons and the commands wired below.
            NavBarDetail.SecondToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.grid.png");
            NavBarDetail.ThirdToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.list.png");
            NavBarDetail.IsShowSecondToolbar = true;
            NavBarDetail.IsShowThirdToolbar = true;
            NavBarDetail.SecondCommand = new NavBarDTO.ToolbarItemCommand(ShowAsGrid);
            NavBarDetail.ThirdCommand = new NavBarDTO.ToolbarItemCommand(ShowAsList);
            SelectProductCommand = new Command(async (item) =>
            {
                await SelectProduct(item);
            });
            // Only the exact value "Grid" selects thumbnails; any other value, including null,
            // gives the list layout.
            if (Settings.CurrentUserLayout == "Grid")
            {
                IsShowThumbnail = true;
                IsShowList = false;
            }
            else
            {
                IsShowList = true;
                IsShowThumbnail = false;
            }
            // Left null so that the first successful GetAuctionItem creates the collection and
            // binds it to the active layout.
            catalogItemList = null;
        }
        

        /// <summary>
        /// A reset first clears IsFullLoad, so a full reload can run even after the last page was
        /// reached. A call made while a load is running, or after all pages are loaded without
        /// reset, returns at once. For example, with IsFullLoad true, reset false returns at once,
        /// while reset true clears the list and fetches page 1.
        /// </summary>
        public async Task ExecuteRefreshCommand(bool reset = false)
        {
            if(reset)
            {
                IsFullLoad = false;
            }
            if (IsRefresh || IsFullLoad)
            {
                return;
            }
            IsRefresh = true;
            Dialogs.ShowLoading("");
            // ConfigureAwait(false) means the code after this await may run off the UI thread,
            // which is why the clearing below is marshalled.
            await Task.Delay(300).ConfigureAwait(false);
            // Clearing is marshalled to the main thread because the collection is bound to the UI;
            // the fetch waits for it, so it asks for page 1.
            if (reset)
            {
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    // catalogItemList must already exist here, that is, GetData or an earlier
                    // successful fetch has run.
                    catalogItemList.Clear();
                    PageNum = 1;
                });
            }
            else
            {
                // PageNum is raised before the fetch. A page that fails or comes back empty still
                // leaves it advanced.
                PageNum++;
            }
            await GetAuctionItem(AuctionEventLaneID);
            IsRefresh = false;
            Dialogs.HideLoading();
        }
        #region Commands
        /// <summary>
        /// Returns a new Command on every call. The command sends "ResetScroll" first so a
        /// subscriber can reset the scroll position, then hides the list. It posts the data swap to
        /// the main thread and shows the thumbnails.
        /// </summary>
        public Command ShowAsGrid()
        {
            return new Command(async () =>
            {
                MessagingCenter.Send<CatalogPageViewModel>(this, "ResetScroll");
                using (Dialogs.Loading())
                {
                    await Task.Delay(300);
                    IsShowList = false;
                    // The swap is posted rather than awaited, so IsShowThumbnail may turn true
                    // before ThumbnailDatas holds the items.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ListDatas = null;
                        ThumbnailDatas = catalogItemList;
                    });
                    IsShowThumbnail = true;
                }
            }); ;
        }
        /// <summary>
        /// Mirrors ShowAsGrid. It also recomputes ListHeight from the item count, because only the
        /// list layout uses it.
        /// </summary>
        public Command ShowAsList()
        {
            return new Command(async () =>
            {
                MessagingCenter.Send<CatalogPageViewModel>(this, "ResetScroll");
                using (Dialogs.Loading())
                {
                    await Task.Delay(300);
                    IsShowThumbnail = false;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ThumbnailDatas = null;
                        ListDatas = catalogItemList;
                        ListHeight = (int)((ListDatas.Count * (RowHeight + 0.25)) + 5);
                    });
                    IsShowList = true;
                }
            }); ;
        }
        #endregion
        #region APIs

        /// <summary>
        /// Contains no await, so it finishes synchronously before returning its task. list must not
        /// be null, since the ObservableCollection constructor rejects null.
        /// </summary>
        public async Task GetData(List<ProductDTO> list, AuctionSiteDescDTO site, AuctionLane auctionLane, string previousPage = "")
        {
            PreviousPage = previousPage;
            // With no lane the IDs keep their earlier values; the subtitle below then shows an
            // empty lane time through the ?. operator.
            if (auctionLane != null)
            {
                AuctionCatalogID = auctionLane.AuctionCatalogID;
                AuctionEventLaneID = auctionLane.auctionEventLaneID;
            }
            InitialData = new CatalogInitialDataDTO();
            InitialData.ProductList = list;
            InitialData.SiteDescription = site;
            InitialData.Lane = auctionLane;
            auctionSite = site;
            if (auctionSite != null)
            {
                NavBarDetail.NavbarTitle = String.Format("{0} {1} {2}", auctionSite.AuctionSiteDesc, TranslateLabel.Get(nameof(LangKey.Lane)), auctionSite.AuctionLaneNo);
                var subTitle2 = String.Format("{0} ({1} {2})", auctionLane?.AuctionEventLaneTimeFormat, auctionSite.CountItem, TranslateLabel.Get(nameof(LangKey.LblItem)));
                // The subtitle is the event date in "d MMM yy" form, followed by the lane time and
                // the item count with its translated label.
                NavBarDetail.NavbarSubTitle = String.Format("{0} {1}", TypeConverter.ToDateString(auctionSite.AuctionEventDate, "d MMM yy"), subTitle2);
            }
            else
            {
                NavBarDetail.NavbarTitle = string.Empty;
                NavBarDetail.NavbarSubTitle = string.Empty;
            }
            catalogItemList = new ObservableCollection<ProductDTO>(list);
            // All is used with a predicate that always returns true, so it visits every item and
            // gives each one the shared tap command.
            catalogItemList.All(c =>
            {
                c.TapCommand = SelectProductCommand;
                return true;
            });
            if (IsShowList)
            {
                ListDatas = catalogItemList;
            }
            else
            {
                ThumbnailDatas = catalogItemList;
            }
            // Computed even in grid mode. In a fresh instance in grid mode, ListDatas is the empty
            // lazy collection, so the height is (int)(0 + 5) = 5.
            ListHeight = (int)((ListDatas.Count * (RowHeight + 0.25)) + 5);
            if (InitialData.SiteDescription != null)
            {
                // A site description that already carries a positive PageNum is adopted and marked
                // IsBack. Otherwise the current PageNum, 1 on a fresh instance, is written back.
                // For example, a stored 3 makes PageNum 3 with IsBack true, while a stored 0
                // leaves PageNum at 1 and stores 1.
                if (InitialData.SiteDescription.PageNum > 0)
                {
                    PageNum = InitialData.SiteDescription.PageNum;
                    InitialData.SiteDescription.IsBack = true;
                }
                InitialData.SiteDescription.PageNum = PageNum;
            }
            OnPropertyChanged("IsResultNotFound");
        }

        /// <summary>
        /// Builds the request from the lane ID and the current PageNum; the other query values are
        /// fixed. ConfigureAwait(true) resumes on the captured context.
        /// </summary>
        public async Task GetAuctionItem(int auctionEventLaneID)
        {
            HttpResponseMessage response = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance
                , API.BaseUrl
                + "AuAuctionItem/GetAuAuctionItemList" +
                "/?companyCode=001" +
                "&auctionEventLaneID=" + auctionEventLaneID.ToString() +
                "&LangCode=TH" +
                "&GDCR=1&GDMT=1&GDOT=1" +
                "&PageSize=0" +
                "&PageNum=" + PageNum.ToString(),
                HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(true);

            string result = string.Empty;
            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                result = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                // Covers a fetch made before GetData: it creates the collection and binds it to
                // whichever layout is active.
                if (catalogItemList == null)
                {
                    catalogItemList = new ObservableCollection<ProductDTO>();
                    if (IsShowList)
                    {
                        ListDatas = catalogItemList;
                        ThumbnailDatas = null;
                    }
                    else
                    {
                        ThumbnailDatas = catalogItemList;
                        ListDatas = null;
                    }
                }
                List<ProductDTO> items = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ProductDTO>>(result);
                // A null or empty page sets IsFullLoad instead, which stops further paging until a
                // reset.
                if (items != null && items.Count > 0)
                {
                    // Appending happens on the main thread because the collection is bound. The
                    // work is only posted, so this method can return and raise IsResultNotFound
                    // before the items are actually added.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        foreach (var item in items)
                        {
                            item.TapCommand = SelectProductCommand;
                            catalogItemList.Add(item);
                        }
                        // Snapshots all loaded items and the last page number into InitialData.
                        // This is the PageNum that GetData reads back when it is given the same
                        // site description.
                        InitialData.ProductList = catalogItemList.ToList();
                        if (InitialData.SiteDescription != null)
                        {
                            InitialData.SiteDescription.PageNum = PageNum;
                        }
                        if (IsShowList)
                        {
                            ListHeight = (int)((ListDatas.Count * (RowHeight + 0.25)) + 5);
                        }
                    });
                }
                else
                {
                    IsFullLoad = true;
                }
            }
            else
            {
                // The toast is not awaited, and IsFullLoad is left alone, so a later refresh
                // requests the next page.
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get(nameof(LangKey.Error)), 5).ConfigureAwait(false);
            }
            OnPropertyChanged("IsResultNotFound");
        }
        /// <summary>
        /// Replaces the shared static auctionSite and retitles the nav bar. Unlike GetData, the
        /// subtitle here is only the event date, in long "d MMMM yyyy" form.
        /// </summary>
        public async Task GetAuctionEventSite(int auctionEventLaneID)
        {
            HttpResponseMessage response = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance
                , API.BaseUrl
                + "AuctionEvent/GetAuctionEventSite"
                + "/?auctionEventLaneID=" + auctionEventLaneID.ToString(),
                HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(false);

            string result = string.Empty;
            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                auctionSite = Newtonsoft.Json.JsonConvert.DeserializeObject<AuctionSiteDescDTO>(result);
                if (auctionSite != null)
                {
                    NavBarDetail.NavbarTitle = String.Format("{0} {1} {2}", auctionSite.AuctionSiteDesc, TranslateLabel.Get(nameof(LangKey.Lane)), auctionSite.AuctionLaneNo);
                    NavBarDetail.NavbarSubTitle = TypeConverter.ToDateString(auctionSite.AuctionEventDate, "d MMMM yyyy");
                }
                else
                {
                    NavBarDetail.NavbarTitle = string.Empty;
                    NavBarDetail.NavbarSubTitle = string.Empty;
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get(nameof(LangKey.Error)), 5).ConfigureAwait(false);
            }
        }
        #endregion

        public async Task SelectProduct(object item)
        {
            // IsProductSelected ignores further taps until Navigate has finished.
            if (!IsProductSelected)
            {
                IsProductSelected = true;
                Page currentPage = null;
                var stkObject = new StackObjectDTO();
                if (Device.OS == TargetPlatform.Android)
                {
                    var page = Xamarin.Forms.Application.Current.MainPage as MainPage;
                    // Takes the text after the last '.' of the full type name, giving
                    // "ProductDetailPage". That entry replaces the top entry of App.PageStack,
                    // which must not be empty.
                    stkObject.PageName = typeof(ProductDetailPage).ToString().Substring(typeof(ProductDetailPage).ToString().LastIndexOf('.') + 1);
                    // The navigation stack is recorded only when it holds more than one page.
                    if (page.Detail.Navigation.NavigationStack.Count > 1)
                    {
                        stkObject.PageStack = page.Detail.Navigation.NavigationStack;
                    }
                    App.PageStack.RemoveAt(App.PageStack.Count - 1);
                    App.PageStack.Add(stkObject);

                }
                using (Dialogs.Loading())
                {
                    await Task.Delay(200);
                    // The command parameter must be a ProductDTO, or this cast throws.
                    var selectedProduct = (ProductDTO)item;
                    InitialData.IsShowList = IsShowList;
                    currentPage = new NavigationPage((Page)ViewFactory.CreatePage<ProductDetailPageViewModel, ProductDetailPage>((viewModel, view) =>
                    {
                        // The detail view model receives the item keys, "CatalogPage" as the
                        // origin, and InitialData with the current layout.
                        viewModel.Initial(selectedProduct.CompanyCode, selectedProduct.ItemCode, false, "CatalogPage", InitialData);
                        stkObject.BindingContext = viewModel;
                    }));
                }

                await Navigate(currentPage, true, 0, "ProductDetailPage");
                IsProductSelected = false;
            }
        }
        /// <summary>
        /// Rebinds the shared collection to the active layout. ListHeight is recomputed only for
        /// the list layout.
        /// </summary>
        public void RefreshList()
        {
            if (IsShowList)
            {
                ListDatas = catalogItemList;
                ListHeight = (int)((ListDatas.Count * (RowHeight + 0.25)) + 5);
            }
            else
            {
                ThumbnailDatas = catalogItemList;
            }
        }
        /// <summary>
        /// Each read returns a new Command. A BadRequest shows the response body as the error text.
        /// An OK response with a non-empty body uses that body as the key in the GetFile URL. Any
        /// other status does nothing.
        /// </summary>
        public Command PrintCommand
        {
            get
            {
                return new Command(async () =>
                {
                    string url = API.BaseUrl
                        + "AuAuctionEventLane/GetCatalogPrinting/"
                        + "?auctionEventLaneID=" + AuctionEventLaneID;
                    string path = null;
                    using (Dialogs.Loading())
                    {
                        await Task.Delay(300);
                        HttpResponseMessage response = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance
                        , url, HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(true);
                        if (response != null && response.Content != null)
                        {
                            if (response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                string result = await response.Content.ReadAsStringAsync();
                                ShowMessage(ToastNotificationType.Error, result, 5).ConfigureAwait(true);
                            }
                            else if (response.StatusCode == HttpStatusCode.OK)
                            {
                                string result = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                if (!String.IsNullOrEmpty(result))
                                {
                                    path = API.BaseUrl + "AuAuctionEventLane/GetFile?key=" + result;
                                }
                            }
                        }
                        else
                        {
                            ShowMessage(ToastNotificationType.Error, TranslateLabel.Get(nameof(LangKey.Error)), 5).ConfigureAwait(true);
                        }
                    }
                    // The URL is opened on the main thread after the loading dialog has been
                    // disposed.
                    if (!String.IsNullOrEmpty(path))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Device.OpenUri(new Uri(path));
                        });
                    }
                });
            }
        }
    }
}
