/*
 * Backs a favourites page: it loads the signed-in user's favourite products from the web API,
 * shows them as a grid or a list, and lets the user pick items and delete them. GetData fills the
 * shared search criteria and calls GetFavoriteData. That method stores the items in FavoriteItems,
 * and DisplayData then hands the same collection to whichever of ListDatas or ThumbnailDatas
 * matches the current layout. The nav bar toolbar commands switch the layout and enter or leave
 * selection mode. ConfirmDelete posts the selected ids and then opens a fresh copy of this page
 * that loads the list again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using PELROBEX.DTO;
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
    public class MyFavoritePageViewModel : ViewModelBase, INotifyPropertyChanged
    {
        #region Properties

        private bool isRefresh;
        private bool isShowList;
        private bool isShowThumbnail;
        private bool isShowNav;
        private bool isShowSelect;
        private int listHeight;
        /// <summary>
        /// Default row height in list mode. ListHeight is derived from it as count × RowHeight +
        /// 10.
        /// </summary>
        private int rowHeight = 137;

        private ObservableCollection<ProductDTO> listDatas;
        private ObservableCollection<ProductDTO> thumbnailDatas;

        private ICommand refreshCommand;

        /// <summary>
        /// Stays false until GetData's first load finishes, so IsResultNotFound does not report
        /// "nothing found" before any data has arrived.
        /// </summary>
        public bool IsFirstLoad;
        private bool isSelectAll;
        public ObservableCollection<ProductDTO> FavoriteItems { get; set; }
        public static UserAccountDTO UserAccount { get; set; }
        /// <summary>
        /// Static, so every instance of this view model shares it, and each GetData call replaces
        /// it.
        /// </summary>
        public static SearchCriteriaDTO Criteria { get; set; }
        /// <summary>
        /// Guards SelectProduct against a second tap while a product detail page is still being
        /// built and navigated to.
        /// </summary>
        private bool IsProductSelected { get; set; }

        public bool IsRefresh
        {
            get { return this.isRefresh; }
            set
            {
                // Assigning the same value returns early, so no change notification is raised for
                // it.
                if (isRefresh == value) return;
                SetProperty(ref isRefresh, value);

                OnPropertyChanged("IsRefresh");
            }
        }

        public bool IsShowList
        {
            get { return this.isShowList; }
            set
            {
                if (isShowList == value) return;
                SetProperty(ref isShowList, value);

                OnPropertyChanged("IsShowList");
            }
        }

        public bool IsShowThumbnail
        {
            get { return this.isShowThumbnail; }
            set
            {
                if (isShowThumbnail == value) return;
                SetProperty(ref isShowThumbnail, value);

                OnPropertyChanged("IsShowThumbnail");
            }
        }

        public bool IsShowNav
        {
            get { return this.isShowNav; }
            set
            {
                if (isShowNav == value) return;
                SetProperty(ref isShowNav, value);

                OnPropertyChanged("IsShowNav");
            }
        }

        public bool IsShowSelect
        {
            get { return this.isShowSelect; }
            set
            {
                if (isShowSelect == value) return;
                SetProperty(ref isShowSelect, value);

                OnPropertyChanged("IsShowSelect");
            }
        }

        /// <summary>
        /// Pixel height for the list view. It is set from the item count, e.g. 3 items × 137 + 10 =
        /// 421.
        /// </summary>
        public int ListHeight
        {
            get { return this.listHeight; }
            set
            {
                SetProperty(ref listHeight, value);

                OnPropertyChanged("ListHeight");
            }
        }

        public int RowHeight
        {
            get { return this.rowHeight; }
            set
            {
                SetProperty(ref rowHeight, value);

                OnPropertyChanged("RowHeight");
            }
        }

        public ObservableCollection<ProductDTO> ListDatas
        {
            // Built lazily as an empty collection, so bindings get an empty list rather than null
            // after DisplayData clears this property.
            get
            {
                if (listDatas == null)
                    listDatas = new ObservableCollection<ProductDTO>();

                return this.listDatas;
            }
            set
            {
                SetProperty(ref listDatas, value);

                OnPropertyChanged("ListDatas");
            }
        }

        public ObservableCollection<ProductDTO> ThumbnailDatas
        {
            get
            {
                if (thumbnailDatas == null)
                    thumbnailDatas = new ObservableCollection<ProductDTO>();

                return this.thumbnailDatas;
            }
            set
            {
                SetProperty(ref thumbnailDatas, value);

                OnPropertyChanged("ThumbnailDatas");
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return this.refreshCommand ??
                    (this.refreshCommand = new Command(async () => await ExecuteRefreshCommand()));
            }
        }

        public bool IsResultNotFound
        {
            get
            {
                // True only when there are no items and the first load has completed. Before that
                // load it is false, even for an empty list.
                return (FavoriteItems == null || FavoriteItems.Count == 0) ? IsFirstLoad : false;
            }
        }

        public async Task ExecuteRefreshCommand()
        {
            // Returns at once if a refresh is already flagged. No data is reloaded here: the flag
            // is raised and then cleared.
            if (IsRefresh) return;

            IsRefresh = true;
            IsRefresh = false;
        }

        public bool IsSelectAll
        {
            get { return this.isSelectAll; }
            set
            {
                if (isSelectAll == value) return;
                SetProperty(ref isSelectAll, value);

                OnPropertyChanged("IsSelectAll");
            }
        }
        #endregion

        /// <summary>
        /// Sets the nav bar's title, labels and icons. It wires the three toolbar buttons to
        /// selection mode, grid and list, and the selection-mode buttons to select-all, cancel and
        /// delete. It then applies the stored layout.
        /// </summary>
        public MyFavoritePageViewModel()
        {
            IsSelectAll = false;
            NavBarDetail.Title = TranslateLabel.Get("MyFavorite");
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
            // The toolbar receives these methods as delegates, and each call of one builds a new
            // Command.
            NavBarDetail.FirstCommand = new NavBarDTO.ToolbarItemCommand(ShowSelect);
            NavBarDetail.SecondCommand = new NavBarDTO.ToolbarItemCommand(ShowAsGrid);
            NavBarDetail.ThirdCommand = new NavBarDTO.ToolbarItemCommand(ShowAsList);
            NavBarDetail.SelectCommand = new NavBarDTO.ToolbarItemCommand(SelectAll);
            NavBarDetail.CancelCommand = new NavBarDTO.ToolbarItemCommand(CancelDelete);
            NavBarDetail.DeleteCommand = new NavBarDTO.ToolbarItemCommand(ConfirmDelete);

            SetDefaultLayout();
        }

        public void SetDefaultLayout()
        {
            // A stored value of "Grid" selects thumbnails, and any other non-empty value selects
            // the list. When nothing is stored, neither flag is set until InitList or a toolbar
            // command sets one.
            if (!string.IsNullOrEmpty(Settings.CurrentUserLayout))
            {
                if (Settings.CurrentUserLayout.Equals("Grid"))
                {
                    IsShowThumbnail = true;
                }
                else
                {
                    IsShowList = true;
                }
            }
        }

        public Command SelectAll()
        {
            return new Command(() =>
            {
                // Toggles the select-all state and copies it onto every item. FavoriteItems must
                // already be loaded by GetFavoriteData.
                IsSelectAll = !IsSelectAll;

                // All is used here only to visit items. The lambda always returns true, so the
                // walk never stops early.
                FavoriteItems.All(c =>
                {
                    c.SetSelected = IsSelectAll;
                    return true;
                });

                if (IsSelectAll)
                {
                    NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.check.png");
                }
                else
                {
                    NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");
                }

                // Raising the change and calling DisplayData rebinds the collections, so the views
                // redraw their check marks.
                OnPropertyChanged("FavoriteItems");
                DisplayData();
            });
        }

        public Command ShowSelect()
        {
            return new Command(() =>
            {
                // Selection mode is entered only when there is at least one item. It hides the
                // navigation and layout buttons and shows select-all, cancel and delete.
                if (FavoriteItems.Count > 0)
                {
                    NavBarDetail.IsShowIcon = false;
                    NavBarDetail.IsShowBack = false;
                    NavBarDetail.NavbarTitle = String.Empty;
                    NavBarDetail.IsShowFirstToolbar = false;
                    NavBarDetail.IsShowSecondToolbar = false;
                    NavBarDetail.IsShowThirdToolbar = false;
                    NavBarDetail.IsShowSelectToolbar = true;
                    NavBarDetail.IsShowShortcut = false;
                    NavBarDetail.IsShowCancel = true;
                    NavBarDetail.IsShowDelete = true;

                    SetShowSelect(IsShowThumbnail, NavBarDetail.IsShowSelectToolbar);
                }
            });
        }

        public Command CancelDelete()
        {
            return new Command(() =>
            {
                // Clears every item's selection and restores the normal toolbar. It also resets
                // the select-all state and icon, so the next selection mode starts unchecked.
                FavoriteItems.All(c =>
                {
                    c.SetSelected = false;
                    return true;
                });

                NavBarDetail.IsShowIcon = true;
                NavBarDetail.IsShowBack = true;
                NavBarDetail.NavbarTitle = String.Empty;
                NavBarDetail.IsShowFirstToolbar = true;
                NavBarDetail.IsShowSecondToolbar = true;
                NavBarDetail.IsShowThirdToolbar = true;
                NavBarDetail.IsShowSelectToolbar = false;
                NavBarDetail.IsShowShortcut = true;
                NavBarDetail.IsShowCancel = false;
                NavBarDetail.IsShowDelete = false;
                IsSelectAll = false;

                NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");

                SetShowSelect(IsShowThumbnail, NavBarDetail.IsShowSelectToolbar);
            });
        }

        public Command ConfirmDelete()
        {
            return new Command(async () =>
            {
                if (FavoriteItems != null)
                {
                    // Deletion runs only when at least one item is selected. Otherwise an error
                    // toast asks the user to select something.
                    if (FavoriteItems.Count(x => { return x.IsSelected; }) > 0)
                    {
                        using (Dialogs.Loading(""))
                        {
                            // The short delay lets the loading dialog appear before the request
                            // starts.
                            await Task.Delay(200);
                            await DeleteFavorite().ConfigureAwait(true);
                            OnPropertyChanged("IsResultNotFound");
                        }

                        // After the delete, a new page and view model are built with the current
                        // layout. GetData loads the shortened list into it before navigation.
                        NavigationPage page = new NavigationPage(ViewFactory.CreatePage<MyFavoritePageViewModel, MyFavoritePage>(

                            async (viewmodel, view) =>
                            {
                                viewmodel.InitList(IsShowThumbnail);
                                await viewmodel.GetData("MyAccountPage");
                            }));

                        Navigate(page, true, 1, "MyFavorite");
                    }
                    else
                    {
                        await ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("MsgPlsSelect"), 5).ConfigureAwait(false);
                    }
                }
                else
                {
                    await ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("MsgPlsSelect"), 5).ConfigureAwait(false);
                }              
            });
        }

        public Command ShowAsGrid()
        {
            return new Command(async () =>
            {
                // Does nothing if the grid is already shown. DisplayData moves FavoriteItems into
                // ThumbnailDatas, and the "changeList" message tells subscribers that the layout
                // changed.
                if (!IsShowThumbnail)
                {
                    using (Dialogs.Loading(""))
                    {
                        await Task.Delay(200);
                        IsShowList = false;
                        IsShowThumbnail = true;
                        DisplayData();
                        MessagingCenter.Send<MyFavoritePageViewModel>(this, "changeList");
                    }
                }
            });
        }

        public Command ShowAsList()
        {
            return new Command(async () =>
            {
                // Mirror of ShowAsGrid. DisplayData moves FavoriteItems into ListDatas and
                // recomputes ListHeight.
                if (!IsShowList)
                {
                    using (Dialogs.Loading(""))
                    {
                        await Task.Delay(200);
                        IsShowList = true;
                        IsShowThumbnail = false;
                        DisplayData();
                        MessagingCenter.Send<MyFavoritePageViewModel>(this, "changeList");
                    }
                }
            });
        }

        /// <summary>
        /// Builds the shared Criteria from fixed codes plus the current language and
        /// App.UserAccount's user code. App.UserAccount must be set before this is called.
        /// </summary>
        public async Task GetData(string previousPage)
        {
            this.PreviousPage = previousPage;
            
            Criteria = new SearchCriteriaDTO();
            Criteria.CompanyCode = "001";
            Criteria.StatusGroupCode = "07";
            Criteria.LangCode = Settings.CurrentUserLanguage;
            Criteria.UserCode = App.UserAccount.UserCode;
            
            // The load and its property change notifications run on the main thread, as the
            // collections and properties are bound to the page.
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                await GetFavoriteData(Criteria).ConfigureAwait(true);
                IsFirstLoad = true;

                OnPropertyChanged("IsFirstLoad");
                OnPropertyChanged("IsResultNotFound");
            }).ConfigureAwait(true);

            // The same height as DisplayData's, with its extra 10 of padding below the last row.
            ListHeight = ListDatas.Count * RowHeight + 10;
        }

        public async Task GetFavoriteData(SearchCriteriaDTO criteria)
        {
            // Each query value is URL-escaped, and a null value is sent as an empty string.
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Favorite/GetMyFavoriteItems/?" +
                                                                                            "UserCode=" + Uri.EscapeDataString(criteria.UserCode ?? "") +
                                                                                            "&CompanyCode=" + Uri.EscapeDataString(criteria.CompanyCode ?? "") +
                                                                                            "&StatusGroupCode=" + Uri.EscapeDataString(criteria.StatusGroupCode ?? "") +
                                                                                            "&LangCode=" + Uri.EscapeDataString(criteria.LangCode ?? ""),
                                                            HttpMethod.Get, null, Settings.CurrentUserLanguage ?? "", "application/json").ConfigureAwait(true);

            // Any response other than a 200 with content shows an error toast and leaves
            // FavoriteItems as it was.
            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                string jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                var result = JsonConvert.DeserializeObject<List<ProductDTO>>(jsonString);
                // Every product gets a TapCommand that routes taps to SelectProduct. In selection
                // mode a tap toggles the item, and otherwise it opens the product's details.
                result?.All(c =>
                {
                    c.TapCommand = new Command<object>(async (object item) =>
                    {
                        await SelectProduct(item);
                    });
                    return true;
                });
                if (result != null)
                {
                    this.FavoriteItems = new ObservableCollection<ProductDTO>(result);
                    DisplayData();
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        public async Task DeleteFavorite()
        {
            // The body is the array of FavouriteItemID values of the selected items only.
            var data = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Favorite/PostDeleteFavorite/", 
                                                                                        HttpMethod.Post, FavoriteItems.Where(x => x.IsSelected).Select(x => x.FavouriteItemID).ToArray(), 
                                                                                        Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);

            if (data != null && data.Content != null)
            {
                string rspns = await data.Content.ReadAsStringAsync().ConfigureAwait(true);

                // A 400 shows the server's response text as the error, and a 200 shows the
                // translated success message. Other status codes with content show nothing.
                if (data.StatusCode == HttpStatusCode.BadRequest)
                {
                    await ShowMessage(ToastNotificationType.Error, rspns, 5).ConfigureAwait(true);
                    CancelDelete();
                }
                else if (data.StatusCode == HttpStatusCode.OK)
                {
                    await ShowMessage(ToastNotificationType.Success, TranslateLabel.Get("FavoriteDeleteSuccessfully"), 5).ConfigureAwait(true);
                    CancelDelete();
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        public async Task SelectProduct(object item)
        {
            ProductDTO selectedProduct = (ProductDTO)item;

            // In selection mode a tap toggles the item. The select-all state and icon are then
            // recomputed, so they are checked exactly when every item is selected.
            if (NavBarDetail.IsShowSelectToolbar)
            {
                ProductDTO data = item as ProductDTO;
                data.SetSelected = !data.IsSelected;

                if (FavoriteItems.Where(a => a.IsSelected).Count() == FavoriteItems.Count())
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
            else
            {
                if (!IsProductSelected)
                {
                    IsProductSelected = true;
                    Page page = null;

                    StackObjectDTO stkObject = new StackObjectDTO();

                    // On Android the detail page is recorded in App.PageStack under its type name
                    // without the namespace. The entry replaces the last one in App.PageStack
                    // rather than adding to it. Two or more navigation stack pages are copied
                    // along with it.
                    if (Device.OS == TargetPlatform.Android)
                    {
                        MainPage mp = Application.Current.MainPage as MainPage;

                        stkObject.PageName = typeof(ProductDetailPage).ToString().Substring(typeof(ProductDetailPage).ToString().LastIndexOf('.') + 1);

                        if (mp.Detail.Navigation.NavigationStack.Count > 1)
                        {
                            stkObject.PageStack = mp.Detail.Navigation.NavigationStack;
                        }

                        if (App.PageStack.Count > 0)
                        {
                            App.PageStack.RemoveAt(App.PageStack.Count - 1);
                        }

                        App.PageStack.Add(stkObject);
                    }                   

                    using (Dialogs.Loading(""))
                    {
                        await Task.Delay(300);

                        page = new NavigationPage(ViewFactory.CreatePage<ProductDetailPageViewModel, ProductDetailPage>(
                            (viewModel, view) =>
                            {
                                viewModel.Initial(selectedProduct.CompanyCode, selectedProduct.ItemCode, false, "MyFavorite", IsShowList);
                                // The stack entry keeps a reference to the detail view model that
                                // it describes.
                                stkObject.BindingContext = viewModel;
                            }));
                    }
                    await this.Navigate(page, false, 0, "ProductDetailPage");
                    // Cleared only after navigation completes, so taps made during loading are
                    // ignored.
                    IsProductSelected = false;
                }
            }
        }

        /// <summary>
        /// Shows or hides each item's selection mark. Both collections are then notified because
        /// either one may be the bound view.
        /// </summary>
        public void SetShowSelect(bool isThumbnail, bool isShowSelect)
        {
            if (this.FavoriteItems != null && this.FavoriteItems.Count > 0)
            {
                this.FavoriteItems.All(c =>
                {
                    c.IsShowSelect = isShowSelect;
                    return true;
                });

                OnPropertyChanged("ListDatas");
                OnPropertyChanged("ThumbnailDatas");
            }
        }

        public void DisplayData()
        {
            // Only one collection holds the items at a time, and the other is set to null.
            // ListHeight is updated only in list mode and only when there are items.
            if (IsShowThumbnail)
            {
                ListDatas = null;
                ThumbnailDatas = FavoriteItems;
            }
            else
            {
                ThumbnailDatas = null;
                ListDatas = FavoriteItems;
                if(FavoriteItems != null && FavoriteItems.Count > 0)
                {
                    ListHeight = FavoriteItems.Count * RowHeight + 10;
                }
            }
        }

        /// <summary>
        /// Sets the two layout flags so that exactly one of them is true. It is used before GetData
        /// when creating a new page.
        /// </summary>
        public void InitList(bool isGrid)
        {
            IsShowList = !isGrid;
            IsShowThumbnail = isGrid;
        }
    }
}
