/*
 * Drives the profile step of both new registration and profile editing. It loads the name-prefix,
 * country, province and district picker lists from the web API, keeps the codes selected in
 * RegistrationData consistent with those lists, and checks the form before moving to the next
 * page. Initial must be called first: it chooses the mode and then calls GetData, which blocks
 * until the loads that mode needs have finished. In edit mode the saved profile is fetched into
 * RegisterUserDTO by GetInfo and copied into RegistrationData by BindData. OnViewAppearing
 * attaches CascadeData, which takes a changed property's name and then reloads or clears the
 * dependent selections.
 */
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using PELROBEX.Views;
using Newtonsoft.Json;
using SS.Xamarin;
using SS.Xamarin.DTOs;
using SS.Xamarin.Helpers;
using SS.Xamarin.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs;
using XLabs.Forms.Mvvm;
using XLabs.Ioc;

namespace PELROBEX.ViewModels
{
    public class RegisterProfilePageViewModel : ViewModelBase
    {
        #region Attribute

        /// <summary>
        /// Form state edited on this page; NextPage hands this same instance to the next page's
        /// Initial.
        /// </summary>
        PELROBEX.DTOs.RegisterDTO registrationData;
        /// <summary>
        /// Saved profile in edit mode. IsEnabledDistrict, IsEnabledProvince and IsRequiredFields
        /// all return false while it is non-null and its CanEdit is false.
        /// </summary>
        ByRegisterUserDTO registerUserDTO;

        bool infoEdit;
        /// <summary>
        /// The personal side starts with the Line image; the corporate image stays null until
        /// CheckBtnPrefixType or BindData sets it.
        /// </summary>
        Xamarin.Forms.ImageSource personalImage = ImageSource.FromResource("PELROBEX.Images.Line.png");

        ImageSource corporateImage;

        /// <summary>
        /// Both colors start as redColor, and the resource must exist when the view model is
        /// constructed because the indexer is read in these initializers. Initial then gives
        /// PersonalColor darkRedColor, and CheckBtnPrefixType and BindData give darkRedColor to
        /// whichever side is selected.
        /// </summary>
        Xamarin.Forms.Color corporateColor = (Xamarin.Forms.Color)(Xamarin.Forms.Application.Current.Resources["redColor"]);
        Xamarin.Forms.Color personalColor = (Xamarin.Forms.Color)(Xamarin.Forms.Application.Current.Resources["redColor"]);

        /// <summary>
        /// Stored flags behind IsEnabledDistrict and IsEnabledProvince; the public getters can
        /// override them to false.
        /// </summary>
        bool isEnabledDistrict = false;
        bool isEnabledProvince = false;

        /// <summary>
        /// Each getter replaces a null backing list with an empty one, so the pickers never receive
        /// null.
        /// </summary>
        List<ListItem> prefixPersonalDataPicker;
        List<ListItem> prefixCorporationDataPicker;
        List<ListItem> countryDataPicker;
        List<ListItem> provinceDataPicker;
        List<ListItem> districtDataPicker;

        #endregion
        public RelayCommand<bool> RequiredFieldsUnFocusCommand { get; private set; }

        #region Override Method && Constructor
        /// <summary>
        /// Copies the two type flags into their visibility flags and attaches CascadeData to the
        /// RegistrationData instance that is current now. A RegistrationData assigned later has no
        /// handler until the view appears again.
        /// </summary>
        public override void OnViewAppearing()
        {
            RegistrationData.IsPersonalVisible = RegistrationData.IsPersonal;
            RegistrationData.IsCorporationVisible = RegistrationData.IsCorporation;
            RegistrationData.OnCascade = new NotifyCascadeChange(CascadeData);
        }

        #endregion

        #region Method&&Command
        public PELROBEX.DTOs.RegisterDTO RegistrationData
        {
            get
            {
                return registrationData;
            }
            set
            {
                SetProperty(ref registrationData, value);
                OnPropertyChanged("RegistrationData");
            }
        }

        public ByRegisterUserDTO RegisterUserDTO
        {
            get
            {
                return registerUserDTO;
            }
            set
            {
                SetProperty(ref registerUserDTO, value);
                OnPropertyChanged("RegisterUserDTO");
            }
        }

        /// <summary>
        /// Resets RegisterUserDTO to a blank instance, then adopts the passed RegisterDTO or
        /// creates a new one. It then sets the tab highlight and loads the lists synchronously
        /// through GetData. InfoEdit is assigned only when registerdto is null, so passing an
        /// existing DTO keeps the current InfoEdit value.
        /// </summary>
        public void Initial(DTOs.RegisterDTO registerdto = null, bool infoEdit = false)
        {
            NavBarDetail.Title = TranslateLabel.Get("Profile");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            // Highlights the personal side by default; CheckBtnPrefixType below overrides this
            // when the data says corporate.
            PersonalColor = (Xamarin.Forms.Color)(Xamarin.Forms.Application.Current.Resources["darkRedColor"]);
            // Until GetInfo replaces it, the CanEdit checks in the enabled and required-field
            // getters read this blank object.
            RegisterUserDTO = new ByRegisterUserDTO();
            if (registerdto == null)
            {
                RegistrationData = new PELROBEX.DTOs.RegisterDTO();
                InfoEdit = infoEdit;
            }
            else
            {
                RegistrationData = registerdto;
            }
            CheckBtnPrefixType();
            // Does not return until the loads needed for the current mode have completed.
            GetData();
        }
        /// <summary>
        /// Edit mode makes the ShowAs commands do nothing and changes the paths taken by GetData
        /// and NextPage.
        /// </summary>
        public bool InfoEdit
        {
            get
            {
                return infoEdit;
            }
            set
            {
                SetProperty(ref infoEdit, value);
                OnPropertyChanged("InfoEdit");
            }
        }

        /// <summary>
        /// The numeric keyboard is used only for country code "001", which is also GetCountry's
        /// fallback. The view is told to re-read this after GetCountry and after each country
        /// change in CascadeData.
        /// </summary>
        public Xamarin.Forms.Keyboard PostCodeKeyboard
        {
            get
            {
                if (RegistrationData.CountryCode == "001")
                {
                    return Xamarin.Forms.Keyboard.Numeric;
                }
                else
                {
                    return Xamarin.Forms.Keyboard.Default;
                }
            }
        }
        #region GetData

        /// <summary>
        /// The command forwards to RequiredFieldsUnFocus, and the back button is shown for every
        /// instance.
        /// </summary>
        public RegisterProfilePageViewModel()
        {
            RequiredFieldsUnFocusCommand = new RelayCommand<bool>(I => RequiredFieldsUnFocus(I));
            NavBarDetail.IsShowBack = true;
        }
        /// <summary>
        /// Ignores isFocus and only re-raises IsRequiredFields, so the view re-reads the computed
        /// value each time the command runs.
        /// </summary>
        private async void RequiredFieldsUnFocus(bool isFocus)
        {
            OnPropertyChanged("IsRequiredFields");
        }
        /// <summary>
        /// Returns false whenever RegisterUserDTO exists and its CanEdit is false, whatever the
        /// stored flag holds. The flag is set true by GetData in edit mode, by GetProvince when it
        /// keeps a province and by CascadeData when a province is chosen. It is set false only when
        /// CascadeData sees the province cleared.
        /// </summary>
        public bool IsEnabledDistrict
        {
            get
            {
                if (RegisterUserDTO != null && !RegisterUserDTO.CanEdit)
                {
                    return false;
                }
                return isEnabledDistrict;
            }
            set
            {
                SetProperty(ref isEnabledDistrict, value);
                OnPropertyChanged("IsEnabledDistrict");
            }
        }

        /// <summary>
        /// Uses the same CanEdit override as IsEnabledDistrict. The stored flag is set true by
        /// GetData in both modes and by CascadeData when a country is chosen, and false only when
        /// the country is cleared.
        /// </summary>
        public bool IsEnabledProvince
        {
            get
            {
                if (RegisterUserDTO != null && !RegisterUserDTO.CanEdit)
                {
                    return false;
                }
                return isEnabledProvince;
            }
            set
            {
                SetProperty(ref isEnabledProvince, value);
                OnPropertyChanged("IsEnabledProvince");
            }
        }

        public ImageSource CorporateImage
        {
            get
            {
                return corporateImage;
            }
            set
            {
                SetProperty(ref corporateImage, value);
                OnPropertyChanged("CorporateImage");
            }
        }

        public ImageSource PersonalImage
        {
            get
            {
                return personalImage;
            }
            set
            {
                SetProperty(ref personalImage, value);
                OnPropertyChanged("PersonalImage");
            }
        }

        public Xamarin.Forms.Color CorporateColor
        {
            get
            {
                return corporateColor;
            }
            set
            {
                SetProperty(ref corporateColor, value);
                OnPropertyChanged("CorporateColor");
            }
        }

        public Xamarin.Forms.Color PersonalColor
        {
            get
            {
                return personalColor;
            }
            set
            {
                SetProperty(ref personalColor, value);
                OnPropertyChanged("PersonalColor");
            }
        }

        /// <summary>
        /// A new Command is built on every read. In edit mode it does nothing. Otherwise it
        /// switches the form to personal, refreshes the highlight and re-raises IsRequiredFields,
        /// because the required fields differ between the two types.
        /// </summary>
        public Xamarin.Forms.Command ShowAsPersonal
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    if (!InfoEdit)
                    {
                        // The prefix ID is written back unchanged, so whatever the RegisterDTO
                        // setter does on assignment runs again with the same value.
                        string prefixTemp = RegistrationData.PersonalPrefixID;
                        RegistrationData.PersonalPrefixID = prefixTemp;
                        RegistrationData.IsPersonal = true;
                        RegistrationData.IsPersonalVisible = true;
                        RegistrationData.IsCorporation = false;
                        RegistrationData.IsCorporationVisible = false;
                        CheckBtnPrefixType();
                        OnPropertyChanged("IsRequiredFields");
                    }
                });
            }
        }

        /// <summary>
        /// Mirror of ShowAsPersonal for the corporate side; it also does nothing in edit mode.
        /// </summary>
        public Xamarin.Forms.Command ShowAsCorporation
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    if (!InfoEdit)
                    {
                        string prefixTemp = RegistrationData.CorporationPrefixID;
                        RegistrationData.CorporationPrefixID = prefixTemp;
                        RegistrationData.IsPersonal = false;
                        RegistrationData.IsPersonalVisible = false;
                        RegistrationData.IsCorporation = true;
                        RegistrationData.IsCorporationVisible = true;
                        CheckBtnPrefixType();
                        OnPropertyChanged("IsRequiredFields");
                    }
                });
            }
        }

        /// <summary>
        /// Sets the colors and images from the two type flags. The personal check runs second, so
        /// if both flags are true the personal side wins. If neither is true, nothing changes and
        /// the previous highlight stays.
        /// </summary>
        public void CheckBtnPrefixType()
        {
            #region btnPrefix
            if (RegistrationData.IsCorporation)
            {
                PersonalColor = (Xamarin.Forms.Color)(Xamarin.Forms.Application.Current.Resources["redColor"]);
                CorporateColor = (Xamarin.Forms.Color)(Xamarin.Forms.Application.Current.Resources["darkRedColor"]);
                PersonalImage = ImageSource.FromResource("PELROBEX.Images.Transparence.png");
                CorporateImage = ImageSource.FromResource("PELROBEX.Images.Line.png");
            }

            if (RegistrationData.IsPersonal)
            {
                PersonalColor = (Xamarin.Forms.Color)(Xamarin.Forms.Application.Current.Resources["darkRedColor"]);
                CorporateColor = (Xamarin.Forms.Color)(Xamarin.Forms.Application.Current.Resources["redColor"]);
                PersonalImage = ImageSource.FromResource("PELROBEX.Images.Line.png");
                CorporateImage = ImageSource.FromResource("PELROBEX.Images.Transparence.png");
            }
            #endregion
        }

        #endregion

        #region Get Drop Down Data

        public List<ListItem> PrefixPersonalDataPicker
        {
            get
            {
                // Because of this fallback, GetPrefix and the other loaders can call Clear and
                // Count on the property without a null check.
                if (prefixPersonalDataPicker == null)
                {
                    prefixPersonalDataPicker = new List<ListItem>();
                }
                return prefixPersonalDataPicker;
            }
            set
            {
                SetProperty(ref prefixPersonalDataPicker, value);
                OnPropertyChanged("PrefixPersonalDataPicker");
            }
        }

        public List<ListItem> PrefixCorporationDataPicker
        {
            get
            {
                if (prefixCorporationDataPicker == null)
                {
                    prefixCorporationDataPicker = new List<ListItem>();
                }
                return prefixCorporationDataPicker;
            }
            set
            {
                SetProperty(ref prefixCorporationDataPicker, value);
                OnPropertyChanged("PrefixCorporationDataPicker");
            }
        }

        public List<ListItem> CountryDataPicker
        {
            get
            {
                if (countryDataPicker == null)
                {
                    countryDataPicker = new List<ListItem>();
                }
                return countryDataPicker;
            }
            set
            {
                SetProperty(ref countryDataPicker, value);
                OnPropertyChanged("CountryDataPicker");
            }
        }

        public List<ListItem> ProvinceDataPicker
        {
            get
            {
                if (provinceDataPicker == null)
                {
                    provinceDataPicker = new List<ListItem>();
                }
                return provinceDataPicker;
            }
            set
            {
                SetProperty(ref provinceDataPicker, value);
                OnPropertyChanged("ProvinceDataPicker");
            }
        }

        public List<ListItem> DistrictDataPicker
        {
            get
            {
                if (districtDataPicker == null)
                {
                    districtDataPicker = new List<ListItem>();
                }
                return districtDataPicker;
            }
            set
            {
                SetProperty(ref districtDataPicker, value);
                OnPropertyChanged("DistrictDataPicker");
            }
        }

        /// <summary>
        /// Loads one prefix list: prefixType "1" fills the personal picker and any other value
        /// fills the corporate picker. Null arguments are sent as empty query values. On anything
        /// other than a 200 response with content, an error toast is shown and both the list and
        /// the selection stay as they were.
        /// </summary>
        public async Task GetPrefix(string currentLanguage, string prefixType)
        {
            var request = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Register/GetPrefix/?currentLanguage=" + Uri.EscapeDataString(currentLanguage ?? "") + "&prefixType=" + Uri.EscapeDataString(prefixType ?? ""), HttpMethod.Get).ConfigureAwait(false);
            string responseContent = string.Empty;

            if (request != null && request.Content != null && request.StatusCode == HttpStatusCode.OK)
            {
                if (prefixType == "1")
                {
                    List<ListItem> prefixPersonal = JsonConvert.DeserializeObject<List<ListItem>>(await request.Content.ReadAsStringAsync().ConfigureAwait(false));
                    // The placeholder with an empty Value goes first, so index 0 is the entry that
                    // an empty PersonalPrefixID matches.
                    prefixPersonal.Insert(0, new ListItem { Text = TranslateLabel.Get("Titles"), Value = string.Empty });
                    // The old list instance is emptied before the property points at the new one,
                    // so anything still holding the old reference sees an empty list.
                    PrefixPersonalDataPicker.Clear();
                    PrefixPersonalDataPicker = prefixPersonal;

                    // Drops a selection the new list does not offer. Example: the server returns
                    // two titles with values "1" and "2", and the list becomes three entries with
                    // the placeholder. A PersonalPrefixID of "5" then has no match and is reset to
                    // empty. The Count > 0 test always holds here because of the placeholder.
                    if (string.IsNullOrEmpty(RegistrationData.PersonalPrefixID) || (PrefixPersonalDataPicker != null && PrefixPersonalDataPicker.Count > 0 && PrefixPersonalDataPicker.Count(x => x.Value == RegistrationData.PersonalPrefixID) == 0))
                    {
                        RegistrationData.PersonalPrefixID = string.Empty;
                    }
                }
                else
                {
                    List<ListItem> prefixCorporation = JsonConvert.DeserializeObject<List<ListItem>>(await request.Content.ReadAsStringAsync().ConfigureAwait(false));
                    prefixCorporation.Insert(0, new ListItem { Text = TranslateLabel.Get("CorporateType"), Value = string.Empty });
                    PrefixCorporationDataPicker.Clear();
                    PrefixCorporationDataPicker = prefixCorporation;

                    // Same keep-or-reset rule as the personal branch, applied to
                    // CorporationPrefixID against the corporate list.
                    if (string.IsNullOrEmpty(RegistrationData.CorporationPrefixID) || (PrefixCorporationDataPicker != null && PrefixCorporationDataPicker.Count > 0 && PrefixCorporationDataPicker.Count(x => x.Value == RegistrationData.CorporationPrefixID) == 0))
                    {
                        RegistrationData.CorporationPrefixID = string.Empty;
                    }
                }
            }
            else
            {
                // ShowMessage is started but not awaited, so GetPrefix completes without waiting
                // for the toast.
                ShowMessage(ToastNotificationType.NoticeSmall, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads the country list and makes sure CountryCode is set, falling back to "001". Unlike
        /// the province and district loaders, it replaces the list without clearing the old one.
        /// </summary>
        public async Task GetCountry()
        {
            var request = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Register/GetCountry/", HttpMethod.Get).ConfigureAwait(false);
            string responseContent = string.Empty;

            if (request != null && request.Content != null && request.StatusCode == HttpStatusCode.OK)
            {
                List<ListItem> country = JsonConvert.DeserializeObject<List<ListItem>>(await request.Content.ReadAsStringAsync().ConfigureAwait(false));

                if (country != null)
                {
                    country.Insert(0, new ListItem { Text = TranslateLabel.Get("SelectCountry"), Value = string.Empty });
                    CountryDataPicker = country;

                    // Example: an empty CountryCode, or one not found in the returned list,
                    // becomes "001". The new-registration path of GetData relies on this when it
                    // requests provinces straight afterwards.
                    if (string.IsNullOrEmpty(RegistrationData.CountryCode) || (CountryDataPicker != null && CountryDataPicker.Count > 0 && CountryDataPicker.Count(x => x.Value == RegistrationData.CountryCode) == 0))
                    {
                        RegistrationData.CountryCode = "001";
                    }
                    // The keyboard depends on CountryCode, which may have just changed.
                    OnPropertyChanged("PostCodeKeyboard");
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.NoticeSmall, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads the provinces for countryCode and keeps ProvinceID only if the new list contains
        /// it. A kept ID also enables the district picker; a reset ID leaves that picker's flag
        /// unchanged.
        /// </summary>
        public async Task GetProvince(string countryCode = "")
        {
            var request = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Register/GetProvince/?countryCode=" + Uri.EscapeDataString(countryCode ?? ""), HttpMethod.Get).ConfigureAwait(false);
            string responseContent = string.Empty;

            if (request != null && request.Content != null && request.StatusCode == HttpStatusCode.OK)
            {
                List<ListItem> province = JsonConvert.DeserializeObject<List<ListItem>>(await request.Content.ReadAsStringAsync().ConfigureAwait(false));
                if (province != null)
                {
                    province.Insert(0, new ListItem { Text = TranslateLabel.Get("SelectProvince"), Value = string.Empty });
                    ProvinceDataPicker.Clear();
                    ProvinceDataPicker = province;
                    // Example: after a country switch, a ProvinceID of "12" that is missing from
                    // the new list is set to empty, which matches the placeholder at index 0.
                    if (string.IsNullOrEmpty(RegistrationData.ProvinceID) || (ProvinceDataPicker != null && ProvinceDataPicker.Count > 0 && ProvinceDataPicker.Count(x => x.Value == RegistrationData.ProvinceID) == 0))
                    {
                        RegistrationData.ProvinceID = string.Empty;
                    }
                    else
                    {
                        IsEnabledDistrict = true;
                    }
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.NoticeSmall, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads the districts for a country and province pair and clears DistrictID when the new
        /// list lacks it. IsEnabledDistrict is not changed here.
        /// </summary>
        public async Task GetDistrict(string countryCode = "", string provinceID = "")
        {
            var request = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Register/GetDistrict/?countryCode=" + Uri.EscapeDataString(countryCode ?? "") + "&provinceID=" + Uri.EscapeDataString(provinceID ?? ""), HttpMethod.Get).ConfigureAwait(false);
            string responseContent = string.Empty;

            if (request != null && request.Content != null && request.StatusCode == HttpStatusCode.OK)
            {
                List<ListItem> district = JsonConvert.DeserializeObject<List<ListItem>>(await request.Content.ReadAsStringAsync().ConfigureAwait(false));
                if (district != null)
                {
                    district.Insert(0, new ListItem { Text = TranslateLabel.Get("SelectDistrict"), Value = string.Empty });
                    DistrictDataPicker.Clear();
                    DistrictDataPicker = district;
                    if (string.IsNullOrEmpty(RegistrationData.DistrictID) || (DistrictDataPicker != null && DistrictDataPicker.Count > 0 && DistrictDataPicker.Count(x => x.Value == RegistrationData.DistrictID) == 0))
                    {
                        RegistrationData.DistrictID = string.Empty;
                    }
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.NoticeSmall, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        #endregion

        /// <summary>
        /// The country request and both prefix requests start at once. In edit mode the method
        /// waits for GetInfo before reading the profile's location, then waits for all five loads
        /// and binds the profile. In new mode it waits for the country, province and district loads
        /// one after another, because each uses the code the previous one may have set or reset.
        /// The two prefix loads finish on their own.
        /// </summary>
        public void GetData()
        {
            Task getCountry = GetCountry();
            Task getPrefixPersonal = GetPrefix(SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "1");
            Task getPrefixCorporation = GetPrefix(SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "2");

            if (InfoEdit)
            {
                IsEnabledProvince = true;
                IsEnabledDistrict = true;
                Task getInfo = GetInfo();
                // Task.WaitAll blocks the calling thread. The awaits inside these loaders use
                // ConfigureAwait(false), so their continuations do not need that thread's context.
                Task.WaitAll(getInfo);

                // If GetInfo failed, RegisterUserDTO is still the blank instance from Initial, so
                // these requests use its default location values.
                Task getProvince = GetProvince(RegisterUserDTO.CountryCode);
                Task getDistrict = GetDistrict(RegisterUserDTO.CountryCode, RegisterUserDTO.ProvinceID.ToString());
                Task.WaitAll(getCountry, getPrefixPersonal, getPrefixCorporation, getProvince, getDistrict);

                // BindData runs after the lists have loaded, so the IDs it writes are never passed
                // through the loaders' keep-or-reset checks; those checks compared the values
                // RegistrationData held before binding.
                BindData();
            }
            else
            {
                IsEnabledProvince = true;
                // Waiting here lets GetCountry apply its "001" fallback before provinces are
                // requested.
                Task.WaitAll(getCountry);

                Task getProvince = GetProvince(RegistrationData.CountryCode);
                // GetProvince may reset ProvinceID to empty, in which case the district request
                // below sends an empty province.
                Task.WaitAll(getProvince);

                //  Cascade
                Task getDistrict = GetDistrict(RegistrationData.CountryCode, RegistrationData.ProvinceID.ToString());
                Task.WaitAll(getDistrict);
            }
        }

        /// <summary>
        /// Takes the name of a changed RegistrationData property. Choosing one prefix clears the
        /// other. A country or province change resets the dependent selections and then reloads or
        /// disables the child picker. The country branches match the name "ContryCode" exactly as
        /// written.
        /// </summary>
        public async Task CascadeData(string propertyName)
        {
            if (propertyName == "CorporationPrefixID" && !string.IsNullOrEmpty(RegistrationData.CorporationPrefixID))
            {
                RegistrationData.PersonalPrefixID = string.Empty;
            }
            else if (propertyName == "PersonalPrefixID" && !string.IsNullOrEmpty(RegistrationData.PersonalPrefixID))
            {
                RegistrationData.CorporationPrefixID = string.Empty;
            }

            if (propertyName == "ContryCode" && !string.IsNullOrEmpty(RegistrationData.CountryCode))
            {
                IsEnabledProvince = true;
                // The district list is cut down to its placeholder before provinces reload, since
                // districts of the old province no longer apply. ProvinceID is then kept or reset
                // by GetProvince against the new list.
                List<ListItem> districtTemp = new List<ListItem>();
                districtTemp.Add(new ListItem { Text = TranslateLabel.Get("SelectDistrict"), Value = string.Empty });
                DistrictDataPicker.Clear();
                DistrictDataPicker = districtTemp;
                RegistrationData.DistrictID = string.Empty;
                await GetProvince(RegistrationData.CountryCode).ConfigureAwait(false);
                OnPropertyChanged("PostCodeKeyboard");
            }
            else if (propertyName == "ContryCode")
            {
                // An empty country clears both dependent IDs and disables the province picker; the
                // lists themselves are left in place.
                RegistrationData.ProvinceID = string.Empty;
                RegistrationData.DistrictID = string.Empty;
                IsEnabledProvince = false;
                OnPropertyChanged("PostCodeKeyboard");
            }
            // A chosen province enables the district picker and loads its districts. A cleared
            // province clears DistrictID and disables the picker.
            if (propertyName == "ProvinceID" && !string.IsNullOrEmpty(RegistrationData.ProvinceID))
            {
                IsEnabledDistrict = true;
                await GetDistrict(RegistrationData.CountryCode, RegistrationData.ProvinceID).ConfigureAwait(false);
            }
            else if (propertyName == "ProvinceID")
            {
                RegistrationData.DistrictID = string.Empty;
                IsEnabledDistrict = false;
            }
        }

        /// <summary>
        /// A new Command on every read. After CheckValid passes, profile code "91" outside edit
        /// mode leads to RegisterAccessAuctionPage. Every other case leads to ConfirmAccountPage,
        /// whose Initial receives true only in edit mode.
        /// </summary>
        public Xamarin.Forms.Command NextPage
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    if (await CheckValid().ConfigureAwait(false))
                    {
                        if (!string.IsNullOrEmpty(RegistrationData.ProfileCode) && RegistrationData.ProfileCode == "91" && !InfoEdit)
                        {
                            Navigate(
                                            new NavigationPage(ViewFactory.CreatePage<RegisterAccessAuctionPageViewModel, RegisterAccessAuctionPage>(
                                    (viewModel, page) =>
                                    {
                                        viewModel.Initial(RegistrationData, false);
                                    }))
                                            , false);
                        }
                        else if (InfoEdit)
                        {
                            Navigate(
                                            new NavigationPage(ViewFactory.CreatePage<ConfirmAccountPageViewModel, ConfirmAccountPage>(
                                    (viewModel, page) =>
                                    {
                                        viewModel.Initial(RegistrationData, true);
                                    }))
                                            , false);
                        }
                        else
                        {
                            Navigate(
                                            new NavigationPage(ViewFactory.CreatePage<ConfirmAccountPageViewModel, ConfirmAccountPage>(
                                    (viewModel, page) =>
                                    {
                                        viewModel.Initial(RegistrationData, false);
                                    }))
                                            , false);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Checks the fields of each type flag that is set, then the shared address and location
        /// fields. At the first gap it shows one RequiredFields toast and returns false. A record
        /// with neither flag set is judged on the shared fields alone, whereas IsRequiredFields
        /// returns false for it.
        /// </summary>
        public async Task<bool> CheckValid()
        {
            if (RegistrationData.IsPersonal)
            {
                if (string.IsNullOrEmpty(RegistrationData.PersonalPrefixID) || string.IsNullOrEmpty(RegistrationData.PersonalName) || string.IsNullOrEmpty(RegistrationData.SurName))
                {
                    await ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("RequiredFields"), 5).ConfigureAwait(false);
                    return false;
                }
            }

            if (RegistrationData.IsCorporation)
            {
                if (string.IsNullOrEmpty(RegistrationData.CorporationPrefixID) || string.IsNullOrEmpty(RegistrationData.CorporationName))
                {
                    await ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("RequiredFields"), 5).ConfigureAwait(false);
                    return false;
                }
            }

            if (string.IsNullOrEmpty(RegistrationData.Address) || string.IsNullOrEmpty(RegistrationData.CountryCode) || string.IsNullOrEmpty(RegistrationData.ProvinceID) || string.IsNullOrEmpty(RegistrationData.DistrictID))
            {
                await ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("RequiredFields"), 5).ConfigureAwait(false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fetches the saved profile in the current user language and replaces RegisterUserDTO on
        /// success. On failure it shows an unawaited toast and leaves the blank instance from
        /// Initial.
        /// </summary>
        public async Task GetInfo()
        {
            var request = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "MyInformation/GetMyInformation", HttpMethod.Get, null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage).ConfigureAwait(false);
            string responseContent = string.Empty;

            if (request != null && request.Content != null && request.StatusCode == HttpStatusCode.OK)
            {
                responseContent = await request.Content.ReadAsStringAsync().ConfigureAwait(false);
                RegisterUserDTO = JsonConvert.DeserializeObject<ByRegisterUserDTO>(responseContent);
            }
            else
            {
                ShowMessage(ToastNotificationType.NoticeSmall, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Copies the fetched profile into RegistrationData and sets the highlight the same way
        /// CheckBtnPrefixType does. Mobile1 is used when it is non-empty; otherwise Mobile2 is
        /// used, even if that is empty too.
        /// </summary>
        private void BindData()
        {
            RegistrationData.UserCode = RegisterUserDTO.RegisterUserCode;
            RegistrationData.IsPersonal = RegisterUserDTO.IsPersonal;
            RegistrationData.IsCorporation = RegisterUserDTO.IsCorporation;
            if (!string.IsNullOrEmpty(RegisterUserDTO.Mobile1))
            {
                RegistrationData.MobilePhone = RegisterUserDTO.Mobile1;
                RegistrationData.MobilePhoneTempEdit = RegisterUserDTO.Mobile1;
            }
            else
            {
                RegistrationData.MobilePhone = RegisterUserDTO.Mobile2;
                RegistrationData.MobilePhoneTempEdit = RegisterUserDTO.Mobile2;
            }

            // The personal branch is checked first, so a profile flagged as both types is bound as
            // personal. A profile flagged as neither keeps the flags copied above and gets no
            // prefix, name or highlight changes. The corporate name comes from FirstName.
            if (RegisterUserDTO.IsPersonal)
            {
                RegistrationData.IsPersonal = true;
                PersonalColor = (Xamarin.Forms.Color)(Xamarin.Forms.Application.Current.Resources["darkRedColor"]);
                RegistrationData.IsCorporation = false;
                CorporateColor = (Xamarin.Forms.Color)(Xamarin.Forms.Application.Current.Resources["redColor"]);
                PersonalImage = ImageSource.FromResource("PELROBEX.Images.Line.png");
                CorporateImage = ImageSource.FromResource("PELROBEX.Images.Transparence.png");
                RegistrationData.PersonalPrefixID = RegisterUserDTO.PrefixID.ToString();
                RegistrationData.PersonalName = RegisterUserDTO.FirstName;
                RegistrationData.SurName = RegisterUserDTO.LastName;
            }
            else if (RegisterUserDTO.IsCorporation)
            {
                RegistrationData.IsPersonal = false;
                PersonalColor = (Xamarin.Forms.Color)(Xamarin.Forms.Application.Current.Resources["redColor"]);
                RegistrationData.IsCorporation = true;
                CorporateColor = (Xamarin.Forms.Color)(Xamarin.Forms.Application.Current.Resources["darkRedColor"]);
                PersonalImage = ImageSource.FromResource("PELROBEX.Images.Transparence.png");
                CorporateImage = ImageSource.FromResource("PELROBEX.Images.Line.png");
                RegistrationData.CorporationPrefixID = RegisterUserDTO.PrefixID.ToString();
                RegistrationData.CorporationName = RegisterUserDTO.FirstName;
            }
            RegistrationData.Address = RegisterUserDTO.Address;
            RegistrationData.CountryCode = RegisterUserDTO.CountryCode;
            RegistrationData.ProvinceID = RegisterUserDTO.ProvinceID.ToString();
            RegistrationData.DistrictID = RegisterUserDTO.DistrictID.ToString();
            RegistrationData.PostCode = RegisterUserDTO.PostalCode;
            RegistrationData.Telephone = RegisterUserDTO.PhoneNo;
            RegistrationData.Email = RegisterUserDTO.Email;
            RegistrationData.EmailTempEdit = RegisterUserDTO.Email;

            // RegisterMembers maps to profile code "91", which NextPage checks outside edit mode;
            // any other value maps to "90".
            if (RegisterUserDTO.RegisterMembers)
            {
                RegistrationData.ProfileCode = "91";
            }
            else
            {
                RegistrationData.ProfileCode = "90";
            }
        }

        /// <summary>
        /// True only when editing is allowed, the fields of one selected type are filled, and
        /// address, country, province and district are all non-empty. The value is computed on
        /// read, so the view only sees a change when IsRequiredFields is raised, which
        /// RequiredFieldsUnFocus and the two ShowAs commands do.
        /// </summary>
        public bool IsRequiredFields
        {
            get
            {
                if (RegisterUserDTO != null && !RegisterUserDTO.CanEdit)
                {
                    return false;
                }
                else if (((RegistrationData.IsPersonal && !string.IsNullOrEmpty(RegistrationData.PersonalPrefixID) && !string.IsNullOrEmpty(RegistrationData.PersonalName) && !string.IsNullOrEmpty(RegistrationData.SurName))
                        || (RegistrationData.IsCorporation && !string.IsNullOrEmpty(RegistrationData.CorporationPrefixID) && !string.IsNullOrEmpty(RegistrationData.CorporationName)))
                        && !string.IsNullOrEmpty(RegistrationData.Address) && !string.IsNullOrEmpty(RegistrationData.CountryCode) && !string.IsNullOrEmpty(RegistrationData.ProvinceID) && !string.IsNullOrEmpty(RegistrationData.DistrictID))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion
    }
}
