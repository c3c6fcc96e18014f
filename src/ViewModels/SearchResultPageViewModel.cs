/*
 * Holds the results of a product search and lets the user page through more of them, switch
 * between a list and a thumbnail layout, and open a product's detail page. InitData seeds the
 * results, the first page number and the page size from a caller's list and criteria.
 * ExecuteRefreshCommand then either moves to the next page or resets to page 1, and GetSearchData
 * fetches that page and appends it to SearchResult. SearchResult is the one collection that both
 * layouts bind to through ListDatas or ThumbnailDatas. ListHeight is recomputed from the row count
 * after each change, and a "popped" message triggers a full reload from page 1.
 */
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using PELROBEX.DTOs;
using PELROBEX.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using PELROBEX.Helpers;
using Newtonsoft.Json;
using SS.Xamarin;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using Settings = SS.Xamarin.Helpers.Settings;

namespace PELROBEX.ViewModels
{
    /// <summary>
    /// View model behind the search result page; it also raises PropertyChanged itself after each
    /// SetProperty call.
    /// </summary>
    public class SearchResultPageViewModel : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// The live result set. ListDatas or ThumbnailDatas is pointed at this same instance, so
        /// items added here show up in whichever layout is bound.
        /// </summary>
        public ObservableCollection<ProductDTO> SearchResult { get; set; }
        public SearchCriteriaDTO SearchCriteria { get; set; }
        public Command SelectProductCommand { get; set; }
        public SearchPageInitialDataDTO InitialData { get; set; }
        /// <summary>
        /// Set while a product tap is being handled, so a second tap before navigation finishes is
        /// ignored.
        /// </summary>
        private bool IsProductSelected { get; set; }
        /// <summary>
        /// Becomes true when a page request returns no items, and then blocks further paging until
        /// a refresh with reset clears it.
        /// </summary>
        public bool IsFullLoad;
        private bool isRefresh;
        /// <summary>
        /// True while a refresh runs; ExecuteRefreshCommand returns early while it is set, so two
        /// loads never overlap.
        /// </summary>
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
                    OnPropertyChanged();
                }
            }
        }

        private bool isShowList;
        /// <summary>
        /// Also copies the value into InitialData, which is handed to the detail page, so the
        /// chosen layout travels with it.
        /// </summary>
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
                    if (InitialData != null)
                    {
                        InitialData.IsShowList = value;
                    }
                    SetProperty(ref isShowList, value);
                    OnPropertyChanged();
                }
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
                if (isShowThumbnail != value)
                {
                    SetProperty(ref isShowThumbnail, value);
                    OnPropertyChanged();
                }
            }
        }

        private int listHeight;
        /// <summary>
        /// Pixel height for the list view, always computed as row count times (RowHeight + 0.25)
        /// and truncated to an int.
        /// </summary>
        public int ListHeight
        {
            get
            {
                return listHeight;
            }
            set
            {
                SetProperty(ref listHeight, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Default of 20 rows per request; InitData replaces it when the criteria carry a positive
        /// page size and page number.
        /// </summary>
        private int PageSize = 20;

        /// <summary>
        /// One-based number of the page most recently asked for; it is sent as PageNum in the
        /// request query.
        /// </summary>
        public int PageNum = 1;

        private int rowHeight = 137;
        public int RowHeight
        {
            get
            {
                return rowHeight;
            }
            set
            {
                SetProperty(ref rowHeight, value);
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ProductDTO> listDatas;
        /// <summary>
        /// The getter creates an empty collection when the field is null, so after ListDatas is set
        /// to null a read returns a new empty collection and not SearchResult.
        /// </summary>
        public ObservableCollection<ProductDTO> ListDatas
        {
            get
            {
                if (listDatas == null)
                {
                    listDatas = new ObservableCollection<ProductDTO>();
                }
                return listDatas;
            }

            set
            {
                SetProperty(ref listDatas, value);
                OnPropertyChanged();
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
                SetProperty(ref thumbnailDatas, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True before any results are loaded (SearchResult is null) and when the result set is
        /// empty; InitData and GetSearchData raise its change notice by name.
        /// </summary>
        public bool IsResultNotFound { get { return SearchResult == null || SearchResult.Count == 0; } }

        private ICommand refreshCommand;

        /// <summary>
        /// Created once on first read; each run asks for the next page, because reset stays false.
        /// </summary>
        public ICommand RefreshCommand => refreshCommand ?? (refreshCommand = new Xamarin.Forms.Command(async () => await ExecuteRefreshCommand()));

        /// <summary>
        /// Loads one more page, or with reset set, drops all results and reloads from page 1. Reset
        /// also clears IsFullLoad first, so a reload can still run after the last page was reached.
        /// </summary>
        public async Task ExecuteRefreshCommand(bool reset = false)
        {
            if(reset)
            {
                IsFullLoad = false;
            }
            // Ends quietly when a load is already running or no further pages exist.
            if (IsRefresh || IsFullLoad)
            {
                return;
            }

            IsRefresh = true;
            Dialogs.ShowLoading("");
            await Task.Delay(200);
            // The clear and the PageNum reset run on the main thread and are awaited, so
            // GetSearchData builds its URL with PageNum back at 1.
            if (reset)
            {
                await Device.InvokeOnMainThreadAsync
                (
                    () => 
                    {
                        SearchResult.Clear();
                        this.PageNum = 1;
                    }
                );
            }
            else
            {
                // Moves to the next page before the fetch; GetSearchData steps it back again if
                // the request fails.
                PageNum++;
            }
            await GetSearchData(SearchCriteria).ConfigureAwait(true);
            // For example, 20 rows at RowHeight 137 give 20 * 137.25 = 2745. The rows from
            // GetSearchData are added in a posted main-thread action, so that action recomputes
            // the height again in list mode.
            ListHeight = (int)((ListDatas.Count) * (RowHeight + 0.25));
            IsRefresh = false;
            Dialogs.HideLoading();
        }

        /// <summary>
        /// Sets up the nav bar, with its second and third toolbar items bound to the grid and list
        /// switch commands, and picks the first layout from the saved user setting.
        /// </summary>
        public SearchResultPageViewModel()
        {
            NavBarDetail.Title = TranslateLabel.Get("LblSearchResult");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowBack = true;
            NavBarDetail.IsShowBurger = false;
            NavBarDetail.SecondToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.grid.png");
            NavBarDetail.ThirdToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.list.png");
            NavBarDetail.IsShowFirstToolbar = true;
            NavBarDetail.IsShowSecondToolbar = true;
            NavBarDetail.IsShowThirdToolbar = true;
            NavBarDetail.SecondCommand = new NavBarDTO.ToolbarItemCommand(this.ShowAsGrid);
            NavBarDetail.ThirdCommand = new NavBarDTO.ToolbarItemCommand(this.ShowAsList);
            // Each product's TapCommand is set to this command, so a tap passes the tapped
            // ProductDTO to SelectProduct.
            SelectProductCommand = new Xamarin.Forms.Command(async (item) => SelectProduct(item));
            // Only the exact value "Grid" selects thumbnails; any other saved value, including
            // none, starts in list mode.
            if(Settings.CurrentUserLayout == "Grid")
            {
                IsShowThumbnail = true;
                IsShowList = false;
            }
            else
            {
                IsShowList = true;
                IsShowThumbnail = false;
            }
            // Null until InitData or the first successful GetSearchData creates the collection.
            SearchResult = null;

            // Removing any earlier subscription of this instance first keeps the handler from
            // being registered twice.
            MessagingCenter.Unsubscribe<NavBarDTO>(this, "popped");
            MessagingCenter.Subscribe<NavBarDTO>(this, "popped", async (sender) =>
            {
                IsFullLoad = false;
                PageNum = 1;
                await ExecuteRefreshCommand(true).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Returns a new command for the nav bar's grid button. It resets the scroll position,
        /// hides the list, rebinds the thumbnails to SearchResult and shows them, all behind a
        /// loading dialog that closes when the using block ends.
        /// </summary>
        public Command ShowAsGrid()
        {
            return new Command(async () =>
            {
                MessagingCenter.Send(this, "ResetScroll");
                using (Dialogs.Loading(""))
                {
                    await Task.Delay(300);
                    IsShowList = false;
                    // The swap is posted to the main thread and not awaited, so IsShowThumbnail
                    // can be set before the collections are rebound.
                    Device.BeginInvokeOnMainThread
                    (
                        () =>
                        {
                            ListDatas = null;
                            ThumbnailDatas = SearchResult;
                        }
                    );

                    IsShowThumbnail = true;
                }
            });
        }

        /// <summary>
        /// Mirror of ShowAsGrid for the list button. It also recomputes ListHeight, since only the
        /// list view depends on it.
        /// </summary>
        public Command ShowAsList()
        {
            return new Command(async () =>
            {
                MessagingCenter.Send(this, "ResetScroll");
                using (Dialogs.Loading(""))
                {
                    await Task.Delay(300);
                    IsShowThumbnail = false;
                    Device.BeginInvokeOnMainThread
                    (
                        () =>
                        {   
                            ThumbnailDatas = null;
                            ListDatas = SearchResult;
                            ListHeight = (int)((ListDatas.Count) * (RowHeight + 0.25));
                        }
                    );
                    IsShowList = true;
                }
            });
        }

        /// <summary>
        /// Seeds the page from the caller's products and criteria, and stores the page it came
        /// from. It must run before any refresh, because GetSearchData writes into InitialData and
        /// builds the query from SearchCriteria.
        /// </summary>
        public void InitData(List<ProductDTO> products, SearchCriteriaDTO criteria, string previousPage)
        {
            this.PreviousPage = previousPage;
            this.PreviousPageInitialData = criteria;
            this.SearchCriteria = criteria;
            this.InitialData = new SearchPageInitialDataDTO();
            this.InitialData.ProductList = products;
            this.InitialData.SearchCriteria = criteria;
            // All is used only to visit each product, since the lambda always returns true; it
            // gives every item the tap command.
            products.All(x =>
            {
                x.TapCommand = this.SelectProductCommand;
                return true;
            });
            SearchResult = new ObservableCollection<ProductDTO>(products);
            // The new collection is bound to whichever layout is showing, so both views share the
            // same item instances.
            if (IsShowList)
            {
                ListDatas = SearchResult;
            }
            else
            {
                ThumbnailDatas = SearchResult;
            }
            ListHeight = (int)((ListDatas.Count) * (RowHeight + 0.25));

            // A positive page size and page number in the criteria mean the page is being rebuilt
            // with paging already in progress. Those values are taken over and the criteria are
            // marked as a back navigation; otherwise the defaults 20 and 1 stay.
            if (this.InitialData.SearchCriteria.PageSize > 0 && this.InitialData.SearchCriteria.PageNum > 0)
            {
                this.PageSize = this.InitialData.SearchCriteria.PageSize;
                this.PageNum = this.InitialData.SearchCriteria.PageNum;
                this.InitialData.SearchCriteria.IsBack = true;
            }
            // Writes the paging state back into the criteria, so InitialData always reflects the
            // pages loaded so far.
            this.InitialData.SearchCriteria.PageNum = this.PageNum;
            this.InitialData.SearchCriteria.PageSize = this.PageSize;
            OnPropertyChanged("IsResultNotFound");
        }

        /// <summary>
        /// Requests one page of results for the criteria, using this instance's PageSize and
        /// PageNum. The returned items are appended to SearchResult, an empty page sets IsFullLoad,
        /// and a failed request steps PageNum back and shows an error toast.
        /// </summary>
        public async Task GetSearchData(SearchCriteriaDTO criteria)
        {
            // Null text criteria are sent as empty values. ConfigureAwait(false) lets the rest of
            // the method run off the main thread, which is why the list changes below are posted
            // to it.
            var response = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance, API.BaseUrl + $"Search/GetSearchResultList/?CompanyCode={Uri.EscapeDataString(criteria.CompanyCode ?? "")}&ProductCategoryCode={Uri.EscapeDataString(criteria.ProductCategoryCode ?? "")}&BrandCode={Uri.EscapeDataString(criteria.BrandCode ?? "")}&ModelCode={Uri.EscapeDataString(criteria.ModelCode ?? "")}&SubModelCode={Uri.EscapeDataString(criteria.SubModelCode ?? "")}&GearCode={Uri.EscapeDataString(criteria.GearCode ?? "")}&CcID={Uri.EscapeDataString(criteria.CcID ?? "")}&Year={criteria.Year}&StatusGroupCode={Uri.EscapeDataString(criteria.StatusGroupCode ?? "")}&LangCode={Uri.EscapeDataString(criteria.LangCode ?? "")}&UserCode={Uri.EscapeDataString(criteria.UserCode ?? "")}&PageSize={PageSize}&PageNum={PageNum}", HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(false);

            string result = string.Empty;

            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // Covers a first load that did not go through InitData: it creates the collection
                // and binds only the active layout to it, clearing the other one.
                if(SearchResult == null)
                {
                    SearchResult = new ObservableCollection<ProductDTO>();
                    if (this.isShowList)
                    {
                        ListDatas = SearchResult;
                        ThumbnailDatas = null;
                    }
                    else
                    {
                        ThumbnailDatas = SearchResult;
                        ListDatas = null;
                    }
                }
                var data = JsonConvert.DeserializeObject<List<ProductDTO>>(result);
                if (data != null && data.Count > 0)
                {
                    // The additions are posted to the main thread and not awaited, so this method
                    // can return before the new items are in SearchResult.
                    Device.BeginInvokeOnMainThread
                    (
                        () =>
                        {
                            foreach (var item in data)
                            {
                                item.TapCommand = this.SelectProductCommand;
                                SearchResult.Add(item);
                            }
                            // Keeps InitialData as a full copy of everything loaded and of the
                            // current page, so the detail page gets the state needed to rebuild
                            // this list.
                            this.InitialData.ProductList = SearchResult.ToList();
                            this.InitialData.SearchCriteria.PageNum = this.PageNum;
                            this.InitialData.SearchCriteria.PageSize = this.PageSize;

                            if (IsShowList)
                            {
                                ListHeight = (int)((ListDatas.Count) * (RowHeight + 0.25));
                            }
                        }
                    );

                }
                else
                {
                    // An OK response with no items, or with a null body after parsing, is taken as
                    // the end of the results.
                    IsFullLoad = true;
                }
            }
            else
            {
                // The returned task is not awaited, so the toast is shown without holding up the
                // method. The page is stepped back, so the next refresh asks for it again.
                PageNum--;
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
            OnPropertyChanged("IsResultNotFound");
        }

        /// <summary>
        /// Rebinds the active layout to SearchResult and recomputes ListHeight from ListDatas.
        /// </summary>
        public void RefreshList()
        {
            if (IsShowList)
            {
                ListDatas = SearchResult;
            }
            else
            {
                ThumbnailDatas = SearchResult;
            }
            ListHeight = (int)((ListDatas.Count) * (RowHeight + 0.25));
        }

        /// <summary>
        /// Opens the detail page for the tapped product inside a new NavigationPage. On Android it
        /// first replaces the last App.PageStack entry with a record for the detail page, holding
        /// the current navigation stack when that stack is deeper than one page. The created view
        /// model is stored on that record. IsProductSelected is cleared only after Navigate
        /// completes.
        /// </summary>
        public async Task SelectProduct(object item)
        {
            if (!IsProductSelected)
            {
                IsProductSelected = true;
                Page page = null;
                StackObjectDTO stkObject = new StackObjectDTO();

                if (Device.OS.Equals(TargetPlatform.Android))
                {
                    var mainPage = (MainPage)Xamarin.Forms.Application.Current.MainPage;
                    // Takes the part of the type's full name after the last dot, which gives the
                    // bare class name "ProductDetailPage".
                    stkObject.PageName = typeof(ProductDetailPage).ToString().Substring(typeof(ProductDetailPage).ToString().LastIndexOf('.') + 1);
                    if (mainPage.Detail.Navigation.NavigationStack.Count > 1)
                    {
                        stkObject.PageStack = mainPage.Detail.Navigation.NavigationStack;
                    }
                    App.PageStack.RemoveAt(App.PageStack.Count - 1);
                    App.PageStack.Add(stkObject);
                }
                using (Dialogs.Loading(""))
                {
                    await Task.Delay(300);
                    this.InitialData.IsShowList = this.IsShowList;
                    var selectedProduct = item as ProductDTO;
                    // The detail view model gets the product's company and item codes, this page's
                    // name and InitialData, so it can rebuild this result list when the user goes
                    // back.
                    page = new NavigationPage((Page)ViewFactory.CreatePage<ProductDetailPageViewModel, ProductDetailPage>(
                                                (viewModel, view) =>
                                                {
                                                    viewModel.Initial(selectedProduct.CompanyCode, selectedProduct.ItemCode, false, "SearchResultPage", InitialData);
                                                    stkObject.BindingContext = viewModel;
                                                }
                                      ));
                }
                // The items keep this view model alive through their TapCommand, so the collection
                // forced on Back does not drop it; without this its "popped" reload would overwrite
                // the InitialData that Back rebuilds the results from.
                MessagingCenter.Unsubscribe<NavBarDTO>(this, "popped");
                await this.Navigate(page, true, 0, "ProductDetailPage");
                IsProductSelected = false;
            }
        }
    }
}
