/*
 * Backs a proxy-bid listing page and a notification detail page. MyProxyBidPageViewModel fetches
 * the signed-in user's proxy bids from the web API into ProxyItems. DisplayData then hands that
 * same collection to whichever of ListDatas or ThumbnailDatas the current layout binds, and sets
 * the other to null. Navbar toolbar commands switch between grid and list, and can enter a
 * selection mode where taps toggle items instead of opening details; deleting posts the selected
 * items' IDs and then rebuilds the page. Each item's TapCommand runs SelectProduct, whose
 * behaviour depends on whether the select toolbar is showing. NotificationDetailPageViewModel only
 * copies a notification into its own bound object.
 */
namespace PELROBEX.ViewModels
{
    using PELROBEX.Views;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using PELROBEX.DTO;
    using PELROBEX.DTO.DTOs;
    using PELROBEX.DTOs;
    using Acr.UserDialogs;
    using XLabs.Forms.Mvvm;
    using SS.Xamarin;
    using SS.Xamarin.Helpers;
    using System.Windows.Input;
    using Xamarin.Forms;

    /// <summary>
    /// ProxyItems is the single source list; ListDatas and ThumbnailDatas only ever point at it or
    /// hold nothing. ProxyItems raises no change notification itself, so code that replaces it
    /// calls DisplayData so the bound views pick up the new instance.
    /// </summary>
    public class MyProxyBidPageViewModel : ViewModelBase, INotifyPropertyChanged
    {
        #region Properties
        public ObservableCollection<ProductDTO> ProxyItems { get; set; }

        public static List<ProductDTO> DeleteItems { get; set; }

        public static UserAccountDTO UserAccount { get; set; }

        /// <summary>
        /// Static, so every instance shares it; GetData overwrites it on each load before passing
        /// it to GetProxyBidData.
        /// </summary>
        public static SearchCriteriaDTO Criteria { get; set; }

        /// <summary>
        /// Blocks a second navigation to the detail page while one started by SelectProduct is
        /// still in progress, for example after a quick double tap.
        /// </summary>
        private bool IsProductSelected { get; set; }

        /// <summary>
        /// Stays false until the first fetch in GetData has finished, so IsResultNotFound cannot
        /// report an empty result before any data has arrived.
        /// </summary>
        public bool IsFirstLoad;

        private bool isRefresh;
        public bool IsRefresh
        {
            get
            {
                return isRefresh;
            }
            set
            {
                // Returning early on an equal value raises no change notification when the flag
                // already holds it; the other boolean properties below use the same guard.
                if (isRefresh == value)
                    return;

                this.SetProperty(ref isRefresh, value, "IsRefresh");
                OnPropertyChanged("IsRefresh");
            }
        }

        private bool isShowList;
        public bool IsShowList
        {
            get
            {
                return isShowList;
            }
            set
            {
                if (isShowList == value)
                    return;

                this.SetProperty(ref isShowList, value, "IsShowList");
                OnPropertyChanged("IsShowList");
            }
        }

        private bool isShowThumbnail;
        public bool IsShowThumbnail
        {
            get
            {
                return isShowThumbnail;
            }
            set
            {
                if (isShowThumbnail == value)
                    return;

                this.SetProperty(ref isShowThumbnail, value, "IsShowThumbnail");
                OnPropertyChanged("IsShowThumbnail");
            }
        }

        private bool isShowNav;
        public bool IsShowNav
        {
            get
            {
                return isShowNav;
            }
            set
            {
                if (isShowNav == value)
                    return;

                this.SetProperty(ref isShowNav, value, "IsShowNav");
                OnPropertyChanged("IsShowNav");
            }
        }

        private bool isShowSelect;
        public bool IsShowSelect
        {
            get
            {
                return isShowSelect;
            }
            set
            {
                if (isShowSelect == value)
                    return;

                this.SetProperty(ref isShowSelect, value, "IsShowSelect");
                OnPropertyChanged("IsShowSelect");
            }
        }

        private int listHeight;
        public int ListHeight
        {
            get
            {
                return listHeight;
            }
            set
            {
                // Unlike the boolean properties, this setter has no equality check, so assigning
                // the same height still notifies the view.
                this.SetProperty(ref listHeight, value, "ListHeight");
                OnPropertyChanged("ListHeight");
            }
        }

        /// <summary>
        /// Height in units per list row; ListHeight is computed as item count times this value.
        /// </summary>
        private int rowHeight = 148;
        public int RowHeight
        {
            get
            {
                return rowHeight;
            }
            set
            {
                this.SetProperty(ref rowHeight, value, "RowHeight");
                OnPropertyChanged("RowHeight");
            }
        }

        private ObservableCollection<ProductDTO> listDatas;
        public ObservableCollection<ProductDTO> ListDatas
        {
            get
            {
                // Lazily replaces null with an empty collection, so a view reading the list after
                // DisplayData set it to null sees no rows rather than null. No change notification
                // is raised for this replacement.
                if (listDatas == null)
                {
                    listDatas = new ObservableCollection<ProductDTO>();
                }
                return listDatas;
            }
            set
            {
                this.SetProperty(ref listDatas, value, "ListDatas");
                OnPropertyChanged("ListDatas");
            }
        }

        private ObservableCollection<ProductDTO> thumbnailDatas;
        public ObservableCollection<ProductDTO> ThumbnailDatas
        {
            get
            {
                if (thumbnailDatas == null)
                {
                    thumbnailDatas = new ObservableCollection<ProductDTO>();
                }
                return thumbnailDatas;
            }
            set
            {
                this.SetProperty(ref thumbnailDatas, value, "ThumbnailDatas");
                OnPropertyChanged("ThumbnailDatas");
            }
        }

        private ICommand refreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                // Created on first access and cached, so the view always binds to the same command
                // instance.
                return refreshCommand ?? (refreshCommand = new Command(async () => await ExecuteRefreshCommand()));
            }
        }

        #endregion

        /// <summary>
        /// Sets IsRefresh to true and straight back to false, so a bound refresh indicator is
        /// cleared after each pull; the guard ignores a call made while the flag is still set.
        /// </summary>
        public async Task ExecuteRefreshCommand()
        {
            if (IsRefresh)
                return;

            IsRefresh = true;

            IsRefresh = false;
        }
        #region Methods
        public MyProxyBidPageViewModel()
        {
            // Selection starts cleared; the select-all icon set below is the unchecked one to
            // match.
            IsSelectAll = false;
            // Navbar Info
            NavBarDetail.Title = TranslateLabel.Get("LblProxyBid");
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowBack = true;
            NavBarDetail.IsShowBurger = false;
            NavBarDetail.IsShowSelectToolbar = false;
            NavBarDetail.TxtSelectAll = TranslateLabel.Get("LblSelectAll");
            NavBarDetail.TxtCancel = TranslateLabel.Get("LblCancel");
            NavBarDetail.TxtDelete = TranslateLabel.Get("LblDelete");
            NavBarDetail.FirstToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.check.png");
            NavBarDetail.SecondToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.grid.png");
            NavBarDetail.ThirdToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.list.png");
            NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");
            NavBarDetail.IsShowFirstToolbar = true;
            NavBarDetail.IsShowSecondToolbar = true;
            NavBarDetail.IsShowThirdToolbar = true;
            // Each toolbar command wraps one of the methods below, and each of those methods
            // builds a new Command when asked.
            NavBarDetail.FirstCommand = new NavBarDTO.ToolbarItemCommand(ShowSelect);
            NavBarDetail.SecondCommand = new NavBarDTO.ToolbarItemCommand(ShowAsGrid);
            NavBarDetail.ThirdCommand = new NavBarDTO.ToolbarItemCommand(ShowAsList);
            NavBarDetail.SelectCommand = new NavBarDTO.ToolbarItemCommand(SelectAll);
            NavBarDetail.CancelCommand = new NavBarDTO.ToolbarItemCommand(CancelDelete);
            NavBarDetail.DeleteCommand = new NavBarDTO.ToolbarItemCommand(ConfirmDelete);
            // Applies the saved layout; a caller may override it afterwards with InitList.
            SetDefaultLayout();
        }

        public void SetDefaultLayout()
        {
            // With no saved layout both flags stay false, so neither list is shown until InitList
            // or a layout command sets one.
            if (!string.IsNullOrEmpty(Settings.CurrentUserLayout))
            {
                // Only the exact value "Grid" selects thumbnails; any other non-empty value
                // selects the list.
                if (Settings.CurrentUserLayout.Equals("Grid"))
                {
                    IsShowThumbnail = true;
                    IsShowList = false;
                }
                else
                {
                    IsShowList = true;
                    IsShowThumbnail = false;
                }
            }
        }
        private bool isSelectAll;
        public bool IsSelectAll
        {
            get
            {
                return isSelectAll;
            }
            set
            {
                if (isSelectAll == value)
                    return;

                this.SetProperty(ref isSelectAll, value, "IsSelectAll");
                OnPropertyChanged("IsSelectAll");
            }
        }

        /// <summary>
        /// Select all product
        /// </summary>
        public Command SelectAll()
        {
            return new Command(() =>
            {
                // The flag is flipped before items are updated, so the first run marks every item
                // selected and the next run clears them all.
                IsSelectAll = !IsSelectAll;
                // All is used only to visit each item; the lambda always returns true, so the walk
                // never stops early.
                if (ProxyItems != null && ProxyItems.Count > 0)
                {
                    (from c in ProxyItems
                     select c).All(c =>
                     {
                         c.SetSelected = IsSelectAll;
                         return true;
                     });
                }

                if (IsSelectAll)
                    NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.check.png");
                else
                    NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");

                // Reassigns the same collection to the active view property so the bound view
                // rebinds and shows the new selection marks.
                DisplayData();
            });
        }

        /// <summary>
        /// Display select action
        /// </summary>
        public Command ShowSelect()
        {
            return new Command(() =>
            {
                // Selection mode is entered only when there are items; with none, the command does
                // nothing.
                if (ProxyItems != null && ProxyItems.Count > 0)
                {
                    NavBarDetail.IsShowIcon = false;
                    NavBarDetail.IsShowBack = false;
                    NavBarDetail.NavbarTitle = string.Empty;
                    NavBarDetail.IsShowFirstToolbar = false;
                    NavBarDetail.IsShowSecondToolbar = false;
                    NavBarDetail.IsShowThirdToolbar = false;
                    NavBarDetail.IsShowSelectToolbar = true;
                    NavBarDetail.IsShowShortcut = false;

                    NavBarDetail.IsShowCancel = true;
                    NavBarDetail.IsShowDelete = true;

                    // Turns on each item's select marker so checkboxes appear in either layout.
                    SetShowSelect(IsShowThumbnail, NavBarDetail.IsShowSelectToolbar);
                }
            });
        }

        /// <summary>
        /// Cancel Delete
        /// </summary>
        public Command CancelDelete()
        {
            // Clears every item's selection, restores the normal navbar and hides the item
            // checkboxes. DeleteProxy also runs this after the server answers.
            return new Command(() =>
            {
                (from c in ProxyItems
                 select c).All(c =>
                {
                    c.SetSelected = false;
                    return true;
                });
                NavBarDetail.IsShowIcon = true;
                NavBarDetail.IsShowBack = true;
                NavBarDetail.NavbarTitle = string.Empty;
                NavBarDetail.IsShowFirstToolbar = true;
                NavBarDetail.IsShowSecondToolbar = true;
                NavBarDetail.IsShowThirdToolbar = true;
                NavBarDetail.IsShowSelectToolbar = false;
                NavBarDetail.IsShowShortcut = true;
                IsSelectAll = false;

                NavBarDetail.IsShowCancel = false;
                NavBarDetail.IsShowDelete = false;
                NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");
                SetShowSelect(IsShowThumbnail, NavBarDetail.IsShowSelectToolbar);
            });
        }

        /// <summary>
        /// Confirm Delete
        /// </summary>
        public Command ConfirmDelete()
        {
            return new Command(async () =>
            {
                // Deletion needs at least one selected item; otherwise an error toast asks the
                // user to select one.
                if (ProxyItems != null && ProxyItems.Count(x => x.IsSelected) > 0)
                {
                    using (Dialogs.Loading("", maskType: MaskType.Black))
                    {
                        await Task.Delay(200);
                        // DeleteProxy updates ProxyItems on the main thread through
                        // BeginInvokeOnMainThread, so that update may land after this await
                        // returns.
                        await DeleteProxy().ConfigureAwait(true);
                        OnPropertyChanged("IsResultNotFound");
                    }

                    // After deleting, a new instance of this page and view model is built and
                    // loaded, so the shown list comes from a fresh server fetch.
                    NavigationPage oNavPage = new NavigationPage((Page)ViewFactory.CreatePage<MyProxyBidPageViewModel, MyProxyBidPage>(async (viewmodel, page) =>
                    {
                        // Passes the current layout on, so the rebuilt page keeps grid or list as
                        // the user left it.
                        viewmodel.InitList(IsShowThumbnail);
                        await viewmodel.GetData("MyAccountPage");
                    }));

                    // Navigates with resetPage set to true, popPreviousNum 1, under the name
                    // "MyProxy".
                    Navigate(oNavPage, resetPage: true, popPreviousNum: 1, pageName: "MyProxy");
                }
                else
                    await ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("MsgPlsSelect"), 5).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Display thumbnail
        /// </summary>
        public Command ShowAsGrid()
        {
            return new Command(async () =>
            {
                // Does nothing when thumbnails already show, so repeated taps cause no extra
                // reload.
                if (!IsShowThumbnail)
                {
                    using (Dialogs.Loading("", maskType: MaskType.Black))
                    {
                        await Task.Delay(200);
                        IsShowList = false;
                        IsShowThumbnail = true;
                        DisplayData();
                        // Tells subscribers of the "changeList" message, with this view model as
                        // sender, that the layout has switched.
                        MessagingCenter.Send(this, "changeList");
                    }
                }
            });
        }

        /// <summary>
        /// Display as list
        /// </summary>
        public Command ShowAsList()
        {
            return new Command(async () =>
            {
                // Mirrors ShowAsGrid: switches only when the list is not already shown.
                if (!IsShowList)
                {
                    using (Dialogs.Loading("", maskType: MaskType.Black))
                    {
                        await Task.Delay(200);
                        IsShowList = true;
                        IsShowThumbnail = false;
                        DisplayData();
                        MessagingCenter.Send(this, "changeList");
                    }
                }
            });
        }

        /// <summary>
        /// Get Data Proxy
        /// </summary>
        /// <param name="previousPage">previous page</param>
        public async Task GetData(string previousPage)
        {
            // The company and status group codes are fixed; only the language and user code vary
            // per call.
            Criteria = new SearchCriteriaDTO()
            {
                CompanyCode = "001",
                StatusGroupCode = "07",
                LangCode = Settings.CurrentUserLanguage,
                UserCode = App.UserAccount.UserCode
            };

            // PreviousPage is stored on the base view model for later navigation.
            PreviousPage = previousPage;

            // Loading runs on the main thread, as the collections are bound to the page. IsFirstLoad
            // is set only after the fetch, so "not found" is not shown before the first response.
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                await GetProxyBidData(Criteria).ConfigureAwait(true);

                IsFirstLoad = true;
                OnPropertyChanged("IsFirstLoad");
                OnPropertyChanged("IsResultNotFound");
            }).ConfigureAwait(true);

            // Runs after DisplayData, so in list mode this replaces its height with one lacking
            // the extra 10. For example, with 3 items, DisplayData sets 3 × 148 + 10 = 454, then
            // this line sets 444. In grid mode ListDatas was set to null, so its getter returns an
            // empty collection and the height becomes 0.
            ListHeight = ListDatas.Count * RowHeight;
        }

        /// <summary>
        /// Get Proxy Bid Data
        /// </summary>
        /// <param name="criteria">Search Criteria</param>
        public async Task GetProxyBidData(SearchCriteriaDTO criteria)
        {
            // Every query value is URL-escaped, and a null field is sent as an empty value rather
            // than omitted.
            HttpResponseMessage response = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance,
                API.BaseUrl + "Proxy/GetMyProxyBid/?UserCode=" + Uri.EscapeDataString(criteria.UserCode ?? "")
                + "&CompanyCode=" + Uri.EscapeDataString(criteria.CompanyCode ?? "")
                + "&StatusGroupCode=" + Uri.EscapeDataString(criteria.StatusGroupCode ?? "")
                + "&LangCode=" + Uri.EscapeDataString(criteria.LangCode ?? ""),
                HttpMethod.Get, null, Settings.CurrentUserLanguage, "application/json").ConfigureAwait(true);

            // Only a 200 response with content is read; any other result falls through to the
            // error toast.
            if (response != null && response.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                var _data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ProductDTO>>(responseContent);

                // Gives each item its own tap command, passing the tapped item to SelectProduct as
                // the command parameter.
                _data?.All(c =>
                {
                    c.TapCommand = new Command(async (item) => await SelectProduct(item));
                    return true;
                });

                // If the body deserializes to null, ProxyItems and the shown lists stay as they
                // were.
                if (_data != null)
                {
                    ProxyItems = new ObservableCollection<ProductDTO>(_data);
                    DisplayData();
                }
            }
            else
            {
                // The toast call is not awaited, so this method can return before the message
                // finishes.
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        public async Task DeleteProxy()
        {
            var oClient = HttpClientExtension.HttpClientInstance;
            // The selection is captured before the request, so the same items are removed later
            // even if the selection changes meanwhile.
            List<ProductDTO> deletedList = ProxyItems.Where(x => x.IsSelected).ToList();

            // The request body is just an array of the selected items' ProxyItemID values.
            HttpResponseMessage response = await HttpClientExtension.SendAsyncWithToken(oClient, API.BaseUrl + "Proxy/PostDeleteProxy/", HttpMethod.Post,
                deletedList.Select(x => x.ProxyItemID).ToArray(), Settings.CurrentUserLanguage, "application/json").ConfigureAwait(true);

            if (response != null && response.Content != null)
            {
                var content = await response.Content.ReadAsStringAsync().ConfigureAwait(true);

                // On 400 the server's response text is shown as the error, the items stay in the
                // list, and selection mode is closed.
                if (response != null && response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    await ShowMessage(ToastNotificationType.Error, content, 5).ConfigureAwait(true);
                    CancelDelete().Execute(null);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // On 200 the captured items are removed and selection mode is closed on the
                    // main thread, because ProxyItems is bound to the page. Any other status code
                    // with content shows nothing and keeps the list.
                    await ShowMessage(ToastNotificationType.Success, TranslateLabel.Get("ProxyBidCancelSuccessfully"), 5).ConfigureAwait(true);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        foreach (var item in deletedList)
                        {
                            ProxyItems.Remove(item);
                        }
                        CancelDelete().Execute(null);
                    });
                }
            }
            else
            {
                // Reached only when there is no response or no content.
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        public async Task SelectProduct(object item)
        {
            // The command parameter is assumed to be a ProductDTO; the tap commands set in
            // GetProxyBidData always pass their item.
            ProductDTO selectedProduct = (ProductDTO)item;

            // Outside selection mode a tap opens the product detail page; inside it, the tap
            // toggles the item's selection.
            if (!NavBarDetail.IsShowSelectToolbar)
            {
                if (!IsProductSelected)
                {
                    IsProductSelected = true;
                    Page pages = null;

                    StackObjectDTO stkObject = new StackObjectDTO();

                    // Only on Android is a stack record kept in App.PageStack for the detail page.
                    if (Device.OS == TargetPlatform.Android)
                    {
                        var appMainPgObj = Application.Current.MainPage as MainPage;
                        string rootPageName = appMainPgObj.Detail.Navigation.NavigationStack[0].GetType().ToString();

                        // Keeps the text after the last dot of the full type name, so
                        // "A.B.ProductDetailPage" becomes "ProductDetailPage".
                        stkObject.PageName = typeof(ProductDetailPage).ToString()
                                                    .Substring(typeof(ProductDetailPage).ToString().LastIndexOf('.') + 1);

                        // The current navigation stack is stored only when it holds more than its
                        // root page.
                        if (appMainPgObj.Detail.Navigation.NavigationStack.Count > 1)
                        {
                            stkObject.PageStack = appMainPgObj.Detail.Navigation.NavigationStack;
                        }
                        // The last recorded entry is replaced rather than added to, so
                        // App.PageStack does not grow with each product opened from here.
                        if (App.PageStack.Count > 0)
                        {
                            App.PageStack.RemoveAt(App.PageStack.Count - 1);
                        }
                        App.PageStack.Add(stkObject);
                    }

                    using (Dialogs.Loading("", maskType: MaskType.Black))
                    {
                        await Task.Delay(300);
                        pages = new NavigationPage((Page)ViewFactory.CreatePage<ProductDetailPageViewModel, ProductDetailPage>((viewModel, page) =>
                        {
                            // Passes the current layout as initialData and marks the origin as
                            // "MyProxy".
                            viewModel.Initial(selectedProduct.CompanyCode, selectedProduct.ItemCode, isMyItem: false, fromPage: "MyProxy", initialData: IsShowList);
                            // Runs inside the page-creation callback, so on Android the stack
                            // record gets the detail page's view model once it exists.
                            stkObject.BindingContext = viewModel;
                        }));

                    }

                    await Navigate(
                       page: pages
                       , resetPage: true
                       , popPreviousNum: 0
                       , pageName: "ProductDetailPage"
                       );

                    // Cleared only after navigation has been awaited, which re-enables taps.
                    IsProductSelected = false;
                }
            }
            else
            {
                var product = item as ProductDTO;
                // SetSelected is assigned the inverse of IsSelected, which toggles the item.
                product.SetSelected = !product.IsSelected;

                // Keeps the select-all icon and flag in step with single taps. For example, with 3
                // items, 2 already selected, tapping the third gives 3 == 3, which shows the
                // checked icon.
                if (ProxyItems.Where(x => x.IsSelected).Count() == ProxyItems.Count())
                {
                    NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.check.png");
                    IsSelectAll = true;
                }
                else
                {
                    NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");
                    IsSelectAll = false;
                }
            }
        }

        public void SetShowSelect(bool isThumbnail, bool isShowSelect)
        {
            // With no items there is nothing to mark and no notification is raised.
            if (ProxyItems != null && ProxyItems.Count > 0)
            {
                ProxyItems.All(c =>
                {
                    c.IsShowSelect = isShowSelect;
                    return true;
                });
                // Raises change notifications for both view properties so whichever layout is
                // bound redraws the item markers.
                OnPropertyChanged("ListDatas");
                OnPropertyChanged("ThumbnailDatas");
            }
        }

        public void DisplayData()
        {
            // Exactly one view property holds ProxyItems; the other is set to null, and its getter
            // then returns an empty collection.
            if (IsShowThumbnail)
            {
                ListDatas = null;
                ThumbnailDatas = ProxyItems;
            }
            else
            {
                ThumbnailDatas = null;
                ListDatas = ProxyItems;
                if (ProxyItems != null && ProxyItems.Count > 0)
                {
                    // Adds 10 to the row total only here; with no items the previous height is
                    // kept.
                    ListHeight = ProxyItems.Count * RowHeight + 10;
                }
            }
        }

        public void InitList(bool isGrid)
        {
            // Keeps the two layout flags mutually exclusive.
            IsShowList = !isGrid;
            IsShowThumbnail = isGrid;
        }
        #endregion

        #region NoDataFound
        public bool IsResultNotFound
        {
            // Computed each time it is read, so code that changes ProxyItems or IsFirstLoad raises
            // its change notification by hand.
            get { return (ProxyItems == null || ProxyItems.Count == 0) && IsFirstLoad; }
        }
        #endregion
    }

#region Notification Detail Page View Model
    /// <summary>
    /// Shows a single notification; the navbar keeps only the back button and title.
    /// </summary>
    public class NotificationDetailPageViewModel : ViewModelBase
    {
        #region objects
        private NotificationDTO notificationDetail;
        public NotificationDTO NotificationDetail
        {
            get
            {
                if (notificationDetail == null)
                {
                    notificationDetail = new NotificationDTO();
                }
                return notificationDetail;
            }
            set
            {
                this.SetProperty(ref notificationDetail, value, "NotificationDetail");
                OnPropertyChanged("NotificationDetail");
            }
        }
        #endregion

        #region Method
        public NotificationDetailPageViewModel()
        {
            NavBarDetail.Title = TranslateLabel.Get("Notification");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowBack = true;
            NavBarDetail.IsShowBurger = false;
            NavBarDetail.IsShowFirstToolbar = false;
            NavBarDetail.IsShowSecondToolbar = false;
            NavBarDetail.IsShowThirdToolbar = false;
            NavBarDetail.IsShowIcon = false;
            NavBarDetail.IsShowSelectToolbar = false;
        }

        /// <summary>
        /// Copies only the ID, title, content and image source into a new object, so the page binds
        /// to its own copy and other fields keep their defaults.
        /// </summary>
        public void Initial(NotificationDTO noti)
        {
            NotificationDTO _notiObj = new NotificationDTO();
            _notiObj.NotificationID = noti.NotificationID;
            _notiObj.Title = noti.Title;
            _notiObj.Content = noti.Content;
            _notiObj.NotificationImageSource = noti.NotificationImageSource;

            NotificationDetail = _notiObj;
        }
        #endregion
    }
    #endregion
}
