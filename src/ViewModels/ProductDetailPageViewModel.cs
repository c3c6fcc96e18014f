/*
 * Backs a product detail screen: it loads one item's details from the HTTP API, rebuilds its image
 * list, fills the navigation bar, and handles favorites, proxy bids, sharing and receipt printing.
 * Initial stores the company and item codes and blocks on GetData, which runs GetDetail and then
 * selects the first image, and that selection updates FirstIndex and LastIndex. GetDetail replaces
 * ProductDetail and seeds UserProxyPriceTemp from ProxyPrice, and TxtPricUnFocus and CascadeData
 * later compare the two to decide whether the proxy button is enabled. The confirm dialogs of
 * OnProxy and CancelProxyCommand run on a Page captured from a MessagingCenter message, so that
 * message has to arrive before either command is used. Button colors are not tracked on their own;
 * each method that changes IsEnableProxy or IsEnableCancel raises "BtnProxyBidColor" or
 * "BtnCancelColor" itself.
 */
using Acr.UserDialogs;
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using PELROBEX.DTOs;
using Newtonsoft.Json;
using Plugin.Share;
using SS.Xamarin;
using SS.Xamarin.Helpers;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using XLabs.Forms.Mvvm;
using System.Linq;
using Xamarin.Forms;
using System.Net;
using PELROBEX.Views;

namespace PELROBEX.ViewModels
{
    public class ProductDetailPageViewModel : ViewModelBase
    {
        public string FromPage { get; set; }
        public string itemCode { get; set; }
        public string companyCode { get; set; }
        /// <summary>
        /// Captured from the "BindingContextChanged.ProductDetailPageViewModel" message; OnProxy
        /// and CancelProxyCommand call DisplayAlert on it, so it has to be received before either
        /// command runs.
        /// </summary>
        Page page;

        /// <summary>
        /// Writes backing fields directly, so no change notifications fire here; isMyItem starts
        /// true but Initial overwrites it through the property, where it defaults to false.
        /// </summary>
        public ProductDetailPageViewModel()
        {
            isToggleShowProduct = true;
            isMyItem = true;
            this.userProxyPriceTemp = 0M;
            // The bool passed to the command is ignored; every execution only re-evaluates whether
            // the proxy button is enabled.
            this.PriceUnFocusCommand = new XLabs.RelayCommand<bool>(I => this.TxtPricUnFocus());
            MessagingCenter.Subscribe<Page>(this, "BindingContextChanged.ProductDetailPageViewModel", (sender) =>
            {
                page = sender;
            });
            // On each "popped" message, if the current page of the detail navigation stack is a
            // ProductDetailImagePage, every image DTO loses its SelectCommand. The casts yield
            // null when the main page is not a MainPage or its detail is not a NavigationPage, and
            // then nothing happens.
            MessagingCenter.Subscribe<NavBarDTO>(this, "popped", (sender) =>
            {
                #region clear cache when backward
                var originalMainPage = Application.Current.MainPage as PELROBEX.Views.MainPage;
                var currentPage = originalMainPage?.Detail as Xamarin.Forms.NavigationPage;

                if (currentPage != null && currentPage.CurrentPage is PELROBEX.Views.ProductDetailImagePage
                    && ProductDetail != null && ProductDetail.ProductDetailImages != null && ProductDetail.ProductDetailImages.Count > 0)
                {
                    foreach (var dto in ProductDetail.ProductDetailImages)
                    {
                        dto.SelectCommand = null;
                    }
                }
                #endregion
            });
            // An empty DTO so getters such as IsTimeOutNonProxy have an object to read before
            // GetDetail replaces it.
            this.ProductDetail = new PELROBEX.DTO.DTOs.ProductDetailDTO();
            this.NavBarDetail.IsShowBack = true;
        }

        /// <summary>
        /// Stores the codes and navigation state, shows the second and third toolbar items, and
        /// loads data before wiring the share button, so that button only gets its command after
        /// the load has finished.
        /// </summary>
        public void Initial(string companyCode, string itemCode, bool isMyItem = false, string fromPage = "", object initialData = null)
        {
            this.companyCode = companyCode;
            this.itemCode = itemCode;
            NavBarDetail.IsShowFirstToolbar = false;
            NavBarDetail.IsShowSecondToolbar = true;
            NavBarDetail.IsShowThirdToolbar = true;
            // Assigns the field's current value back through the setter; the setter's explicit
            // OnPropertyChanged calls refresh IsToggleShowProduct and ToggleImage even though the
            // value does not change.
            this.IsToggleShowProduct = this.isToggleShowProduct;
            this.IsMyItem = isMyItem;
            PreviousPage = fromPage;
            PreviousPageInitialData = initialData;
            // Own items start with the product panel collapsed; for other items the getter returns
            // true whatever the field holds.
            if (this.IsMyItem)
            {
                this.IsToggleShowProduct = false;
            }
            // Blocks the calling thread until GetData completes; GetDetail awaits with
            // ConfigureAwait(false), so its continuations do not need the blocked thread's context
            // to finish.
            Task.WaitAll(GetData());
            NavBarDetail.ThirdCommand = new NavBarDTO.ToolbarItemCommand(Share);
            NavBarDetail.ThirdToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.share.png");
        }

        /// <summary>
        /// Each read of the property builds a new Command. Flipping has no visible effect while
        /// IsMyItem is false, because the getter then always returns true.
        /// </summary>
        public Command ToggleShowProduct => new Command(() =>
        {
            IsToggleShowProduct = !IsToggleShowProduct;
        });

        private ProductDetailImageDTO _currentPage;
        /// <summary>
        /// The setter computes FirstIndex and LastIndex from the new value before storing it, so
        /// both flags already describe the new image when CurrentPage's change notification fires.
        /// </summary>
        public ProductDetailImageDTO CurrentPage
        {
            get { return _currentPage; }
            set
            {
                CheckIndexPicture(value);
                this.SetObservableProperty(ref _currentPage, value);
            }
        }

        private ProductDetailDTO productDetail;
        public ProductDetailDTO ProductDetail
        {
            get { return productDetail; }
            set { this.SetObservableProperty(ref productDetail, value); }
        }

        private bool isTimeOut;
        /// <summary>
        /// Set true by GetDetail while the server time is still before LimitTimeAution, and false
        /// once the deadline has passed. The setter also raises IsTimeOutNonProxy, which depends on
        /// it.
        /// </summary>
        public bool IsTimeOut
        {
            get { return this.isTimeOut; }
            set
            {
                this.SetObservableProperty(ref this.isTimeOut, value);
                OnPropertyChanged("IsTimeOutNonProxy");
            }
        }

        /// <summary>
        /// True only when the user has no proxy price (null or empty UserProxyPrice) and IsTimeOut
        /// is false. Its change notification is raised from the IsTimeOut setter.
        /// </summary>
        public bool IsTimeOutNonProxy
        {
            get
            {
                if ((string.IsNullOrEmpty(this.ProductDetail.UserProxyPrice) == true) && (this.IsTimeOut == false))
                {
                    return true;
                }
                return false;
            }
        }

        private bool isEnableProxy;
        public bool IsEnableProxy
        {
            get { return this.isEnableProxy; }
            set { this.SetObservableProperty(ref this.isEnableProxy, value); }
        }

        private bool isToggleShowProduct;
        public bool IsToggleShowProduct
        {
            get
            {
                if (!IsMyItem) return true;
                return this.isToggleShowProduct;
            }
            set
            {
                // SetProperty is followed by explicit notifications so ToggleImage, which is
                // computed from this value, is refreshed as well.
                SetProperty(ref isToggleShowProduct, value);
                OnPropertyChanged(nameof(IsToggleShowProduct));
                OnPropertyChanged(nameof(ToggleImage));
            }
        }

        private bool isShowAuctionInfo;
        public bool IsShowAuctionInfo
        {
            get { return this.isShowAuctionInfo; }
            set
            {
                this.SetProperty(ref this.isShowAuctionInfo, value);
            }
        }

        /// <summary>
        /// Shows the down arrow while the product panel is expanded and the up arrow while it is
        /// collapsed.
        /// </summary>
        public ImageSource ToggleImage
        {
            get
            {
                if (this.IsToggleShowProduct) return ImageSource.FromResource("PELROBEX.Images.down.png");
                return ImageSource.FromResource("PELROBEX.Images.up.png");
            }
        }

        private bool isMyItem;
        public bool IsMyItem
        {
            get { return this.isMyItem; }
            set { this.SetProperty(ref this.isMyItem, value); }
        }

        /// <summary>
        /// Awaits CheckConfirmProxy first. Then, under a loading dialog with a 200 ms delay, it
        /// finds the tapped image's position and builds a ProductDetailImagePage initialised with
        /// the full image list, product name, plate number and that index. If the image is not in
        /// the list, pg stays null and is still passed to Navigate.
        /// </summary>
        public Command SelectImage
        {
            get
            {
                return new Command<ProductDetailImageDTO>(async dto =>
                {
                    await CheckConfirmProxy();
                    if (this.ProductDetail.ProductDetailImages != null)
                    {
                        Page pg = null;
                        using (Dialogs.Loading())
                        {
                            await Task.Delay(200);
                            var index = this.ProductDetail.ProductDetailImages.IndexOf(dto);
                            if (index > -1)
                            {
                                pg = ViewFactory.CreatePage<ProductDetailImagePageViewModel, ProductDetailImagePage>(
                                    (viewModel, page) => viewModel.Initial(
                                        this.ProductDetail.ProductDetailImages,
                                        this.ProductDetail.DisplayProductName,
                                        this.ProductDetail.DisplayLicensePlateNo,
                                        index
                                    ));
                            }
                        }

                        // Navigation runs after the loading dialog has been disposed.
                        await this.Navigate(pg, false);
                    }
                });
            }
        }

        /// <summary>
        /// Re-entry guard: taps made while a save is in flight are ignored until the flag is reset
        /// at the end.
        /// </summary>
        public bool IsOnFavorite = false;
        /// <summary>
        /// Returns a new command on each call; the navigation bar stores this method as a
        /// ToolbarItemCommand delegate. A change in FavouriteItemID is taken as success. For
        /// example, an ID of 0 before the call and 57 returned by the server means the save
        /// succeeded, and the icon is redrawn from the flipped IsFavorite. An unchanged ID leaves
        /// the icon as it was.
        /// </summary>
        public Command FavoritesItem() =>
            new Command(async () =>
            {
                if (!IsOnFavorite)
                {
                    IsOnFavorite = true;
                    // Save Current FavouriteItemID
                    var FavouriteItemIDTemp = this.ProductDetail.FavouriteItemID;

                    using (Dialogs.Loading())
                    {
                        await Task.Delay(300);
                        await this.SaveFavoritesItem();
                    }

                    //Check save favourite item successfully?
                    if (this.ProductDetail.FavouriteItemID != FavouriteItemIDTemp)
                    {
                        // Without a logged-in user the icon becomes the transparent image and
                        // SecondCommand is left as it was.
                        if (App.UserAccount == null || string.IsNullOrEmpty(App.UserAccount.UserCode) == true)
                        {
                            NavBarDetail.SecondToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.Transparence.png");
                        }
                        else
                        {
                            if (this.ProductDetail.IsFavorite == true)
                            {
                                NavBarDetail.SecondCommand = new NavBarDTO.ToolbarItemCommand(FavoritesItem);
                                NavBarDetail.SecondToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.Favorites-icon.png");
                            }
                            else
                            {
                                if (this.ProductDetail.IsFavorite == false)
                                {
                                    NavBarDetail.SecondCommand = new NavBarDTO.ToolbarItemCommand(FavoritesItem);
                                    NavBarDetail.SecondToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.FavoritesWhite.png");
                                }
                            }
                        }
                    }
                    IsOnFavorite = false;
                }
            });

        private decimal? userProxyPriceTemp;
        /// <summary>
        /// Holds the last proxy price confirmed by the server: GetDetail seeds it from ProxyPrice,
        /// and SaveProxy and CancelProxy set it from their responses. Any non-null, non-zero value
        /// enables the cancel button. For example, 0 disables it.
        /// </summary>
        public decimal? UserProxyPriceTemp
        {
            get { return this.userProxyPriceTemp; }
            set
            {
                if ((value != null) && (value != 0))
                {
                    this.IsEnableCancel = true;
                }
                else
                {
                    this.IsEnableCancel = false;
                }

                // IsEnableCancel is already updated at this point, so BtnCancelColor reads the new
                // state.
                OnPropertyChanged("BtnCancelColor");
                this.SetObservableProperty(ref this.userProxyPriceTemp, value);
            }
        }

        /// <summary>
        /// Reads "blueColor" or "whiteColor" from the application resources. Nothing raises this
        /// automatically, so callers raise "BtnProxyBidColor" after changing IsEnableProxy.
        /// </summary>
        public Color BtnProxyBidColor
        {
            get
            {
                if (this.IsEnableProxy == true) return (Color)Application.Current.Resources["blueColor"];
                return (Color)Application.Current.Resources["whiteColor"];
            }
        }

        public Color BtnCancelColor
        {
            get
            {
                if (this.IsEnableCancel == true) return (Color)Application.Current.Resources["blueColor"];
                return (Color)Application.Current.Resources["whiteColor"];
            }
        }

        public XLabs.RelayCommand<bool> PriceUnFocusCommand { get; private set; }

        private bool isEnableCancel;
        public bool IsEnableCancel
        {
            get { return this.isEnableCancel; }
            set { this.SetObservableProperty(ref this.isEnableCancel, value); }
        }

        public Command ProxyCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await this.OnProxy();
                });
            }
        }

        /// <summary>
        /// Re-entry guard for OnProxy; it is reset only after the dialog and any save have
        /// finished.
        /// </summary>
        private bool IsOnProxyCommand;
        /// <summary>
        /// Asks for confirmation on the captured page. It then requires UserProxyPrice to convert
        /// to an integer above 0, checks the deadline, and calls SaveProxy. Declining the dialog
        /// skips the color refresh.
        /// </summary>
        public async Task OnProxy()
        {
            if (!IsOnProxyCommand)
            {
                IsOnProxyCommand = true;
                bool isConfirm = await page.DisplayAlert("Confirm", TranslateLabel.Get("ProxyBidConfirmMessage"), TranslateLabel.Get("Yes"), TranslateLabel.Get("No"));
                if (isConfirm)
                {
                    // A price that converts to 0 or less shows CanNotAuction without sending
                    // anything.
                    if (TypeConverter.ToInteger(this.ProductDetail.UserProxyPrice) > 0)
                    {
                        // Compares against the device clock, whereas GetDetail compares against
                        // the server's TimeServer. Past the deadline, both buttons are disabled
                        // and IsTimeOut is cleared.
                        if (DateTime.Now >= ProductDetail.LimitTimeAution)
                        {
                            this.IsTimeOut = false;
                            this.IsEnableProxy = false;
                            this.IsEnableCancel = false;
                            ShowMessage(ToastNotificationType.Danger, TranslateLabel.Get("CanNotAuction"));
                        }
                        else
                        {
                            await this.SaveProxy();
                        }
                    }
                    else
                    {
                        ShowMessage(ToastNotificationType.Danger, TranslateLabel.Get("CanNotAuction"));
                    }

                    OnPropertyChanged("BtnProxyBidColor");
                    OnPropertyChanged("BtnCancelColor");
                }
                IsOnProxyCommand = false;
            }
        }

        private bool IsOnCancelProxyCommand = false;
        /// <summary>
        /// Follows the same guard, confirm and deadline pattern as OnProxy, but with no price check
        /// before CancelProxy.
        /// </summary>
        public Command CancelProxyCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (!IsOnCancelProxyCommand)
                    {
                        IsOnCancelProxyCommand = true;
                        bool isConfirm = await page.DisplayAlert("Confirm", TranslateLabel.Get("CancelProxyBidConfirmMessage"), TranslateLabel.Get("Yes"), TranslateLabel.Get("No"));
                        if (isConfirm)
                        {
                            if (DateTime.Now >= ProductDetail.LimitTimeAution)
                            {
                                this.IsTimeOut = false;
                                this.IsEnableProxy = false;
                                this.IsEnableCancel = false;
                                ShowMessage(ToastNotificationType.Danger, TranslateLabel.Get("CanNotAuction"));
                            }
                            else
                            {
                                await this.CancelProxy();
                            }
                            OnPropertyChanged("BtnProxyBidColor");
                            OnPropertyChanged("BtnCancelColor");
                        }
                        IsOnCancelProxyCommand = false;
                    }
                });
            }
        }


        /// <summary>
        /// Must run after GetDetail has filled ProductDetailImages. With an empty list,
        /// FirstOrDefault gives null, and CheckIndexPicture then sees index -1 and Count 0, so
        /// FirstIndex is false and LastIndex is true.
        /// </summary>
        public async Task GetData()
        {
            await this.GetDetail().ConfigureAwait(false);
            this.CurrentPage = ProductDetail.ProductDetailImages.FirstOrDefault();
        }

        /// <summary>
        /// Escapes both codes and sends IsMyItem as "True" or "False". A null response, missing
        /// content or any status other than OK shows the generic error and leaves ProductDetail
        /// unchanged.
        /// </summary>
        public async Task GetDetail()
        {
            var result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + $"ProductDetail/GetProductDetailByItem/?companyCode={Uri.EscapeDataString(companyCode ?? "")}&itemCode={Uri.EscapeDataString(itemCode ?? "")}&isMyItem={Uri.EscapeDataString(IsMyItem.ToString() ?? "")}", HttpMethod.Get,
                    null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
            if (result != null && result.Content != null && result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var content = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                // Replaces the whole DTO. Seeding UserProxyPriceTemp from the same ProxyPrice
                // makes the two equal, so the proxy button stays disabled until the price is
                // changed.
                this.ProductDetail = JsonConvert.DeserializeObject<ProductDetailDTO>(content);
                this.UserProxyPriceTemp = this.ProductDetail.ProxyPrice;
                this.NavBarDetail.Title = this.ProductDetail.DisplayProductName;
                this.NavBarDetail.NavbarTitle = this.ProductDetail.DisplayProductName;
                this.NavBarDetail.NavbarSubTitle = this.ProductDetail.DisplayLicensePlateNo;
                this.NavBarDetail.IsShowNavbarTitle = true;
                this.NavBarDetail.IsShowNavbarSubTitle = true;
                this.NavBarDetail.IsShowTitle = false;

                // Hides the favorite icon for anonymous users or when CatalogStatus is "03";
                // otherwise the icon reflects IsFavorite and the command is wired.
                if (App.UserAccount == null || string.IsNullOrEmpty(App.UserAccount.UserCode) == true || this.ProductDetail.CatalogStatus == "03")
                {
                    NavBarDetail.SecondToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.Transparence.png");
                }
                else
                {
                    if (this.ProductDetail.IsFavorite == true)
                    {
                        NavBarDetail.SecondCommand = new NavBarDTO.ToolbarItemCommand(FavoritesItem);
                        NavBarDetail.SecondToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.Favorites-icon.png");
                    }
                    else
                    {
                        if (this.ProductDetail.IsFavorite == false)
                        {
                            NavBarDetail.SecondCommand = new NavBarDTO.ToolbarItemCommand(FavoritesItem);
                            NavBarDetail.SecondToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.FavoritesWhite.png");
                        }
                    }
                }

                // Order matters: the UserProxyPriceTemp assignment above may have enabled Cancel,
                // and this branch disables it again once the deadline has passed. Before the
                // deadline only IsTimeOut is set, and the enable flags keep their values.
                if (ProductDetail.TimeServer >= ProductDetail.LimitTimeAution)
                {
                    this.IsTimeOut = false;
                    this.IsEnableProxy = false;
                    this.IsEnableCancel = false;
                }
                else
                {
                    this.IsTimeOut = true;
                }
                // The deserialized image list is emptied and rebuilt from Images. Each image
                // becomes a UriImageSource cached for one hour, with API.Url plus
                // "Web/PlaceholderImage" passed as the fallback path.
                this.ProductDetail.ProductDetailImages.Clear();

                foreach (var img in ProductDetail.Images)
                {
                    // For non-auction items, an image is kept unless SeqNotShow lists its ImageSeq. If
                    // SeqNotShow is null or empty, every image is added.
                    if (ProductDetail.IsAuction == false)
                    {
                        if (ProductDetail.SeqNotShow == null || ProductDetail.SeqNotShow.Where(x => x == img.ImageSeq).Count() == 0)
                        {
                            ProductDetail.ProductDetailImages.Add(new ProductDetailImageDTO
                            {
                                ProductImage = new UriImageSource
                                {
                                    Uri = new Uri(CheckImageAvailableExtension.GetImageSourceOrDefault(img.FilePath, $"{API.Url}Web/PlaceholderImage")),
                                    CachingEnabled = true,
                                    CacheValidity = TimeSpan.FromHours(1)
                                }
                            });
                        }
                    }
                    else
                    {
                        // Auction items keep every image, whatever SeqNotShow contains.
                        ProductDetail.ProductDetailImages.Add(new ProductDetailImageDTO
                        {
                            ProductImage = new UriImageSource
                            {
                                Uri = new Uri(CheckImageAvailableExtension.GetImageSourceOrDefault(img.FilePath, $"{API.Url}Web/PlaceholderImage")),
                                CachingEnabled = true,
                                CacheValidity = TimeSpan.FromHours(1)
                            }
                        });
                    }
                    // && binds tighter than ||, so this reads (ProductDetail != null && IsAuction)
                    // || IsMyItem. The flag is set inside the loop, so with no images it keeps its
                    // earlier value.
                    if (ProductDetail != null && ProductDetail.IsAuction || IsMyItem)
                    {
                        IsShowAuctionInfo = true;
                    }
                    else
                    {
                        IsShowAuctionInfo = false;
                    }
                }

                // Both enable flags may have changed above, so both button colors are refreshed.
                OnPropertyChanged("BtnProxyBidColor");
                OnPropertyChanged("BtnCancelColor");
            }
            else
            {
                this.ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"));
            }
        }

        /// <summary>
        /// Sends the current FavouriteItemID and ProxyItemID along with the negated IsFavorite as
        /// the requested new state. On OK, the body is read as the new favourite ID and IsFavorite
        /// is flipped locally. On BadRequest, the body text is shown as the error. Other statuses
        /// with content do nothing.
        /// </summary>
        public async Task SaveFavoritesItem()
        {
            HttpResponseMessage result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + $"ProductDetail/GetSaveFavoritesItem/?favouriteItemID=" + this.ProductDetail.FavouriteItemID.ToString()
                                                                                                                        + $"&itemCode=" + Uri.EscapeDataString(this.ProductDetail.ItemCode ?? "")
                                                                                                                        + $"&proxyItemID=" + this.ProductDetail.ProxyItemID.ToString()
                                                                                                                        + $"&isFavorite=" + (!this.ProductDetail.IsFavorite).ToString()
                                                                                                                        + $"&companyCode=" + Uri.EscapeDataString(this.companyCode ?? ""), HttpMethod.Get,
                null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json");
            if (result != null && result.Content != null)
            {
                if (result.StatusCode == HttpStatusCode.BadRequest)
                {
                    var content = await result.Content.ReadAsStringAsync();
                    ShowMessage(ToastNotificationType.Error, content);
                }
                else if (result != null && result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    if (result != null)
                    {
                        var favouriteItemID = JsonConvert.DeserializeObject<int>(await result.Content.ReadAsStringAsync().ConfigureAwait(false));
                        this.ProductDetail.FavouriteItemID = favouriteItemID;
                        this.ProductDetail.IsFavorite = !this.ProductDetail.IsFavorite;
                    }
                    // Toasts are marshalled to the main thread because the read above resumes with
                    // ConfigureAwait(false).
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (this.ProductDetail.IsFavorite == false)
                        {
                            await ShowMessage(ToastNotificationType.Success, TranslateLabel.Get("FavoriteDeleteSuccessfully"));
                        }
                        else
                        {
                            await ShowMessage(ToastNotificationType.Success, TranslateLabel.Get("FavoriteSaveSuccessfully"));
                        }

                    });
                }
            }
            else
            {
                this.ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"));
            }
        }

        /// <summary>
        /// Strips thousands separators before sending, so "1,250,000" is sent as "1250000". On OK,
        /// the server's price string becomes both UserProxyPriceTemp and UserProxyPrice, the item
        /// is marked as the user's proxy bid, and TxtPricUnFocus recomputes whether the button
        /// stays enabled. On BadRequest, the body is shown as the error.
        /// </summary>
        public async Task SaveProxy()
        {
            HttpResponseMessage data = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + $"ProductDetail/GetSaveProxy/?companyCode=" + Uri.EscapeDataString(this.ProductDetail.CompanyCode ?? "")
                                                                                                                        + $"&itemCode=" + Uri.EscapeDataString(this.ProductDetail.ItemCode ?? "")
                                                                                                                        + $"&proxyPrice=" + Uri.EscapeDataString(this.ProductDetail.UserProxyPrice.Replace(",", "") ?? ""), HttpMethod.Get,
                null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json");
            if (data != null && data.Content != null)
            {
                var content = await data.Content.ReadAsStringAsync().ConfigureAwait(true);
                if (data.StatusCode == HttpStatusCode.BadRequest)
                {
                    ShowMessage(ToastNotificationType.Error, content);
                }
                else if (data.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var price = JsonConvert.DeserializeObject<string>(content);
                    this.UserProxyPriceTemp = TypeConverter.ToDecimal(price);
                    this.ProductDetail.UserProxyPrice = price;
                    this.ProductDetail.IsMyProxyBidItem = true;
                    this.TxtPricUnFocus();
                    this.ShowMessage(ToastNotificationType.Success, TranslateLabel.Get("ProxyBidSuccessfully"));
                }
            }
            else
            {
                this.ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"));
            }
        }

        /// <summary>
        /// Mirrors SaveProxy: on OK it stores the returned price, clears IsMyProxyBidItem and
        /// resets ProxyItemID to 0, so a later favorite save sends 0 for it.
        /// </summary>
        public async Task CancelProxy()
        {
            HttpResponseMessage data = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + $"ProductDetail/GetCancelProxy/?companyCode=" + Uri.EscapeDataString(this.ProductDetail.CompanyCode ?? "")
                                                                                                                        + $"&itemCode=" + Uri.EscapeDataString(this.ProductDetail.ItemCode ?? ""), HttpMethod.Get,
                null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json");
            if (data != null && data.Content != null)
            {
                var content = await data.Content.ReadAsStringAsync().ConfigureAwait(true);
                if (data.StatusCode == HttpStatusCode.BadRequest)
                {
                    ShowMessage(ToastNotificationType.Error, content);
                }
                else if (data.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var price = JsonConvert.DeserializeObject<string>(content);
                    this.UserProxyPriceTemp = TypeConverter.ToDecimal(price);
                    this.ProductDetail.UserProxyPrice = price;
                    this.ProductDetail.IsMyProxyBidItem = false;
                    this.ProductDetail.ProxyItemID = 0;
                    this.TxtPricUnFocus();
                    this.ShowMessage(ToastNotificationType.Success, TranslateLabel.Get("ProxyBidCancelSuccessfully"));
                }
            }
            else
            {
                this.ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"));
            }
        }

        /// <summary>
        /// Fetches the share message and then the web portal base path, one after the other. Either
        /// call failing leaves its part as an empty string. The link is base path +
        /// "WebForms/GalleryLookUp.aspx" with ItemCode and AuctionItemID in the query.
        /// </summary>
        public Command Share() => new Command(async () =>
        {
            string messageShareLink = string.Empty;
            string baseWebPortalPath = string.Empty;
            using (Dialogs.Loading())
            {
                await Task.Delay(300);
                var client = HttpClientExtension.HttpClientInstance;
                var result = await client.SendAsyncWithToken(API.BaseUrl + "Parameter/GetMessageShareLink", HttpMethod.Get,
                        null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
                if (result != null && result.Content != null && result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string content = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                    messageShareLink = JsonConvert.DeserializeObject<string>(content);
                }

                var resultPath = await client.SendAsyncWithToken(API.BaseUrl + "Parameter/GetWebPortalLink", HttpMethod.Get,
                        null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
                if (resultPath != null && resultPath.Content != null && resultPath.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string content = await resultPath.Content.ReadAsStringAsync().ConfigureAwait(false);
                    baseWebPortalPath = JsonConvert.DeserializeObject<string>(content);
                }
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                // Android receives the message and link as the first ShareLink argument with an
                // empty second argument; other platforms receive them the other way round.
                if (Device.RuntimePlatform == Device.Android)
                {
                    await CrossShare.Current.ShareLink(messageShareLink + " " + $"{baseWebPortalPath}WebForms/GalleryLookUp.aspx?ItemCode={itemCode}&AuctionItemID={ProductDetail.AuctionItemID}", "", TranslateLabel.Get("ShareTo"));
                }
                else
                {
                    await CrossShare.Current.ShareLink("", messageShareLink + " " + $"{baseWebPortalPath}WebForms/GalleryLookUp.aspx?ItemCode={itemCode}&AuctionItemID={ProductDetail.AuctionItemID}", TranslateLabel.Get("ShareTo"));
                }
            });
        });

        /// <summary>
        /// Decides whether the proxy button is enabled. A null or 0 ProxyPrice is first filled from
        /// UserProxyPriceTemp and the button disabled. Otherwise, the button is enabled only when
        /// ProxyPrice differs from the confirmed price. For example, confirmed 500 and entered 600
        /// enables it, while entered 500 disables it.
        /// </summary>
        private async void TxtPricUnFocus()
        {
            if ((this.ProductDetail.ProxyPrice == null) || (this.ProductDetail.ProxyPrice == 0))
            {
                this.ProductDetail.ProxyPrice = this.UserProxyPriceTemp;
                this.IsEnableProxy = false;
            }
            else if (this.ProductDetail.ProxyPrice == this.UserProxyPriceTemp)
            {
                this.IsEnableProxy = false;
            }
            else
            {
                this.IsEnableProxy = true;
            }
            OnPropertyChanged("BtnProxyBidColor");
        }

        /// <summary>
        /// Runs the same rule as TxtPricUnFocus, but only for "UserProxyPrice", and it does not
        /// raise BtnProxyBidColor.
        /// </summary>
        public async Task CascadeData(string propertyName)
        {
            if (propertyName == "UserProxyPrice")
            {
                if ((this.ProductDetail.ProxyPrice == null) || (this.ProductDetail.ProxyPrice == 0))
                {
                    this.ProductDetail.ProxyPrice = this.UserProxyPriceTemp;
                    this.IsEnableProxy = false;
                }
                else if (this.ProductDetail.ProxyPrice == this.UserProxyPriceTemp)
                {
                    this.IsEnableProxy = false;
                }
                else
                {
                    this.IsEnableProxy = true;
                }
            }
        }

        /// <summary>
        /// Requests a receipt for this item; the codes are concatenated into the query without
        /// escaping. The response body is used as the key of a GetFile URL, which is opened with
        /// Device.OpenUri on the main thread. A failure shows the generic error and opens nothing.
        /// </summary>
        public Command PrintCommand => new Command(async () =>
         {
             string url = $"{API.BaseUrl}ProductDetail/GetReceiptPrinting" + "?companyCode=" + companyCode + "&itemCodes=" + itemCode;

             string path = null;
             using (Dialogs.Loading())
             {
                 await Task.Delay(300);
                 var result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(url, HttpMethod.Get,
                                         null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
                 if (result != null && result.Content != null && result.StatusCode == System.Net.HttpStatusCode.OK)
                 {
                     var content = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                     path = $"{API.BaseUrl}ProductDetail/GetFile?key={content}";
                 }
                 else
                 {
                     this.ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"));
                 }
             }
             if (path != null)
             {
                 Device.BeginInvokeOnMainThread(() =>
                 {
                     Device.OpenUri(new System.Uri(path));
                 });
             }
         });

        private bool firstIndex = false;
        public bool FirstIndex
        {
            get { return this.firstIndex; }
            set
            {
                this.SetObservableProperty(ref this.firstIndex, value);
                this.OnPropertyChanged(nameof(FirstIndex));
            }
        }
        private bool lastIndex = false;
        public bool LastIndex
        {
            get { return this.lastIndex; }
            set
            {
                this.SetObservableProperty(ref this.lastIndex, value);
                this.OnPropertyChanged(nameof(LastIndex));
            }
        }
        /// <summary>
        /// Example with three images: the first gives index 0 (FirstIndex true, LastIndex false),
        /// the second gives neither flag, and the third sets LastIndex. A single image sets both,
        /// and an image missing from the list gives -1, which sets LastIndex only when the list is
        /// empty.
        /// </summary>
        public void CheckIndexPicture(ProductDetailImageDTO dto)
        {
            var index = this.ProductDetail.ProductDetailImages.IndexOf(dto);
            if (index == 0)
            {
                FirstIndex = true;
            }
            else
            {
                FirstIndex = false;
            }
            if (index == (this.ProductDetail.ProductDetailImages.Count - 1))
            {
                LastIndex = true;
            }
            else
            {
                LastIndex = false;
            }
        }
    }
}
