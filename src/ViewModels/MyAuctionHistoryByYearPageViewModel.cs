/*
 * Manages a page that lists one user's auction history for a year, filtered by a status tab, where
 * each auction date opens like an accordion to show its items and items can be picked for
 * printing. GetData loads the year's dates from the server into the static dataList and then
 * rebuilds AuctionHistoryList on the main thread. Tapping a date runs SelectAccordion, which
 * fetches that date's items through GetAuctionHistoryByDateData into the static productList and
 * sizes the list. SetShowSelect, Cancel and SelectAll switch the navigation bar between normal
 * mode and selection mode. SelectProduct and SelectAll fill the static PrintItems list, which
 * Print sends to the server to get a file link to open. Most of the loaded data lives in static
 * properties, so every instance of this view model shares it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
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
using CYNENOR.LiveBid.Mobile.Adapter;
using Newtonsoft.Json;
using SS.Xamarin;
using SS.Xamarin.Helpers;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace PELROBEX.ViewModels
{
    public class MyAuctionHistoryByYearPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Raw result of the last year query. It is static, so it is shared across instances and
        /// kept between calls. GetData gives its items commands, colors and empty item lists before
        /// wrapping them in AuctionHistoryList.
        /// </summary>
        public static List<AuctionHistoryDTO> dataList { get; set; }
        /// <summary>
        /// Items of the last date fetched by GetAuctionHistoryByDateData. SelectAccordion treats
        /// null or an empty list as nothing to show.
        /// </summary>
        public static List<ProductDTO> productList { get; set; }
        /// <summary>
        /// Query built by the last GetAuctionHistoryByDateData call; its values become the URL
        /// query string.
        /// </summary>
        public static SearchCriteriaDTO criteria { get; set; }
        /// <summary>
        /// Created in the constructor and exposed through FilterCmd. Its parameter is the status
        /// string that is passed on to GetData.
        /// </summary>
        ICommand filterCmd;
        /// <summary>
        /// Stays false until the first GetData result reaches the main thread, so IsResultNotFound
        /// does not report an empty result before anything has loaded.
        /// </summary>
        public bool IsFirstLoad;

        /// <summary>
        /// Height of one collapsed date row. SetColorTab copies it into RowHeight, and
        /// SelectAccordion adds it once per date when sizing the list.
        /// </summary>
        int btnHeight = 50;
        int rowHeight = 50;
        int listHeight = 50;
        /// <summary>
        /// Items picked for printing. SetShowSelect replaces it with a new empty list when
        /// selection mode starts, SelectAll replaces it with a copy of the opened date's items, and
        /// SelectProduct adds or removes single items.
        /// </summary>
        public static List<ProductDTO> PrintItems { get; set; }

        /// <summary>
        /// Year of the last GetData call; Filter reuses it when only the status changes.
        /// </summary>
        public static int Year { get; set; }
        public bool IsResultNotFound
        {
            get
            {
                // True only after a load has finished with an empty list. A year with no dates
                // shows the not-found state, but the page before its first load does not.
                return (AuctionHistoryList == null || AuctionHistoryList.Count == 0) && IsFirstLoad ? true : false;
            }
        }

        ObservableCollection<AuctionHistoryDTO> auctionHistoryList;
        public ObservableCollection<AuctionHistoryDTO> AuctionHistoryList
        {
            get
            {
                // Created on first read, so SetColorTab and resetToggle can iterate it before any
                // data has arrived.
                if (auctionHistoryList == null)
                    auctionHistoryList = new ObservableCollection<AuctionHistoryDTO>();
                return auctionHistoryList;
            }

            set
            {
                SetProperty(ref auctionHistoryList, value);
                OnPropertyChanged("AuctionHistoryList");
            }
        }

        /// <summary>
        /// Returns the first date with IsSelected set, or null when no date is open.
        /// SelectAccordion clears every date before selecting one, so at most one date is open.
        /// </summary>
        public AuctionHistoryDTO AuctionDateSeleted
        {
            get
            {
                if (AuctionHistoryList != null)
                {
                    return AuctionHistoryList.FirstOrDefault(g => g.IsSelected == true);
                }
                else
                {
                    return new AuctionHistoryDTO();
                }
            }
        }
        /// <summary>
        /// Colors of the three status tabs. SetColorTab sets the active one to darkRedColor and
        /// leaves the others redColor.
        /// </summary>
        Color allColor;
        public Color AllColor
        {
            get
            {
                return this.allColor;
            }
            set
            {
                SetProperty(ref this.allColor, value);
                OnPropertyChanged("AllColor");
            }
        }

        Color paidColor;
        public Color PaidColor
        {
            get
            {
                return this.paidColor;
            }
            set
            {
                SetProperty(ref this.paidColor, value);
                OnPropertyChanged("PaidColor");
            }
        }
        Color oweColor;
        public Color OweColor
        {
            get
            {
                return this.oweColor;
            }
            set
            {
                SetProperty(ref this.oweColor, value);
                OnPropertyChanged("OweColor");
            }
        }

        public int BtnHeight
        {
            get
            {
                return btnHeight;
            }
            set
            {
                SetProperty(ref btnHeight, value);
                OnPropertyChanged("BtnHeight");
            }
        }
        public int RowHeight
        {
            get
            {
                return rowHeight;
            }
            set
            {
                SetProperty(ref rowHeight, value);
                OnPropertyChanged("RowHeight");
            }
        }
        /// <summary>
        /// Total height given to the list. GetData sets it to the date count times RowHeight, and
        /// SelectAccordion recomputes it when a date opens.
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
            }
        }


        bool isShowSelect;
        public bool IsShowSelect
        {
            get { return this.isShowSelect; }
            set
            {
                // Returns early on an unchanged value, so no change notification is raised.
                if (isShowSelect == value)
                    return;

                SetProperty(ref isShowSelect, value);
                OnPropertyChanged("IsShowSelect");
            }
        }

        /// <summary>
        /// Whether every item of the opened date is picked. SelectAll flips it, and SelectProduct
        /// recomputes it after each tap.
        /// </summary>
        bool isSelectAll;
        public bool IsSelectAll
        {
            get { return this.isSelectAll; }
            set
            {
                if (isSelectAll == value)
                    return;

                SetProperty(ref isSelectAll, value);
                OnPropertyChanged("IsSelectAll");
            }
        }

        /// <summary>
        /// Active status tab. GetData sets it, and GetAuctionHistoryByDateData sends it as the
        /// Status parameter, so date items are filtered the same way as the dates.
        /// </summary>
        string barStatus;
        public string BarStatus
        {
            get { return this.barStatus; }
            set
            {
                SetProperty(ref this.barStatus, value);
                OnPropertyChanged("BarStatus");
            }
        }

        /// <summary>
        /// Sets up the navigation bar in normal mode, with back and three toolbars shown and the
        /// select toolbar hidden, and binds each toolbar action to one of the command methods
        /// below.
        /// </summary>
        public MyAuctionHistoryByYearPageViewModel()
        {
            IsSelectAll = false;
            //Page info
            this.NavBarDetail.Title = TranslateLabel.Get("LblMyAuction");
            this.NavBarDetail.TxtSelectAll = TranslateLabel.Get("LblSelectAll");
            this.NavBarDetail.TxtCancel = TranslateLabel.Get("LblCancel");
            this.NavBarDetail.TxtPrint = TranslateLabel.Get("LblPrint");

            this.NavBarDetail.IsShowTitle = true;
            this.NavBarDetail.IsShowNavbarTitle = false;
            this.NavBarDetail.IsShowNavbarSubTitle = false;
            this.NavBarDetail.IsShowBack = true;
            this.NavBarDetail.ThirdToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.check.png");
            this.NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");
            this.NavBarDetail.IsShowFirstToolbar = true;
            this.NavBarDetail.IsShowSecondToolbar = true;
            this.NavBarDetail.IsShowThirdToolbar = true;
            this.NavBarDetail.IsShowSelectToolbar = false;
            // ThirdCommand enters selection mode, SelectCommand toggles all items, CancelCommand
            // leaves selection mode and PrintCommand prints the picked items.
            this.NavBarDetail.ThirdCommand = new NavBarDTO.ToolbarItemCommand(ShowSelect);
            this.NavBarDetail.SelectCommand = new NavBarDTO.ToolbarItemCommand(SelectAll);
            this.NavBarDetail.CancelCommand = new NavBarDTO.ToolbarItemCommand(Cancel);
            this.NavBarDetail.PrintCommand = new NavBarDTO.ToolbarItemCommand(ConfirmPrint);
            //End Page info
            filterCmd = new Command(Filter);

        }



        /// <summary>
        /// Returns a command that enters selection mode only when a date is open and has at least
        /// one item; otherwise the tap does nothing.
        /// </summary>
        public Command ShowSelect()
        {
            return new Command(() =>
            {
                if (AuctionDateSeleted != null && AuctionDateSeleted.ProductList != null && AuctionDateSeleted.ProductList.Count > 0)
                {
                    NavBarDetail.IsShowSelectToolbar = true;
                    this.SetShowSelect(NavBarDetail.IsShowSelectToolbar);
                }
            });
        }

        /// <summary>
        /// Switches to a status tab and reloads the year. Tab colors are reset, picks are cleared
        /// and selection mode is left before the request, so earlier selections do not carry into
        /// the new list.
        /// </summary>
        public async Task GetData(int year, string status)
        {
            BarStatus = status;
            Year = year;
            SetColorTab(status);
            if (PrintItems != null)
            {
                PrintItems.Clear();
            }
            IsSelectAll = false;
            SetShowSelect(false);
            Cancel().Execute(null);
            NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");

            // The request runs on a worker thread, and the list is rebuilt inside
            // BeginInvokeOnMainThread because AuctionHistoryList is bound to the UI. Awaiting this
            // Task.Run waits for the request and the queuing, not for the queued main-thread work.
            await Task.Run(async () =>
            {
                await GetAuctionHistoryData(year, status).ConfigureAwait(false);

                // dataList is only assigned by a successful response in GetAuctionHistoryData.
                if (MyAuctionHistoryByYearPageViewModel.dataList != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        AuctionHistoryList.Clear();

                        if (dataList != null)
                        {
                            // Example: 6 dates with RowHeight 50 give a ListHeight of 300.
                            ListHeight = dataList.Count * RowHeight;
                        }
                        // All is used only to run an assignment on every element; each lambda
                        // returns true, so the walk never stops early. Each date gets
                        // SelectAccordion as its tap command and starts collapsed: white
                        // background, black text, not selected, one button high and with no items.
                        dataList.All(c => { c.SelectCommand = new Command(SelectAccordion); return true; });
                        dataList.All(c => { c.ActiveColor = (Color)App.Current.Resources["whiteColor"]; return true; });
                        dataList.All(c => { c.TxtColor = (Color)App.Current.Resources["blackColor"]; return true; });
                        dataList.All(c => { c.IsSelected = false; return true; });
                        dataList.All(c => { c.DetailHeight = btnHeight; return true; });
                        dataList.All(c => { c.ProductList = new ObservableCollection<ProductDTO>(); return true; });

                        // Replacing the collection, rather than filling the cleared one, raises a
                        // single AuctionHistoryList change.
                        AuctionHistoryList = new ObservableCollection<AuctionHistoryDTO>(dataList);
                        IsFirstLoad = true;

                        // IsResultNotFound is computed, so its change has to be raised by hand for
                        // bindings to read it again.
                        OnPropertyChanged("IsFirstLoad");
                        OnPropertyChanged("IsResultNotFound");
                    });


                }
            });
        }



        /// <summary>
        /// Queries the year's dates for the signed-in user and stores them in the static dataList.
        /// The user code and status are URL-escaped, and null is sent as an empty value. On a
        /// non-OK response, the error toast is started without being awaited and dataList keeps its
        /// previous value.
        /// </summary>
        public async Task GetAuctionHistoryData(int year, string status)
        {

            HttpResponseMessage result = await HttpClientExtension
                    .SendAsyncWithToken(
                        HttpClientExtension.HttpClientInstance, API.BaseUrl + "User/GetMyAuctionHistory/" +
                        "?userCode=" + Uri.EscapeDataString(App.UserAccount.UserCode ?? "") +
                        "&year=" + year.ToString() +
                        "&status=" + Uri.EscapeDataString(status ?? ""),
                        HttpMethod.Get,
                        null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json")
                .ConfigureAwait(false);

            if (result != null && result.Content != null && result.StatusCode == HttpStatusCode.OK)
            {
                var resultContent = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                dataList = JsonConvert.DeserializeObject<List<AuctionHistoryDTO>>(resultContent);
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }

        }

        /// <summary>
        /// Fetches the items for one auction date into the static productList. The loading dialog
        /// stays up until the request finishes. On failure, productList is left null.
        /// </summary>
        public async Task GetAuctionHistoryByDateData(AuctionHistoryDTO his)
        {
            // The using block keeps the loading mask up for the whole request and closes it when
            // the block exits, including when an exception is thrown.
            using (Dialogs.Loading("", null, null, true, MaskType.Black))
            {
                criteria = new SearchCriteriaDTO();
                criteria.UserCode = his.UserCode;
                criteria.CompanyCode = "001";
                criteria.StatusGroupCode = "07";
                criteria.LangCode = SS.Xamarin.Helpers.Settings.CurrentUserLanguage;
                // Formatting as yyyyMMdd with en-US culture keeps the digits and calendar
                // independent of the device locale.
                criteria.AuctionEventDate = his.AuctionEventDate.ToString("yyyyMMdd", new CultureInfo("en-US"));
                criteria.Status = BarStatus;

                HttpResponseMessage result = await HttpClientExtension
                    .SendAsyncWithToken(
                        HttpClientExtension.HttpClientInstance, API.BaseUrl + "User/GetAuctionHistoryByDateItems/" +
                        "?UserCode=" + Uri.EscapeDataString(criteria.UserCode ?? "") +
                        "&CompanyCode=" + Uri.EscapeDataString(criteria.CompanyCode ?? "") +
                        "&StatusGroupCode=" + Uri.EscapeDataString(criteria.StatusGroupCode ?? "") +
                        "&LangCode=" + Uri.EscapeDataString(criteria.LangCode) +
                        "&AuctionEventDate=" + Uri.EscapeDataString(criteria.AuctionEventDate ?? "") +
                        "&Status=" + Uri.EscapeDataString(criteria.Status ?? ""),
                        HttpMethod.Get,
                        null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json")
                .ConfigureAwait(false);

                if (result != null && result.Content != null && result.StatusCode == HttpStatusCode.OK)
                {
                    var resultContent = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                    productList = JsonConvert.DeserializeObject<List<ProductDTO>>(resultContent);
                }
                else
                {
                    productList = null;
                    ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Tap handler for a date row. Tapping the open date closes it. Tapping another date
        /// collapses every date, leaves selection mode, fetches the tapped date's items and opens
        /// the date if any items came back.
        /// </summary>
        public async void SelectAccordion(object myAuction)
        {
            // Read before resetToggle clears every date's IsSelected.
            bool isOpen = (myAuction as AuctionHistoryDTO)?.IsSelected == true;
            // Picks do not survive a change of date.
            if (PrintItems != null)
            {
                PrintItems.Clear();
            }
            resetToggle();
            IsSelectAll = false;
            NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");
            var selectedItems = (AuctionHistoryDTO)myAuction;

            if (selectedItems != null)
            {
                // resetToggle has already collapsed every date, so this branch leaves the whole
                // list closed.
                if (isOpen)
                {
                    AuctionHistoryList.All(c => { c.ActiveColor = (Color)App.Current.Resources["whiteColor"]; return true; });
                    AuctionHistoryList.All(c => { c.TxtColor = (Color)App.Current.Resources["blackColor"]; return true; });
                    AuctionHistoryList.All(c => { c.IsSelected = false; return true; });
                    AuctionHistoryList.All(c => { c.ProductList = new ObservableCollection<ProductDTO>(); return true; });

                }
                else
                {
                    // Leaving selection mode first means IsShowSelectToolbar is false when the new
                    // items copy it into IsShowSelect below.
                    Cancel().Execute(null);
                    if (AuctionHistoryList != null)
                    {
                        AuctionHistoryList.All(c => { c.IsSelected = false; return true; });
                    }

                    // Marked before the fetch, so AuctionDateSeleted already returns this date
                    // while its items load.
                    selectedItems.IsSelected = true;

                    // ConfigureAwait(true) resumes on the captured context, so the updates to
                    // bound items below run where the tap began.
                    await GetAuctionHistoryByDateData(selectedItems).ConfigureAwait(true);

                    // With an empty or failed result, the date stays selected but keeps the empty
                    // item list and collapsed colors set by resetToggle.
                    if (productList != null && productList.Count > 0)
                    {
                        selectedItems.ProductList = new ObservableCollection<ProductDTO>(productList);
                        // Each item's tap runs SelectProduct, which either toggles the item for
                        // printing or opens its detail page.
                        selectedItems.ProductList.All(c => { c.TapCommand = new Command(async (dto) => { await SelectProduct(dto); }); return true; });
                        selectedItems.ProductList.All(c => { c.IsShowSelect = NavBarDetail.IsShowSelectToolbar; return true; });
                        selectedItems.ActiveColor = (Color)App.Current.Resources["darkRedColor"];
                        selectedItems.TxtColor = (Color)App.Current.Resources["whiteColor"];
                        // add height
                        ListHeight = (productList.Count * 137) + (BtnHeight * AuctionHistoryList.Count);
                        // Every date is first collapsed to one button height, and then only the
                        // opened one gets room for its items. With 3 items, DetailListHeight is
                        // 411 and DetailHeight is 461.
                        AuctionHistoryList.All(c => { c.DetailListHeight = 0; return true; });
                        AuctionHistoryList.All(c => { c.DetailHeight = BtnHeight; return true; });

                        selectedItems.DetailListHeight = productList.Count * 137;
                        selectedItems.DetailHeight = selectedItems.DetailListHeight + BtnHeight;

                    }
                }
            }
        }

        public ICommand FilterCmd { get { return filterCmd; } }

        /// <summary>
        /// Bound to the status tabs through FilterCmd. It reloads the current Year with the tapped
        /// status under a loading mask; status must not be null, because ToString is called on it.
        /// </summary>
        public async void Filter(object status)
        {
            using (Dialogs.Loading("", null, null, true, MaskType.Black))
            {
                await this.GetData(Year, status.ToString()).ConfigureAwait(false);
            }

        }


        /// <summary>
        /// Switches the navigation bar between selection mode and normal mode. True shows cancel
        /// and print, hides the other toolbars and back, and starts PrintItems empty. False clears
        /// the picks, unchecks the opened items and restores the toolbars. In both cases the opened
        /// date's items get IsShowSelect set to match.
        /// </summary>
        public void SetShowSelect(bool isShowSelect)
        {
            if (isShowSelect)
            {
                PrintItems = new List<ProductDTO>();
                IsSelectAll = false;
                NavBarDetail.IsShowIcon = false;
                NavBarDetail.IsShowBack = false;
                NavBarDetail.NavbarTitle = string.Empty;
                NavBarDetail.IsShowFirstToolbar = false;
                NavBarDetail.IsShowSecondToolbar = false;
                NavBarDetail.IsShowThirdToolbar = false;
                NavBarDetail.IsShowShortcut = false;
                NavBarDetail.IsShowCancel = true;
                NavBarDetail.IsShowPrint = true;
                NavBarDetail.IsShowSelectToolbar = true;
            }
            else
            {
                if (PrintItems != null)
                {
                    PrintItems.Clear();
                }
                this.IsSelectAll = false;

                if (this.AuctionDateSeleted != null && this.AuctionDateSeleted.ProductList != null)
                {
                    // Item flags are changed on the main thread because the items are bound to the
                    // list. SetShowSelect can run after awaits that use ConfigureAwait(false), as
                    // it does in Print.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.AuctionDateSeleted.ProductList.All(c => { c.SetSelected = isShowSelect; return true; });
                    });
                }
                NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");
                NavBarDetail.IsShowIcon = true;
                NavBarDetail.IsShowBack = true;
                NavBarDetail.NavbarTitle = string.Empty;
                NavBarDetail.IsShowFirstToolbar = true;
                NavBarDetail.IsShowSecondToolbar = true;
                NavBarDetail.IsShowThirdToolbar = true;
                NavBarDetail.IsShowShortcut = true;
                NavBarDetail.IsShowCancel = false;
                NavBarDetail.IsShowPrint = false;
                NavBarDetail.IsShowSelectToolbar = false;
            }
            if (this.AuctionDateSeleted != null && this.AuctionDateSeleted.ProductList != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.AuctionDateSeleted.ProductList.All(c => { c.IsShowSelect = isShowSelect; return true; });
                });
            }        
        }

        public void DisplayData()
        {
        }

        /// <summary>
        /// Toggles all items of the opened date. Selecting all copies the whole item list into
        /// PrintItems. Deselecting empties PrintItems and swaps the icon.
        /// </summary>
        public Command SelectAll()
        {
            // Flips IsSelectAll, applies it to every item of the opened date, and then syncs
            // PrintItems and the toolbar icon.
            return new Command(async () =>
            {
                this.IsSelectAll = !this.IsSelectAll;
                this.AuctionDateSeleted.ProductList.All(c => { c.SetSelected = this.IsSelectAll; return true; });
                if (this.IsSelectAll)
                {
                    NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.check.png");
                    // ToList makes PrintItems a separate list, so later removals in SelectProduct
                    // leave ProductList unchanged.
                    PrintItems = this.AuctionDateSeleted.ProductList.ToList();
                }
                else
                {
                    if (PrintItems != null)
                    {
                        PrintItems.Clear();
                    }
                    if (AuctionDateSeleted != null)
                    {
                        NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");
                    }
                    else
                    {
                        await ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("MsgPlsSelect"), 5).ConfigureAwait(false);
                    }
                }
                this.DisplayData();
            });
        }

        /// <summary>
        /// Returns a command that leaves selection mode; SetShowSelect(false) then clears
        /// PrintItems and restores the normal toolbars.
        /// </summary>
        public Command Cancel()
        {
            return new Command(() =>
            {
                this.NavBarDetail.IsShowSelectToolbar = false;

                if (this.AuctionDateSeleted != null && this.AuctionDateSeleted.ProductList != null && this.AuctionDateSeleted.ProductList.Count > 0)
                {
                    this.AuctionDateSeleted.ProductList.All(x => x.SetSelected = false);
                }
                this.SetShowSelect(NavBarDetail.IsShowSelectToolbar);
            });
        }

        /// <summary>
        /// Prints only when at least one item is picked and otherwise shows a toast asking for a
        /// selection. After printing, it leaves selection mode.
        /// </summary>
        public Command ConfirmPrint()
        {
            return new Command(async () =>
            {
                if (PrintItems.Count > 0)
                {
                    await this.Print();
                    this.Cancel().Execute(null);
                    this.SetShowSelect(NavBarDetail.IsShowSelectToolbar);
                }
                else
                {
                    await ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("PleaseSelect"), 5).ConfigureAwait(false);
                }
            });
        }
        /// <summary>
        /// In selection mode, a tap toggles the item in PrintItems and updates the select-all icon.
        /// Outside it, the tap opens the item's detail page.
        /// </summary>
        public async Task SelectProduct(object item)
        {
            var selectedProduct = (ProductDTO)item;

            if (this.NavBarDetail.IsShowSelectToolbar)
            {
                if (selectedProduct.IsSelected)
                {
                    PrintItems.Remove(selectedProduct);
                    selectedProduct.SetSelected = false;
                    // After the removal, the icon and IsSelectAll are set from whether every item
                    // of the open date still reports IsSelected.
                    if (this.AuctionDateSeleted.ProductList.Where(a => a.IsSelected).Count() == this.AuctionDateSeleted.ProductList.Count())
                    {
                        NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.check.png");
                        this.IsSelectAll = true;
                    }
                    else
                    {
                        NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");
                        this.IsSelectAll = false;
                    }

                }
                else
                {
                    PrintItems.Add(selectedProduct);
                    selectedProduct.SetSelected = true;
                    // Picking the last unpicked item turns on the checked icon; for example,
                    // picking the third of three items.
                    if (this.AuctionDateSeleted.ProductList.Where(a => a.IsSelected).Count() == this.AuctionDateSeleted.ProductList.Count())
                    {
                        NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.check.png");
                        this.IsSelectAll = true;
                    }

                }

                this.DisplayData();
            }
            else
            {
                Xamarin.Forms.Page page = null;
                using (Dialogs.Loading("", null, null, true, MaskType.Black))
                {
                    await Task.Delay(200);
                    // The detail page is wrapped in a NavigationPage, its view model is
                    // initialised from the item's company and item codes, and it is shown only
                    // after the loading mask has closed.
                    page = new NavigationPage(ViewFactory.CreatePage<ProductDetailPageViewModel, ProductDetailPage>(
                    (viewModel, p) =>
                    {
                        viewModel.Initial(selectedProduct.CompanyCode, selectedProduct.ItemCode, true);

                    }));
                }
                this.Navigate(page, false, 0, "ProductDetailPage");
            }
        }

        /// <summary>
        /// Asks the server to prepare a receipt for all picked items and opens the returned key as
        /// a file link through Device.OpenUri.
        /// </summary>
        public async Task Print()
        {
            #region Print
            // The company code comes from the first pick only, so every picked item is sent under
            // it. PrintItems must be non-empty here, which ConfirmPrint checks.
            var companyCode = PrintItems.FirstOrDefault().CompanyCode;

            // itemCodes is repeated once per item; for picks A1 and B2, the query ends with
            // itemCodes=A1&itemCodes=B2.
            var endpoint = API.BaseUrl
                     + "ProductDetail/GetReceiptPrinting"
                     + "?companyCode=" + companyCode
                     + "&itemCodes=" + string.Join("&itemCodes=", PrintItems.Select(x => x.ItemCode));


            string path = string.Empty;
            using (Dialogs.Loading("", null, null, true, MaskType.Black))
            {
                var response = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance,
                                                                  endpoint,
                                                                  HttpMethod.Get,
                                                                  null,
                                                                  Settings.CurrentUserLanguage,
                                                                  "application/json").ConfigureAwait(false);

                if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
                {
                    var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    // The response body is used as the file key exactly as returned.
                    path = API.BaseUrl + "ProductDetail/GetFile?key=" + result;
                }
                else
                {
                    ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                }
            }
            // Selection mode is left whether or not the request succeeded.
            this.IsSelectAll = false;
            this.SetShowSelect(false);
            // path stays empty when the request fails, so nothing is opened.
            if (!string.IsNullOrEmpty(path))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Device.OpenUri(new Uri(path));
                });
            }


            #endregion
        }

        /// <summary>
        /// Collapses every date and highlights the tab for status: "A" darkens AllColor, "C"
        /// darkens PaidColor and "P" darkens OweColor, while any other value leaves all three red.
        /// status must not be null, because Equals is called on it.
        /// </summary>
        public void SetColorTab(string status)
        {
            AuctionHistoryList.All(c => { c.ActiveColor = (Color)App.Current.Resources["whiteColor"]; return true; });
            AuctionHistoryList.All(c => { c.TxtColor = (Color)App.Current.Resources["blackColor"]; return true; });
            AuctionHistoryList.All(c => { c.IsSelected = false; return true; });
            AuctionHistoryList.All(c => { c.ProductList = new ObservableCollection<ProductDTO>(); return true; });

            // Resets the row height to one button before GetData multiplies it by the date count.
            RowHeight = btnHeight;
            AllColor = (Color)App.Current.Resources["redColor"];
            PaidColor = (Color)App.Current.Resources["redColor"];
            OweColor = (Color)App.Current.Resources["redColor"];

            if (status.Equals("A"))
            {
                AllColor = (Color)App.Current.Resources["darkRedColor"];
            }
            else if (status.Equals("C"))
            {
                PaidColor = (Color)App.Current.Resources["darkRedColor"];
            }
            else if (status.Equals("P"))
            {
                OweColor = (Color)App.Current.Resources["darkRedColor"];
            }
            else
            {
                AllColor = (Color)App.Current.Resources["redColor"];
                PaidColor = (Color)App.Current.Resources["redColor"];
                OweColor = (Color)App.Current.Resources["redColor"];
            }
        }


        /// <summary>
        /// Collapses every date to a white background, black text, not selected and an empty item
        /// list. SelectAccordion calls it before deciding which date to open.
        /// </summary>
        public void resetToggle()
        {
            AuctionHistoryList.All(c => { c.ActiveColor = (Color)App.Current.Resources["whiteColor"]; return true; });
            AuctionHistoryList.All(c => { c.TxtColor = (Color)App.Current.Resources["blackColor"]; return true; });
            AuctionHistoryList.All(c => { c.IsSelected = false; return true; });
            AuctionHistoryList.All(c => { c.ProductList = new ObservableCollection<ProductDTO>(); return true; });
        }
    }
}
