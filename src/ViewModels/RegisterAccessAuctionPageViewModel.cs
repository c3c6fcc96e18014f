/*
 * Drives the screen where a user picks product categories for auction access, either during
 * sign-up or when editing an existing buyer's selection. Initial sets the mode and blocks until
 * GetData has fetched the categories (and, in edit mode, the buyer's paid amount) and built the
 * display list ProductType. Two lists stay in step: ProductType is what the page shows, and
 * RegistrationData.ProductTypeList holds copies of the chosen entries that are later sent or
 * passed on. CheckType changes both lists when a category is tapped, then CalPrice and IsChange
 * are recomputed. NextPage either hands RegistrationData to the confirmation page or posts it to
 * the server.
 */
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using PELROBEX.DTO.Entities.IN;
using PELROBEX.DTOs;
using PELROBEX.Views;
using SS.Xamarin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace PELROBEX.ViewModels
{
    public class RegisterAccessAuctionPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Default caption for the confirm button; Initial replaces it, and clears the arrow image,
        /// when editing.
        /// </summary>
        private string btnConfirmText = TranslateLabel.Get("Next");

        private RegisterDTO registrationData;
        public RegisterDTO RegistrationData
        {
            get => registrationData;
            set
            {
                SetProperty(ref registrationData, value);
                OnPropertyChanged(nameof(RegistrationData));
            }
        }

        private ByBuyerDTO buyer;
        public ByBuyerDTO Buyer
        {
            get => buyer;
            set
            {
                SetProperty(ref buyer, value);
                OnPropertyChanged(nameof(Buyer));
            }
        }

        private int heightProductTypeList;
        public int HeightProductTypeList
        {
            get { return heightProductTypeList; }

            set {
                SetProperty(ref heightProductTypeList, value);
                OnPropertyChanged("HeightProductTypeList");
            }
        }

        private bool infoEdit;
        /// <summary>
        /// InfoEdit must be set before GetData runs, because GetData picks its endpoints and its
        /// edit-only copying from that flag.
        /// </summary>
        public void Initial(RegisterDTO registerdto = null, bool infoEdit = false)
        {
            InfoEdit = infoEdit;

            NavBarDetail.Title = TranslateLabel.Get("RightToAuction");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowBack = true;
            if (registerdto == null)
            {
                RegistrationData = new RegisterDTO();
                InfoEdit = infoEdit;
            }
            else
            {
                RegistrationData = registerdto;
            }

            // Guarantees a non-null selection list, so the Add calls in GetData and CheckType
            // never run on null.
            if (RegistrationData.ProductTypeList == null)
            {
                RegistrationData.ProductTypeList = new List<ProductType>();
            }

            if (InfoEdit)
            {
                BtnConfirmText = TranslateLabel.Get("SendDataToApple");
                BtnConfirmImage = string.Empty;
            }

            // Blocks the caller until the fetches and list building finish, so ProductType, prices
            // and IsChange are filled when Initial returns.
            Task.WaitAll(GetData());
        }

        /// <summary>
        /// Default arrow icon for the confirm button; edit mode clears it to an empty image.
        /// </summary>
        private ImageSource btnConfirmImage = ImageSource.FromResource("PELROBEX.Images.arrow_right.png");
        public string BtnConfirmText
        {
            get { return btnConfirmText; }

            set
            {
                SetProperty(ref btnConfirmText, value);
                OnPropertyChanged("BtnConfirmText");
            }
        }

        public ImageSource BtnConfirmImage
        {
            get { return btnConfirmImage; }

            set
            {
                SetProperty(ref btnConfirmImage, value);
                OnPropertyChanged("BtnConfirmImage");
            }
        }

        public bool InfoEdit
        {
            get { return infoEdit; }

            set
            {
                SetProperty(ref infoEdit, value);
                OnPropertyChanged("InfoEdit");
            }
        }

        public RegisterAccessAuctionPageViewModel()
        {
        }

        /// <summary>
        /// Holds the last category list fetched by GetProductCategory or GetProductCategoryBuyer. A
        /// failed fetch leaves the previous value in place, which may be null, and GetData handles
        /// that.
        /// </summary>
        List<InProductCategory> ProductCategory { get; set; }

        private List<ProductType> productType;
        /// <summary>
        /// The getter creates an empty list on first read, so callers such as Clear, Max and
        /// IndexOf never receive null.
        /// </summary>
        public List<ProductType> ProductType
        {
            get
            {
                if (productType == null)
                {
                    productType = new List<ProductType>();
                }

                return productType;
            }

            set
            {
                SetProperty(ref productType, value);
                OnPropertyChanged(nameof(ProductType));
            }
        }

        public async Task GetProductCategory(string companyCode = "", string userCode = "")
        {
            // Both query values are escaped, and a null value becomes an empty parameter. Only a
            // response with status OK and content is deserialized; anything else shows a generic
            // error toast. That toast is started but not awaited.
            var httpRequest = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance, $"{API.BaseUrl}Register/GetProductCategory/?" + "companyCode=" + Uri.EscapeDataString(companyCode ?? "") + "&registerUserCode=" + Uri.EscapeDataString(userCode ?? ""), HttpMethod.Get, null).ConfigureAwait(false);
            var result = string.Empty;

            if (httpRequest != null && httpRequest.Content != null && httpRequest.StatusCode == HttpStatusCode.OK)
            {
                result = await httpRequest.Content.ReadAsStringAsync().ConfigureAwait(false);
                ProductCategory = Newtonsoft.Json.JsonConvert.DeserializeObject<List<InProductCategory>>(result);
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error")).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads categories with the buyer's current selection. As in GetProductCategory, only an OK
        /// response is handed to the deserializer.
        /// </summary>
        public async Task GetProductCategoryBuyer(string companyCode = "", string userCode = "")
        {
            // Same request and handling as GetProductCategory, but against the buyer endpoint with
            // the user's code. The categories it returns carry the buyer's existing Checks.
            var httpRequest = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance, $"{API.BaseUrl}MyInformation/GetProductCategoryBuyer/?" + "companyCode=" + Uri.EscapeDataString(companyCode ?? "") + "&registerUserCode=" + Uri.EscapeDataString(userCode ?? ""), HttpMethod.Get, null).ConfigureAwait(false);
            var result = string.Empty;

            if (httpRequest != null && httpRequest.Content != null && httpRequest.StatusCode == HttpStatusCode.OK)
            {
                result = await httpRequest.Content.ReadAsStringAsync().ConfigureAwait(false);
                ProductCategory = Newtonsoft.Json.JsonConvert.DeserializeObject<List<InProductCategory>>(result);
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error")).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads the buyer record. Its TotalNetAmount becomes PricePayment, which CalPrice
        /// subtracts from the register price.
        /// </summary>
        public async Task GetBuyer()
        {
            var httpRequest = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance, API.BaseUrl + "MyInformation/GetBuyer/", HttpMethod.Get, null).ConfigureAwait(false);

            string result = string.Empty;

            if (httpRequest != null && httpRequest.Content != null && httpRequest.StatusCode == HttpStatusCode.OK)
            {
                result = await httpRequest.Content.ReadAsStringAsync().ConfigureAwait(false);
                Buyer = Newtonsoft.Json.JsonConvert.DeserializeObject<ByBuyerDTO>(result);
                if (Buyer != null)
                {
                    // The "#,0" format rounds to a whole number and adds group separators, so
                    // 12500.4 shows as "12,500" in a culture that uses commas.
                    PricePayment = Buyer.TotalNetAmount.ToString("#,0");
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error")).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// In sign-up mode only the public category list is fetched. In edit mode the buyer's
        /// categories come first, then GetBuyer, so PricePayment is set before the loop calls
        /// CalPrice.
        /// </summary>
        public async Task GetData()
        {
            if (InfoEdit == false)
            {
                await GetProductCategory("001", "").ConfigureAwait(false);
            }
            else
            {
                await GetProductCategoryBuyer("001", App.UserAccount.UserCode).ConfigureAwait(false);
                await GetBuyer().ConfigureAwait(false);
            }

            // Emptied first so that a repeated GetData rebuilds the display list instead of
            // appending to it.
            ProductType.Clear();
            foreach (var item in ProductCategory ?? new List<InProductCategory>())
            {
                // Keeps the server's selection state as ChecksTemp. CheckSelectProductCategory
                // compares against it to tell whether the user changed anything.
                bool tempcheck = item.Checks;
                // An entry already in RegistrationData with the same company and category code
                // overrides the server's state. This keeps choices made earlier in the flow when
                // the page is reopened with existing data.
                if (RegistrationData.ProductTypeList != null && RegistrationData.ProductTypeList.Count > 0)
                {
                    var checkList = RegistrationData.ProductTypeList.Where(x => x.CompanyCode == item.CompanyCode && x.ProductCategoryCode == item.ProductCategoryCode).FirstOrDefault();
                    if (checkList != null)
                    {
                        item.Checks = checkList.Checks;
                    }
                }

                // ImageIcon must be an absolute URI string, or the Uri constructor throws and the
                // rest of the loop does not run.
                ProductType.Add(new ProductType
                {
                    ProductCategoryName = item.ProductCategoryName
                    ,
                    MemberFee = item.MemberFee.ToString("#,0")
                    ,
                    Currency = TranslateLabel.Get("THB")
                    ,
                    Checks = item.Checks
                    ,
                    ChecksTemp = tempcheck
                    ,
                    BuyerFee = item.BuyerFee
                    ,
                    CompanyCode = item.CompanyCode
                    ,
                    ImageIcon = ImageSource.FromUri(new Uri(item.ImageIcon))
                    ,
                    MembershipFeeID = item.MembershipFeeID
                    ,
                    ProductCategoryCode = item.ProductCategoryCode
                });
                // In edit mode each category the server marks as chosen is also copied into the
                // selection list, so the prices and the later post start from the buyer's current
                // choice.
                if (InfoEdit && item.Checks)
                {
                    this.RegistrationData.ProductTypeList.Add(new ProductType
                    {
                        ProductCategoryName = item.ProductCategoryName,
                        MemberFee = item.MemberFee.ToString("#,0"),
                        Currency = TranslateLabel.Get("THB"),
                        Checks = item.Checks,
                        BuyerFee = item.BuyerFee,
                        CompanyCode = item.CompanyCode,
                        ImageIcon = item.ImageIcon,
                        MembershipFeeID = item.MembershipFeeID,
                        ProductCategoryCode = item.ProductCategoryCode
                    });
                }

                CalPrice();
            }

            // Right after loading, this is true only if a matching RegistrationData entry overrode
            // a server Checks value.
            IsChange = CheckSelectProductCategory();

            // Fifty units per category, so four categories give 200.
            HeightProductTypeList = 50 * ProductType.Count;
        }

        /// <summary>
        /// Register price minus amount already paid, formatted by CalPrice. It stays "0" when
        /// nothing is selected.
        /// </summary>
        private string totalPrice = "0";
        public string TotalPrice
        {
            get { return totalPrice; }

            set
            {
                SetProperty(ref totalPrice, value);
                OnPropertyChanged("TotalPrice");
            }
        }

        /// <summary>
        /// Highest member fee among the selected entries, formatted by CalPrice.
        /// </summary>
        private string priceRegister = "0";
        public string PriceRegister
        {
            get { return priceRegister; }

            set
            {
                SetProperty(ref priceRegister, value);
                OnPropertyChanged("PriceRegister");
            }
        }

        /// <summary>
        /// Amount from the buyer record, set by GetBuyer. It stays "0" in sign-up mode.
        /// </summary>
        private string pricePayment = "0";
        public string PricePayment
        {
            get { return pricePayment; }

            set
            {
                SetProperty(ref pricePayment, value);
                OnPropertyChanged(nameof(PricePayment));
            }
        }

        public Command ChooseTypeList
        {
            get
            {
                // Each read of this property builds a new command. A tap runs CheckType in sign-up
                // mode. In edit mode it runs only when an account exists and is either the main
                // account or has no BuyerCode; otherwise the tap does nothing.
                return new Command<ProductType>(async (ProductType type) =>
                {
                    if ((App.UserAccount != null && (App.UserAccount.IsMainAccount || string.IsNullOrEmpty(App.UserAccount.BuyerCode)))
                    || !InfoEdit)
                    {
                        await CheckType(type);
                    }
                });
            }
        }

        private bool isChange;
        public bool IsChange
        {
            get => isChange;
            set
            {
                isChange = value;
                OnPropertyChanged(nameof(IsChange));
            }
        }

        /// <summary>
        /// Toggles a category with a price-based rule, then updates IsChange and prices.
        /// </summary>
        public async Task CheckType(ProductType type)
        {
            List<ProductType> addProdTypeChange = new List<ProductType>();

            var index = ProductType.IndexOf(type);
            ProductType check1 = null;
            if (RegistrationData.ProductTypeList != null && RegistrationData.ProductTypeList.Count > 0)
            {
                // A tapped entry counts as selected only if the selection list has a checked copy
                // matching all four keys, MemberFee string included. Deselecting removes only that
                // one entry; cheaper entries stay selected.
                check1 = RegistrationData.ProductTypeList.Where(x => x.MembershipFeeID == type.MembershipFeeID
                                                                     && x.ProductCategoryCode == type.ProductCategoryCode
                                                                     && x.CompanyCode == type.CompanyCode && x.Checks == true
                                                                     && x.MemberFee == type.MemberFee).FirstOrDefault();
                if (check1 != null)
                {
                    this.ProductType[index].Checks = false;
                    RegistrationData.ProductTypeList.Remove(check1);
                }
            }

            if (check1 == null)
            {
                // Fees that ToDecimal turns into null count as 0. Example with fees 1,000, 3,000
                // and 5,000 and nothing selected: tapping 3,000 selects 1,000 and 3,000, while
                // tapping 5,000 selects all three.
                var maxPrice = ProductType.Max(x => x.MemberFee.ToDecimal() ?? 0);
                if (index > -1)
                {
                    var productTypePrice = this.ProductType[index].MemberFee.ToDecimal() ?? 0;
                    // Tapping the most expensive category (ties included) selects every category
                    // and replaces the selection list with fresh copies. Any earlier entries are
                    // dropped, so each category appears once.
                    if (productTypePrice >= maxPrice)
                    {
                        foreach (var itemMax in ProductType)
                        {
                            itemMax.Checks = true;
                            addProdTypeChange.Add(new ProductType
                            {
                                ProductCategoryName = itemMax.ProductCategoryName,
                                MemberFee = itemMax.MemberFee,
                                Currency = itemMax.Currency,
                                Checks = itemMax.Checks,
                                BuyerFee = itemMax.BuyerFee,
                                CompanyCode = itemMax.CompanyCode,
                                ImageIcon = itemMax.ImageIcon,
                                MembershipFeeID = itemMax.MembershipFeeID,
                                ProductCategoryCode = itemMax.ProductCategoryCode
                            });
                        }

                        RegistrationData.ProductTypeList = addProdTypeChange;
                    }
                    else
                    {
                        // Entries that are already selected stay as they are, so this list holds each
                        // category once.
                        foreach (var prodType in ProductType.Where(x => (x.MemberFee.ToDecimal() ?? 0) <= productTypePrice && !x.Checks).ToList())
                        {
                            prodType.Checks = true;
                            RegistrationData.ProductTypeList.Add(new ProductType
                            {
                                ProductCategoryName = prodType.ProductCategoryName,
                                MemberFee = prodType.MemberFee,
                                Currency = prodType.Currency,
                                Checks = prodType.Checks,
                                BuyerFee = prodType.BuyerFee,
                                CompanyCode = prodType.CompanyCode,
                                ImageIcon = prodType.ImageIcon,
                                MembershipFeeID = prodType.MembershipFeeID,
                                ProductCategoryCode = prodType.ProductCategoryCode
                            });
                        }
                    }
                }
            }

            // Tracks whether anything remains selected, because clearing every selection must
            // report no change to submit.
            var isCheck = ProductType.Count(x => x.Checks) > 0;

            // An edit-mode account that has a BuyerCode and is not the main account can never
            // report a change, matching the guard in ChooseTypeList.
            if (InfoEdit && App.UserAccount != null && !App.UserAccount.IsMainAccount && !string.IsNullOrEmpty(App.UserAccount.BuyerCode))
            {
                IsChange = false;
            }
            else
            {
                if (isCheck)
                {
                    IsChange = CheckSelectProductCategory();
                }
                else
                {
                    IsChange = false;
                }
            }

            CalPrice();
        }

        /// <summary>
        /// Returns true as soon as one displayed category's Checks differs from the state loaded
        /// from the server, and false for an empty list.
        /// </summary>
        public bool CheckSelectProductCategory()
        {
            foreach (var item in ProductType)
            {
                if (item.Checks != item.ChecksTemp)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Register price is the highest selected fee, not the sum. Example: selections of 1,000
        /// and 5,000 with 3,000 already paid give PriceRegister "5,000" and TotalPrice "2,000".
        /// TotalPrice is computed by passing the formatted strings back through ToDecimal, with
        /// null counted as 0.
        /// </summary>
        public void CalPrice()
        {
            if (RegistrationData.ProductTypeList != null && RegistrationData.ProductTypeList.Count > 0)
            {
                PriceRegister = RegistrationData.ProductTypeList.Max(x => x.MemberFee.ToDecimal() ?? 0).ToString("#,0");

                TotalPrice = ((PriceRegister.ToDecimal() ?? 0) - (PricePayment.ToDecimal() ?? 0)).ToString("#,0");
            }
            else
            {
                PriceRegister = "0";
                TotalPrice = "0";
            }
        }

        public Command NextPage
        {
            get
            {
                // Each read builds a new command. Nothing happens unless CheckValid passes.
                return new Command(async () =>
                {
                    if (await CheckValid().ConfigureAwait(false))
                    {
                        if (!InfoEdit)
                        {
                            // In sign-up mode the selection moves on to the account confirmation
                            // page, which is initialised with RegistrationData and a false flag.
                            Navigate(new NavigationPage((Page)ViewFactory.CreatePage<ConfirmAccountPageViewModel, ConfirmAccountPage>((viewModel, page) =>
                             {
                                 viewModel.Initial(RegistrationData, false);
                             })), false, 0, "");
                        }
                        else
                        {
                            // In edit mode the update is posted only for an account with no
                            // BuyerCode or a main account, the same accounts allowed to tap
                            // categories.
                            if (string.IsNullOrEmpty(App.UserAccount.BuyerCode) || (App.UserAccount != null && App.UserAccount.IsMainAccount))
                            {
                                await UpdateUserProductCategory();

                                // IsConfirm is set by UpdateUserProductCategory, which has
                                // completed by this point. On success the main page is rebuilt and
                                // this page is popped.
                                if (IsConfirm)
                                {
                                    ShowMessage(ToastNotificationType.Info, TranslateLabel.Get("PleaseAttachPayment")).ConfigureAwait(false);

                                    Application.Current.MainPage = new MainPage(true);
                                    Navigation.PopAsync(true);
                                }
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Blocks only when the selection list exists and is empty; a null list passes. Initial
        /// ensures the list is never null.
        /// </summary>
        public async Task<bool> CheckValid()
        {
            if (RegistrationData.ProductTypeList != null && RegistrationData.ProductTypeList.Count == 0)
            {
                await ShowMessage(ToastNotificationType.Warning, TranslateLabel.Get("PleaseSelect")).ConfigureAwait(false);
                return false;
            }

            return true;
        }

        private bool isConfirm;
        public bool IsConfirm
        {
            get => isConfirm;
            set
            {
                isConfirm = value;
                OnPropertyChanged(nameof(IsConfirm));
            }
        }

        public async Task UpdateUserProductCategory()
        {
            // Posts the whole RegistrationData with the current user language. A BadRequest body
            // is shown as the error text and clears IsConfirm, OK sets IsConfirm, and any other
            // status leaves IsConfirm unchanged. A missing response or missing content shows a
            // generic error instead.
            var httpRequest = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance, $"{API.BaseUrl}MyInformation/PostUpdateUserProductCategory/", HttpMethod.Post, RegistrationData, SS.Xamarin.Helpers.Settings.CurrentUserLanguage).ConfigureAwait(false);
            if (httpRequest != null && httpRequest.Content != null)
            {
                if (httpRequest.StatusCode == HttpStatusCode.BadRequest)
                {
                    var jsonContent = await httpRequest.Content.ReadAsStringAsync();
                    ShowMessage(ToastNotificationType.Error, jsonContent).ConfigureAwait(false);

                    IsConfirm = false;
                }
                else if (httpRequest.StatusCode == HttpStatusCode.OK)
                {
                    IsConfirm = true;
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error")).ConfigureAwait(false);
            }
        }

        public Command OpenUrlBillPaymentCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The link is opened on the main thread with Device.BeginInvokeOnMainThread,
                    // and it is built from API.Url rather than API.BaseUrl.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Device.OpenUri(new Uri(API.Url + "Web/GetPayInSlipFormUrl"));
                    });
                });
            }
        }
    }
}
