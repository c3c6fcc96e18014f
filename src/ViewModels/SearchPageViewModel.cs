/*
 * A cascading product search form: choosing a product category loads the CC and brand lists,
 * choosing a brand loads models, and choosing a model loads sub-models, while the category, gear
 * and year lists load once from the constructor. The category, brand and model setters store the
 * value, start a delayed background load for the next list, and clear the codes below them unless
 * IsFromBack is set. Picker lists get a placeholder entry with an empty value at index 0.
 * SearchProduct copies the selections into the shared criteria object, fetches results and
 * navigates to a result page; on Android it also records that page in App.PageStack.
 */
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using PELROBEX.Views;
using SS.Xamarin;
using SS.Xamarin.DTOs;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs;
using XLabs.Forms.Mvvm;
using SS.Xamarin.Helpers;
using System.Net.Http;
using Newtonsoft.Json;
using System;
using Acr.UserDialogs;

namespace PELROBEX.ViewModels
{
    public class SearchPageViewModel : ViewModelBase
    {
        #region private property
        #endregion

        #region public property

        /// <summary>
        /// While true, the category, brand and model setters ignore empty values and keep the codes
        /// below them, and the loaders keep current selections instead of clearing them; GetData
        /// sets it back to false only on iOS.
        /// </summary>
        public bool IsFromBack = false;

        public string valueProductCategory;

        public string valueBrandCode;

        /// <summary>
        /// Each of these holds the most recent load started by its setter, replacing any earlier
        /// one; GetData waits on the ones that exist, on iOS only.
        /// </summary>
        public Task ProductCatTask;

        public Task BrandTask;

        public Task ModelTask;

        public Task GetDataTask;

        /// <summary>
        /// Raises a change for the computed IsFillAllRequired so bindings read it again; the flag
        /// passed in has no effect on the result.
        /// </summary>
        private async void RequiredFieldsUnFocus(bool isFocus)
        {
            OnPropertyChanged("IsFillAllRequired");
        }
        public RelayCommand<bool> RequiredFieldsUnFocusCommand { get; private set; }

        /// <summary>
        /// True when a category and a brand are chosen and either a model is chosen or there is no
        /// model to choose. A model list holding only the placeholder has Count 1, so a brand with
        /// no models passes without a model.
        /// </summary>
        public bool IsFillAllRequired
        {
            get
            {
                if (!string.IsNullOrEmpty(ProductCategoryCode) && !string.IsNullOrEmpty(BrandCode))
                {
                    if (!string.IsNullOrEmpty(ModelCode) || ModelPicker == null || ModelPicker.Count <= 1)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private string productCategoryCode;
        public string ProductCategoryCode
        {
            get
            {
                return productCategoryCode;
            }
            set
            {
                // An equal value skips everything, so choosing the same category again does not
                // reload its lists.
                if (productCategoryCode != value)
                {
                    // While IsFromBack is set, an empty value is dropped and the stored code
                    // stays; otherwise any new value, including empty, is taken.
                    if (!string.IsNullOrEmpty(value) || !IsFromBack)
                    {
                        SetProperty(ref productCategoryCode, value);
                        OnPropertyChanged("ProductCategoryCode");

                        if (!string.IsNullOrEmpty(productCategoryCode))
                        {
                            // The CC list and then the brand list load on a thread-pool thread
                            // after a 300 ms pause. The code is passed as an argument so each
                            // loader can compare it with the property when its response arrives.
                            ProductCatTask = Task.Run(async () =>
                            {
                                await Task.Delay(300);
                                await GetCc(productCategoryCode).ConfigureAwait(false);
                                await GetBrand(productCategoryCode).ConfigureAwait(false);
                            });
                        }
                        else
                        {
                            // Going through the setters leaves each picker holding only its
                            // placeholder entry.
                            CcPicker = new List<ListItem>();
                            BrandPicker = new List<ListItem>();
                        }

                        // Clearing BrandCode ripples down when it held a value: its setter empties
                        // ModelPicker and clears ModelCode, and if a model was chosen that setter
                        // then empties SubModelPicker and clears SubModelCode.
                        if (!IsFromBack)
                        {
                            CcID = string.Empty;
                            BrandCode = string.Empty;
                        }

                    }
                }


            }
        }

        private string showRequiredModel;
        public string ShowRequiredModel
        {
            get { return showRequiredModel; }
            set { SetProperty(ref showRequiredModel, value); OnPropertyChanged("ShowRequiredModel"); }
        }

        private List<ListItem> productCategoryPicker;
        public List<ListItem> ProductCategoryPicker
        {
            // The picker getters create an empty list on first read, so these getters never return
            // null to bindings.
            get
            {
                if (productCategoryPicker == null)
                {
                    productCategoryPicker = new List<ListItem>();
                }
                return productCategoryPicker;
            }
            // No placeholder is added here; GetProductCategory inserts it before assigning. A null
            // assignment is replaced by an empty list on the next read.
            set { SetProperty(ref productCategoryPicker, value); OnPropertyChanged("ProductCategoryPicker"); }
        }

        private string brandCode;
        public string BrandCode
        {
            get
            {
                return brandCode;
            }
            set
            {
                if (brandCode != value)
                {
                    if (!string.IsNullOrEmpty(value) || !IsFromBack)
                    {
                        SetProperty(ref brandCode, value);
                        OnPropertyChanged("BrandCode");

                        if (!string.IsNullOrEmpty(brandCode))
                        {
                            // Models load for the chosen brand within the chosen category after
                            // 300 ms. BrandCode and the category field are read once the delay
                            // ends, so they reflect the values current at that point.
                            BrandTask = Task.Run(async () =>
                            {
                                await Task.Delay(300);
                                await GetModel(BrandCode, productCategoryCode).ConfigureAwait(false);
                            });
                        }
                        else
                        {
                            ModelPicker = new List<ListItem>();
                        }

                        // Clearing ModelCode in turn clears SubModelCode through the ModelCode
                        // setter when a model was set.
                        if (!IsFromBack)
                        {

                            ModelCode = string.Empty;
                        }
                    }
                }
            }
        }

        private List<ListItem> brandPicker;
        public List<ListItem> BrandPicker
        {
            get
            {
                if (brandPicker == null)
                {
                    brandPicker = new List<ListItem>();
                }
                return brandPicker;
            }
            set
            {
                if (value == null)
                {
                    value = new List<ListItem>();
                }
                // The placeholder is inserted into the list passed in, so the caller's list
                // changes too, and assigning the same list again adds a second placeholder.
                value.Insert(0, new ListItem() { Text = TranslateLabel.Get("LblSelectedBrand"), Value = string.Empty });
                SetProperty(ref brandPicker, value);
                OnPropertyChanged("BrandPicker");
            }
        }

        private string modelCode;
        public string ModelCode
        {
            get
            {
                return modelCode;
            }
            set
            {
                if (modelCode != value)
                {
                    if (!string.IsNullOrEmpty(value) || !IsFromBack)
                    {
                        SetProperty(ref modelCode, value);
                        OnPropertyChanged("ModelCode");

                        // Sub-models load only when both a model and a brand are set; after a 300
                        // ms pause GetSubModel is given the model code and the current BrandCode.
                        // IsFillAllRequired is raised right away because a chosen model can make
                        // it true.
                        if (!string.IsNullOrEmpty(modelCode) && !string.IsNullOrEmpty(brandCode))
                        {
                            ModelTask = Task.Run(async () =>
                            {
                                await Task.Delay(300);
                                await GetSubModel(modelCode, BrandCode);
                            });
                            RequiredFieldsUnFocus(false);
                        }
                        else
                        {
                            SubModelPicker = new List<ListItem>();
                        }

                        if (!IsFromBack)
                        {
                            SubModelCode = string.Empty;
                        }
                    }
                }
            }
        }

        private List<ListItem> modelPicker;
        public List<ListItem> ModelPicker
        {
            get
            {
                if (modelPicker == null)
                {
                    modelPicker = new List<ListItem>();
                }
                return modelPicker;
            }
            set
            {
                if (value == null)
                {
                    value = new List<ListItem>();
                }
                // The count is taken before the placeholder is added. With brand "B" chosen and an
                // empty list returned, Count is 0, so ShowRequiredModel becomes a single space and
                // the model is not marked required; any returned models, or no brand at all, show
                // the required label.
                if (string.IsNullOrEmpty(brandCode) || value.Count > 0)
                {
                    ShowRequiredModel = TranslateLabel.Get("Required");
                }
                else
                {
                    ShowRequiredModel = " ";
                }
                value.Insert(0, new ListItem() { Text = TranslateLabel.Get("LblSelectedModel"), Value = string.Empty });
                SetProperty(ref modelPicker, value);
                OnPropertyChanged("ModelPicker");
            }
        }

        private string subModelCode;
        public string SubModelCode
        {
            get
            {
                return subModelCode;
            }
            set
            {
                // Unlike the codes above it, setting a sub-model starts no load and clears
                // nothing.
                SetProperty(ref subModelCode, value);
                OnPropertyChanged("SubModelCode");
            }
        }

        private List<ListItem> subModelPicker;
        public List<ListItem> SubModelPicker
        {
            get
            {
                if (subModelPicker == null)
                {
                    subModelPicker = new List<ListItem>();
                }
                return subModelPicker;
            }
            set
            {
                if (value == null)
                {
                    value = new List<ListItem>();
                }
                value.Insert(0, new ListItem() { Text = $"{TranslateLabel.Get("LblSelectedSubModel")}", Value = string.Empty });
                SetProperty(ref subModelPicker, value);
                OnPropertyChanged("SubModelPicker");
            }
        }

        private string gearCode;
        public string GearCode
        {
            get
            {
                return gearCode;
            }
            set
            {
                SetProperty(ref gearCode, value);
                OnPropertyChanged("GearCode");
            }
        }

        private List<ListItem> gearPicker;
        public List<ListItem> GearPicker
        {
            get
            {
                if (gearPicker == null)
                {
                    gearPicker = new List<ListItem>();
                }
                return gearPicker;
            }
            // No placeholder is added here; GetGear inserts it before assigning. YearPicker works
            // the same way with GetManufacturerYear.
            set { SetProperty(ref gearPicker, value); OnPropertyChanged("GearPicker"); }
        }


        private string ccID;
        public string CcID
        {
            get { return ccID; }
            set { SetProperty(ref ccID, value); OnPropertyChanged("CcID"); }
        }

        private List<ListItem> ccPicker;
        public List<ListItem> CcPicker
        {
            get
            {
                if (ccPicker == null)
                {
                    ccPicker = new List<ListItem>();
                }
                return ccPicker;
            }
            set
            {
                if (value == null)
                {
                    value = new List<ListItem>();
                }
                value.Insert(0, new ListItem() { Text = $"{TranslateLabel.Get("LblSelectedCC")}", Value = string.Empty });
                SetProperty(ref ccPicker, value);
                OnPropertyChanged("CcPicker");
            }
        }


        private List<ListItem> yearPicker;
        public List<ListItem> YearPicker
        {
            get
            {
                if (yearPicker == null)
                {
                    yearPicker = new List<ListItem>();
                }
                return yearPicker;
            }
            set { SetProperty(ref yearPicker, value); OnPropertyChanged("YearPicker"); }
        }

        private string year;
        public string Year
        {
            get { return year; }
            set { SetProperty(ref year, value); OnPropertyChanged("Year"); }
        }

        #endregion

        #region command

        #endregion
        /// <summary>
        /// A single criteria object is reused by every search: SearchProduct overwrites its fields
        /// each time and passes this same instance to the result view model.
        /// </summary>
        public SearchCriteriaDTO criteria = new SearchCriteriaDTO();

        #region constructure
        public SearchPageViewModel()
        {
            RequiredFieldsUnFocusCommand = new RelayCommand<bool>(I => RequiredFieldsUnFocus(I));
            NavBarDetail.Title = TranslateLabel.Get("LblProductSearch");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowBurger = true;
            // The constructor does not await this load, so the category, gear and year pickers
            // fill in as their responses arrive; GetDataTask lets other code wait for it.
            GetDataTask = GetData();
        }
        #endregion

        #region private method

        #endregion

        #region public method
        public Command SearchProduct
        {
            get
            {
                // A new Command is built each time this property is read.
                return new Command(async () =>
                {
                    List<ProductDTO> products;
                    Page page = null;
                    var stkObject = new StackObjectDTO();
                    // On Android the top entry of App.PageStack is replaced with a record for the
                    // result page, holding the current navigation stack when it has more than one
                    // page; the result view model is stored in it later.
                    if (Device.OS == TargetPlatform.Android)
                    {
                        MainPage mainPage = Application.Current.MainPage as MainPage;
                        var rootPageName = mainPage.Detail.Navigation.NavigationStack[0].GetType().ToString();
                        // Keeps only the simple type name. For example,
                        // "PELROBEX.Views.SearchResultPage" becomes "SearchResultPage".
                        stkObject.PageName = typeof(SearchResultPage).ToString().Substring(typeof(SearchResultPage).ToString().LastIndexOf('.') + 1);
                        if (mainPage.Detail.Navigation.NavigationStack.Count > 1)
                        {
                            stkObject.PageStack = mainPage.Detail.Navigation.NavigationStack;
                        }
                        // App.PageStack must hold at least one entry here, or RemoveAt throws.
                        App.PageStack.RemoveAt(App.PageStack.Count - 1);
                        App.PageStack.Add(stkObject);

                    }
                    
                    // The loading dialog stays open while the criteria are filled and the results
                    // fetched, and is closed when this block ends, before navigation starts.
                    using (Dialogs.Loading())
                    {
                        await Task.Delay(300);
                        criteria.ProductCategoryCode = ProductCategoryCode;
                        criteria.BrandCode = BrandCode;
                        criteria.ModelCode = ModelCode;
                        criteria.SubModelCode = SubModelCode;
                        criteria.GearCode = GearCode;
                        criteria.CcID = CcID;
                        // An empty Year is sent as 0; any other value must parse as an integer or
                        // int.Parse throws. For example "2015" becomes 2015.
                        if (!string.IsNullOrEmpty(Year))
                        {
                            criteria.Year = int.Parse(Year);
                        }
                        else
                        {
                            criteria.Year = 0;
                        }
                        // These three values are fixed for every search made from this page.
                        criteria.CompanyCode = "001";
                        criteria.StatusGroupCode = "AU";
                        criteria.LangCode = "TH";
                        // The page below is created back on the UI thread. The results are null
                        // when the request fails.
                        products = await GetData(criteria).ConfigureAwait(true);
                        // The result page is wrapped in a NavigationPage. Its view model receives
                        // the products, which may be null, and the shared criteria, and is also
                        // stored on stkObject so the Android page-stack entry refers to it.
                        page = new NavigationPage((Page)ViewFactory.CreatePage<SearchResultPageViewModel, SearchResultPage>((viewModel, resultPage) =>
                        {
                            viewModel.InitData(products, criteria, "SearchPage");
                            stkObject.BindingContext = viewModel;
                        }));
                    }

                    await Navigate(page);
                });
            }
        }
        public async Task GetData()
        {
            // The three lists load one after another. GetProductCategory may set
            // ProductCategoryCode and so start ProductCatTask before the iOS wait below collects
            // the pending tasks.
            await GetProductCategory().ConfigureAwait(false);
            await GetGear().ConfigureAwait(false);
            await GetManufacturerYear().ConfigureAwait(false);
            // On iOS the method blocks until the category, brand and model loads started so far
            // have finished, then clears IsFromBack; on other platforms IsFromBack is left
            // unchanged here.
            if (Device.OS == TargetPlatform.iOS)
            {
                List<Task> task = new List<Task>();
                if (ProductCatTask != null)
                {
                    task.Add(ProductCatTask);
                }
                if (BrandTask != null)
                {
                    task.Add(BrandTask);
                }
                if (ModelTask != null)
                {
                    task.Add(ModelTask);
                }
                Task.WaitAll(task.ToArray());
                IsFromBack = false;
            }
        }
        /// <summary>
        /// Loads the category list and puts its placeholder first. Unless IsFromBack is set it then
        /// clears the category; on first load the field is null, so assigning an empty string
        /// counts as a change and resets the CC and brand pickers to placeholders and clears CcID
        /// and BrandCode.
        /// </summary>
        public async Task GetProductCategory()
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Search/" + "GetProductCategoryItemList/", HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(false);

            if (response != null && response.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseObject = JsonConvert.DeserializeObject<List<ListItem>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                if (responseObject != null)
                {
                    responseObject.Insert(0, new ListItem() { Text = TranslateLabel.Get("LblSelectedCategory"), Value = string.Empty });
                }
                ProductCategoryPicker = responseObject;
                if (!IsFromBack)
                {
                    ProductCategoryCode = string.Empty;
                }

            }
            else
            {
                // The message is started without being awaited, and the picker and codes stay as
                // they were.
                ShowMessage(ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        public async Task GetBrand(string productCategoryCode = "")
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Search/" + $"GetBrandItemList/?productCategoryCode={Uri.EscapeDataString(productCategoryCode ?? string.Empty)}", HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(false);
            // A later category change has started its own load, so this one's list is dropped.
            if (productCategoryCode != ProductCategoryCode) return;

            if (response != null && response.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseObject = JsonConvert.DeserializeObject<List<ListItem>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                // The setter turns a null result into an empty list and adds the placeholder, so
                // no null check is needed here. The brand is then cleared unless IsFromBack is
                // set, which also resets the model chain.
                BrandPicker = responseObject;
                if (!IsFromBack)
                {
                    BrandCode = string.Empty;
                }


            }
            else
            {
                ShowMessage(ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads the models for a brand and category, sending null codes as empty strings. A model
        /// chosen earlier is cleared unless IsFromBack is set.
        /// </summary>
        public async Task GetModel(string brandCode, string productCategoryCode = "")
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Search/" + $"GetModelItemList/?brandCode={Uri.EscapeDataString(brandCode ?? string.Empty)}&productCategoryCode={Uri.EscapeDataString(productCategoryCode ?? string.Empty)}", HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(false);

            if (response != null && response.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseObject = JsonConvert.DeserializeObject<List<ListItem>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
               
                // The setter also decides ShowRequiredModel from the size of the returned list,
                // before adding the placeholder.
                ModelPicker = responseObject;
                if (!IsFromBack)
                {
                    ModelCode = string.Empty;
                }

            }
            else
            {
                ShowMessage(ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads the sub-models for a model and brand; on success the picker is replaced and,
        /// unless IsFromBack is set, the chosen sub-model is cleared.
        /// </summary>
        public async Task GetSubModel(string modelCode, string brandCode)
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Search/" + $"GetSubModelItemList/?modelCode={Uri.EscapeDataString(modelCode ?? string.Empty)}&brandCode={Uri.EscapeDataString(brandCode ?? string.Empty)}", HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(false);

            if (response != null && response.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseObject = JsonConvert.DeserializeObject<List<ListItem>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                
                SubModelPicker = responseObject;
                if (!IsFromBack)
                {
                    SubModelCode = string.Empty;
                }

            }
            else
            {
                ShowMessage(ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads the gear list once, with its placeholder first, and clears GearCode unless
        /// IsFromBack is set.
        /// </summary>
        public async Task GetGear()
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Search/" + $"GetGearItemList/", HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(false);

            if (response != null && response.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseObject = JsonConvert.DeserializeObject<List<ListItem>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                if (responseObject != null)
                {
                    responseObject.Insert(0, new ListItem() { Text = $"{TranslateLabel.Get("LblSelectedGear")}", Value = string.Empty });
                }
                
                GearPicker = responseObject;
                if (!IsFromBack)
                {
                    GearCode = string.Empty;
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads the CC list for a category; on success CcID is cleared unless IsFromBack is set.
        /// </summary>
        public async Task GetCc(string productCategoryCode)
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Search/" + $"GetCcItemList/?productCategoryCode={Uri.EscapeDataString(productCategoryCode ?? string.Empty)}", HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(false);
            // A later category change has started its own load, so this one's list is dropped.
            if (productCategoryCode != ProductCategoryCode) return;

            if (response != null && response.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseObject = JsonConvert.DeserializeObject<List<ListItem>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                CcPicker = responseObject;
                if (!IsFromBack)
                {
                    CcID = string.Empty;
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        public async Task GetManufacturerYear()
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Search/" + $"GetManufacturerYears/", HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(false);

            if (response != null && response.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseObject = JsonConvert.DeserializeObject<List<ListItem>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                if(responseObject != null)
                {
                    responseObject.Insert(0, new ListItem() { Text = $"{TranslateLabel.Get("LblSelectedYear")}", Value = string.Empty });
                }
                YearPicker = responseObject;
                // A Year of "0" is cleared even when IsFromBack is set; SearchProduct would send
                // it as year 0, the same as an empty one.
                if (!IsFromBack || Year == "0")
                {
                    Year = string.Empty;
                }

            }
            else
            {
                ShowMessage(ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Builds the search query from the criteria: each text field is URI-escaped with null sent
        /// as empty, Year is sent as its integer (0 when none was chosen), and PageSize 0 and
        /// PageNum 1 are fixed. Returns the deserialized product list, or null after a message when
        /// the request fails.
        /// </summary>
        public async Task<List<ProductDTO>> GetData(SearchCriteriaDTO criteria)
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Search/" + $"GetSearchResultList/?" +
                $"CompanyCode={Uri.EscapeDataString(criteria.CompanyCode ?? string.Empty)}&" +
                $"ProductCategoryCode={Uri.EscapeDataString(criteria.ProductCategoryCode ?? string.Empty)}&" +
                $"BrandCode={Uri.EscapeDataString(criteria.BrandCode ?? string.Empty)}&" +
                $"ModelCode={Uri.EscapeDataString(criteria.ModelCode ?? string.Empty)}&" +
                $"SubModelCode={Uri.EscapeDataString(criteria.SubModelCode ?? string.Empty)}&" +
                $"GearCode={Uri.EscapeDataString(criteria.GearCode ?? string.Empty)}&" +
                $"CcID={Uri.EscapeDataString(criteria.CcID ?? string.Empty)}&" +
                $"Year={(criteria.Year.ToString())}&" +
                $"StatusGroupCode={Uri.EscapeDataString(criteria.StatusGroupCode ?? string.Empty)}&" +
                $"LangCode={Uri.EscapeDataString(criteria.LangCode ?? string.Empty)}&" +
                $"UserCode={Uri.EscapeDataString(criteria.UserCode ?? string.Empty)}&" +
                $"PageSize={(0.ToString())}&" +
                $"PageNum={(1.ToString())}"
                , HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(false);

            if (response != null && response.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<ProductDTO>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));

            }
            else
            {
                ShowMessage(ToastNotificationType.Info, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                return null;
            }

        }
        #endregion



    }
}
