/*
 * Drives the account confirmation step for both new registration and profile editing, and lets the
 * user confirm by SMS code or by email. Initial prepares the screen and blocks until the country's
 * phone defaults have loaded. OnViewAppearing hooks CascadeData into the bound RegisterDTO so that
 * edits to email or phone recompute which values changed, the confirmation method, the button look
 * and whether the required fields are filled. NextPage validates the input and calls the register,
 * OTP or update endpoint. It then reads IsConfirm, which those calls set, to decide whether to go
 * to the email page or the SMS page, or to pop back.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using PELROBEX.DTOs;
using PELROBEX.Services;
using PELROBEX.Views;
using CYNENOR.LiveBid.Mobile.Adapter;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SS.Xamarin;
using SS.Xamarin.Utilities;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using XLabs.Platform.Device;

namespace PELROBEX.ViewModels
{
    /// <summary>
    /// View model behind the confirmation page; RegistrationData is shared with the DTO's cascade
    /// callback and passed on to the SMS page.
    /// </summary>
    public class ConfirmAccountPageViewModel : ViewModelBase
    {
        #region Private Varaible

        /// <summary>
        /// Backing text for RegisterPolicy, filled from translations in Initial.
        /// </summary>
        string registerPolicy = string.Empty;
        string shareInfoPolicy = string.Empty;
        /// <summary>
        /// Bound UI flag only; validation and IsRequiredFields check RegistrationData.AppceptPolicy
        /// instead.
        /// </summary>
        bool isAppceptPolicy = true;
        /// <summary>
        /// True when the user may pick between SMS and email, which CascadeData allows only when
        /// both email and phone changed.
        /// </summary>
        bool isUseConfirmMethod = true;
        public bool isShowSlider = true;
        /// <summary>
        /// Starts as the "Next" label with an arrow; edit mode with nothing changed swaps it for
        /// the update label and no image.
        /// </summary>
        string btnConfirmText = TranslateLabel.Get("Next");
        ImageSource btnConfirmImage = ImageSource.FromResource("PELROBEX.Images.arrow_right.png");
        /// <summary>
        /// Set by the API calls and read by NextPage to tell whether the last request succeeded.
        /// </summary>
        bool isConfirm;
        /// <summary>
        /// True when editing an existing account rather than registering a new one.
        /// </summary>
        bool infoEdit;
        #endregion
        #region Binding Properties
        /// <summary>
        /// Registers CascadeData as the DTO's cascade callback, then runs it once for each field so
        /// the change flags and button state match the current values before the user types.
        /// </summary>
        public override void OnViewAppearing()
        {
            RegistrationData.OnCascade = CascadeData;
            CascadeData("Email");
            CascadeData("MobilePhone");
        }

        /// <summary>
        /// Detaches the callback so the DTO stops calling into this view model once the page is
        /// gone.
        /// </summary>
        public override void OnViewDisappearing()
        {
            RegistrationData.OnCascade = null;
        }

        /// <summary>
        /// The form data being confirmed; Initial mutates the instance it is given rather than a
        /// copy.
        /// </summary>
        RegisterDTO registrationData;
        public RegisterDTO RegistrationData { get { return registrationData; } set { SetProperty(ref registrationData, value); OnPropertyChanged("RegistrationData"); } }

        /// <summary>
        /// Compared against the first three characters of the phone to pick the local length and
        /// pattern rules; set only by GetDefaultMobileByCountry.
        /// </summary>
        public string ThaiMobileCode { get; set; }

        /// <summary>
        /// Total local phone length including the leading "+", 0 until the country defaults load.
        /// </summary>
        public int MaxThaiMobileDigit { get; set; }

        /// <summary>
        /// Total foreign phone length including the "+", 0 until the country defaults load.
        /// </summary>
        public int MaxForeignMobileDigit { get; set; }

        /// <summary>
        /// In edit mode, holds the email and phone as they were on entry; in registration, both are
        /// empty strings.
        /// </summary>
        RegisterDTO registrationDataTemp;
        public RegisterDTO RegistrationDataTemp { get { return registrationDataTemp; } set { SetProperty(ref registrationDataTemp, value); OnPropertyChanged("RegistrationDataTemp"); } }

        /// <summary>
        /// Result of GetOTP; its confirmation ID and reference code are copied into
        /// RegistrationData.
        /// </summary>
        ConfirmDTO confirm;
        public ConfirmDTO Confirm { get { return confirm; } set { SetProperty(ref confirm, value); OnPropertyChanged("Confirm"); } }

        /// <summary>
        /// User returned by UpdateUser; UpdateUserAccount reads it, so it is only meaningful after
        /// an update succeeded.
        /// </summary>
        UserLoginDTO userLogin;
        public UserLoginDTO UserLogin { get { return userLogin; } set { SetProperty(ref userLogin, value); OnPropertyChanged("UserLogin"); } }
        /// <summary>
        /// Raises change without SetProperty, so a notification fires even when the value is
        /// unchanged.
        /// </summary>
        public bool IsConfirm
        {
            get { return isConfirm; }
            set { isConfirm = value; OnPropertyChanged("IsConfirm"); }
        }
        public string RegisterPolicy
        {
            get
            {
                return registerPolicy;
            }
            set
            {
                registerPolicy = value; OnPropertyChanged("RegisterPolicy");
            }

        }

        public string ShareInfoPolicy
        {
            get
            {
                return shareInfoPolicy;
            }
            set
            {
                shareInfoPolicy = value; OnPropertyChanged("ShareInfoPolicy");
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Must run before the page is used. It sets the title and policy texts, applies the edit
        /// or registration layout, and loads the phone defaults synchronously.
        /// </summary>
        public void Initial(RegisterDTO registerdto, bool infoEdit = false)
        {
            NavBarDetail.IsShowBack = true;
            RegistrationData = registerdto;
            // The translated text holds a literal backslash-n pair, which is turned into real line
            // breaks here.
            RegisterPolicy = TranslateLabel.Get("RegisterPolicy").Replace("\\n", Environment.NewLine);


            // Uses the first two letters of the culture in upper case, so a culture such as
            // "th-TH" looks up "SharePolicyTH".
            if (LanguageLabel.Labels.ContainsKey("SharePolicy" + SS.Xamarin.Helpers.Settings.CurrentUserCulture.Substring(0, 2).ToUpper()))
            {
                ShareInfoPolicy = LanguageLabel.Labels["SharePolicy" + SS.Xamarin.Helpers.Settings.CurrentUserCulture.Substring(0, 2).ToUpper()];
            }
            else
            {
                // Falls back to the entry stored under the plain key "EN" when no culture-specific
                // share policy exists.
                ShareInfoPolicy = LanguageLabel.Labels["EN"];
            }

            InfoEdit = infoEdit;
            // Copied onto the DTO as well, so anything holding only RegistrationData knows the
            // mode.
            registerdto.IsInfoEdit = InfoEdit;
            // Edit mode starts with no confirmation choice and no slider, and uses the update
            // label on the button; CascadeData turns them back on once email or phone differs.
            if (InfoEdit)
            {
                NavBarDetail.Title = TranslateLabel.Get("ConfirmationUpdate");
                NavBarDetail.IsShowNavbarTitle = false;
                NavBarDetail.IsShowNavbarSubTitle = false;
                NavBarDetail.IsShowTitle = true;

                BtnConfirmText = TranslateLabel.Get("ConfirmationUpdate");
                BtnConfirmImage = string.Empty;

                IsAppceptPolicy = false;
                IsShowSlider = false;
                IsUseConfirmMethod = false;

                RegistrationDataTemp = new RegisterDTO();
                RegistrationDataTemp.Email = registerdto.Email;
                RegistrationDataTemp.MobilePhone = registerdto.MobilePhone;
            }
            else
            {
                // Registration also starts with the method choice and slider hidden, until
                // CascadeData evaluates the entered values.
                IsUseConfirmMethod = false;
                IsShowSlider = false;
                NavBarDetail.NavbarTitle = TranslateLabel.Get("ConfirmationRegister");
                NavBarDetail.Title = TranslateLabel.Get("ConfirmationRegister");
                NavBarDetail.IsShowNavbarTitle = false;
                NavBarDetail.IsShowNavbarSubTitle = false;
                NavBarDetail.IsShowTitle = true;
                RegistrationDataTemp = new RegisterDTO();
                RegistrationDataTemp.Email = "";
                RegistrationDataTemp.MobilePhone = "";
            }

            // Blocks the caller until the country request finishes, so the prefill below can see
            // DefaultMobileCode. If that request fails, DefaultMobileCode keeps its earlier value,
            // which is null on first use.
            Task.WaitAll(GetDefaultMobileByCountry());

            // An empty phone is prefilled with the country code, e.g. "+44" when the server
            // returns "44".
            if (string.IsNullOrEmpty(RegistrationData.MobilePhone))
                RegistrationData.MobilePhone = DefaultMobileCode;
        }
        #endregion
        #region Commands
        /// <summary>
        /// A non-empty parameter sets acceptance to its boolean value through TypeConverter, and a
        /// null or empty parameter toggles it. Either way IsRequiredFields is re-raised so the
        /// bound button state follows.
        /// </summary>
        public Command PolicyCommand
        {
            get
            {
                return new Command<string>(dto =>
                {
                    if (!string.IsNullOrEmpty(dto))
                    {
                        RegistrationData.AppceptPolicy = TypeConverter.ToBoolean(dto);
                    }
                    else
                    {
                        RegistrationData.AppceptPolicy = !RegistrationData.AppceptPolicy;
                    }
                    OnPropertyChanged("IsRequiredFields");
                });
            }
        }
        /// <summary>
        /// The parameter becomes IsConsent. The API call is chosen from the mode, the changed
        /// fields and ConfirmMethod (0 is SMS, 1 is email). The next page depends on IsConfirm
        /// after that call.
        /// </summary>
        public Command NextPage
        {
            get
            {
                return new Command(async (result) =>
                {
                    // ConfigureAwait(false) means the code after validation may continue on a
                    // thread-pool thread.
                    if (await CheckValid().ConfigureAwait(false))
                    {
                        // Cleared so that only the call made below can allow the navigation.
                        IsConfirm = false;
                        RegistrationData.IsConsent = TypeConverter.ToBoolean(result);
                        // A phone holding only the country code counts as no phone and is sent as
                        // empty.
                        if (string.IsNullOrEmpty(RemoveDefaultMobileCode(RegistrationData.MobilePhone)))
                        {
                            RegistrationData.MobilePhone = string.Empty;
                        }

                        // Registration: method 1 creates the user directly and proceeds to the
                        // email page; method 0 only requests an OTP, and the user is created from
                        // the SMS page.
                        if (!InfoEdit && RegistrationData.ConfirmMethod == 1)
                        {
                            await RegisterUser();
                        }
                        else if (!InfoEdit && RegistrationData.ConfirmMethod == 0)
                        {
                            await GetOTP();
                        }
                        else if (InfoEdit && RegistrationData.IsChangeEmail && RegistrationData.IsChangeMobilePhone)
                        {
                            // Both changed in edit mode: the user's chosen method decides between
                            // an immediate update with an email check and an OTP.
                            if (RegistrationData.ConfirmMethod == 1)
                            {
                                // The session is reset only after the server accepted the update,
                                // because UpdateUser sets IsConfirm true only on 200.
                                await UpdateUser();
                                if (IsConfirm)
                                {
                                    await ClearUserAccount();
                                }
                            }
                            else if (RegistrationData.ConfirmMethod == 0)
                                await GetOTP();
                        }
                        else if (InfoEdit && RegistrationData.IsChangeEmail)
                        {                            
                            // An email-only change is saved now and the local session is reset;
                            // ConfirmMethod is 1 here because CascadeData forces it.
                            await UpdateUser();
                            if (IsConfirm)
                            {
                                await ClearUserAccount();
                            }
                        }
                        else if (InfoEdit && RegistrationData.IsChangeMobilePhone)
                        {
                            // A phone-only change goes through an OTP; ConfirmMethod is 0 here
                            // because CascadeData forces it.
                            await GetOTP();
                        }
                        else if (InfoEdit && !RegistrationData.IsChangeMobilePhone && !RegistrationData.IsChangeEmail)
                        {
                            // Nothing that needs confirmation changed, so the update is saved and
                            // the cached account picks up the returned name and email.
                            await UpdateUser();
                            if (IsConfirm)
                            {
                                await UpdateUserAccount();
                            }
                           
                        }
                        // Any status other than 200 leaves IsConfirm false, as set above, so the
                        // user stays on this page.
                        if (IsConfirm)
                        {

                            if (InfoEdit && !RegistrationData.IsChangeMobilePhone && !RegistrationData.IsChangeEmail)
                            {
                                // Two pops return past this page and the one before it.
                                Navigation.PopAsync();
                                Navigation.PopAsync();
                            }
                            else if (RegistrationData.ConfirmMethod == 1)
                            {
                                // Registration fetches the email link lifetime first; in edit mode
                                // the page gets whatever EmailExpiryDateMinutes already holds, 0
                                // if never fetched.
                                if (!InfoEdit)
                                {
                                    await GetEmailExpiryDateMinutes();
                                }
                                Navigate(new NavigationPage((Page)ViewFactory.CreatePage<ConfirmAccountEmailPageViewModel, ConfirmAccountEmailPage>((viewModel, page) =>
                                {
                                    viewModel.Initial(InfoEdit, EmailExpiryDateMinutes);
                                })), true);
                            }
                            else if (RegistrationData.ConfirmMethod == 0)
                            {
                                // The SMS page gets RegistrationData, which GetOTP has just filled
                                // with ConfirmationID and OTPReferenceCode.
                                Navigate(new NavigationPage((Page)ViewFactory.CreatePage<ConfirmAccountSMSPageViewModel, ConfirmAccountSMSPage>((viewModel, page) =>
                                {
                                    viewModel.Initial(RegistrationData, InfoEdit);
                                })), false);
                            }
                        }
                    }
                });
            }
        }
        #endregion
        #region Validate
        /// <summary>
        /// Replaces the cached account with a blank one showing the "Welcome" label and drops the
        /// auth token, so later token requests go without it.
        /// </summary>
        public async Task ClearUserAccount()
        {
            App.UserAccount = new UserAccountDTO();
            App.UserAccount.UserCode = "";
            App.UserAccount.UserName = "";
            App.UserAccount.Email = TranslateLabel.Get("Welcome");
            HttpClientExtension.Token = null;
        }

        /// <summary>
        /// Depends on UserLogin from a successful UpdateUser, so NextPage calls it only when
        /// IsConfirm is true.
        /// </summary>
        public async Task UpdateUserAccount()
        {
            App.UserAccount.Email = UserLogin.Email;
            App.UserAccount.UserName = UserLogin.UserName;
        }
        /// <summary>
        /// Collects every message in one builder and shows them together in a single error toast.
        /// It returns false when any message exists and true otherwise, so NextPage goes no
        /// further.
        /// </summary>
        public async Task<bool> CheckValid()
        {
            if (!InfoEdit)
            {
                StringBuilder error = new StringBuilder();
                // Only one of the three required-field errors can be added, so the policy error
                // appears only once the field needed by the chosen method is present.
                if (RegistrationData.ConfirmMethod == 0 && string.IsNullOrEmpty(RegistrationData.MobilePhone))
                    error.AppendLine(TranslateLabel.Get("PleaseInputMobilePhone"));
                else if (RegistrationData.ConfirmMethod == 1 && string.IsNullOrEmpty(RegistrationData.Email))
                    error.AppendLine(TranslateLabel.Get("PleaseInputEmail"));
                else if (!RegistrationData.AppceptPolicy && !InfoEdit)
                    error.AppendLine(TranslateLabel.Get("DontAcceptConditionsAuction"));

                // Format checks run whatever the method. For example, method 1 with Email "abc"
                // and the policy accepted adds only "EmailFormatNotValid".
                if (!string.IsNullOrEmpty(RegistrationData.Email) && !System.Text.RegularExpressions.Regex.IsMatch(RegistrationData.Email, "^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    error.AppendLine(TranslateLabel.Get("EmailFormatNotValid"));
                }

                // The full phone, country code included, is matched against MobilePattern, but
                // only if something remains after the default code is removed.
                if (!string.IsNullOrEmpty(RemoveDefaultMobileCode(RegistrationData.MobilePhone)) && !System.Text.RegularExpressions.Regex.IsMatch(RegistrationData.MobilePhone, MobilePattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    error.AppendLine(TranslateLabel.Get("MobileFormatNotValid"));
                }

                // Trim drops the trailing newline from AppendLine, and also the gap between
                // messages at the ends.
                if (!string.IsNullOrEmpty(error.ToString().Trim()))
                {
                    await ShowMessage(ToastNotificationType.Error, error.ToString().Trim(), 5).ConfigureAwait(false);
                    return false;
                }
            }
            else
            {
                // Edit mode flags a missing field only if that field changed, and skips the policy
                // check.
                StringBuilder error = new StringBuilder();
                if (RegistrationData.ConfirmMethod == 0 && string.IsNullOrEmpty(RegistrationData.MobilePhone) && RegistrationData.IsChangeMobilePhone)
                    error.AppendLine(TranslateLabel.Get("PleaseInputMobilePhone"));
                else if (RegistrationData.ConfirmMethod == 1 && string.IsNullOrEmpty(RegistrationData.Email) && RegistrationData.IsChangeEmail)
                    error.AppendLine(TranslateLabel.Get("PleaseInputEmail"));

                if (!string.IsNullOrEmpty(RegistrationData.Email) && !System.Text.RegularExpressions.Regex.IsMatch(RegistrationData.Email, "^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    error.AppendLine(TranslateLabel.Get("EmailFormatNotValid"));
                }

                if (!string.IsNullOrEmpty(RemoveDefaultMobileCode(RegistrationData.MobilePhone)) && !System.Text.RegularExpressions.Regex.IsMatch(RegistrationData.MobilePhone, MobilePattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    error.AppendLine(TranslateLabel.Get("MobileFormatNotValid"));
                }

                if (!string.IsNullOrEmpty(error.ToString().Trim()))
                {
                    await ShowMessage(ToastNotificationType.Error, error.ToString().Trim(), 5).ConfigureAwait(false);
                    return false;
                }
            }
            // Reached when neither branch produced a message.
            return true;
        }

        #endregion
        #region Api Call
        /// <summary>
        /// Posts the whole DTO. A 400 shows the server's body as the error text; a 200 sets
        /// IsConfirm. Other statuses leave IsConfirm as NextPage set it, with no message.
        /// </summary>
        public async Task RegisterUser()
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Register/PostRegisterUser/", HttpMethod.Post, RegistrationData, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
            // A null response or body gets the generic translated error and does not touch
            // IsConfirm.
            if (response != null && response.Content != null)
            {
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    ShowMessage(ToastNotificationType.Error, result, 5).ConfigureAwait(false);
                    IsConfirm = false;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    IsConfirm = true;
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Requests an SMS code for the current RegistrationData, with the same status handling as
        /// RegisterUser.
        /// </summary>
        public async Task GetOTP()
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Register/PostGetOTP/", HttpMethod.Post, RegistrationData, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
            if (response != null && response.Content != null)
            {
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    ShowMessage(ToastNotificationType.Error, result, 5).ConfigureAwait(false);
                    IsConfirm = false;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The body is read as a ConfirmDTO; its ID and reference code go onto
                    // RegistrationData for the SMS page.
                    var ret = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    Confirm = JsonConvert.DeserializeObject<ConfirmDTO>(ret);
                    RegistrationData.ConfirmationID = Confirm.ConfirmationID;
                    RegistrationData.OTPReferenceCode = Confirm.OTPReferenceCode;
                    IsConfirm = true;
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Posts the edited data. On 200 the response is kept as UserLogin for UpdateUserAccount.
        /// </summary>
        public async Task UpdateUser()
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "MyInformation/PostUpdateUser", HttpMethod.Post, RegistrationData, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
            if (response != null && response.Content != null)
            {
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    ShowMessage(ToastNotificationType.Error, result, 5).ConfigureAwait(false);
                    IsConfirm = false;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var ret = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    UserLogin = JsonConvert.DeserializeObject<UserLoginDTO>(ret);
                    
                    // With the email method the user moves on to email confirmation, so no success
                    // toast is shown.
                    if (RegistrationData.ConfirmMethod != 1)
                        ShowMessage(ToastNotificationType.Success, TranslateLabel.Get("UpdateSuccessfully"), 5).ConfigureAwait(false);
                    IsConfirm = true;
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }
        #endregion

        #region Binding properties


        /// <summary>
        /// Set by Initial; CascadeData, CheckValid, IsRequiredFields and NextPage all branch on it.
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

        public bool IsAppceptPolicy
        {
            get
            {
                return isAppceptPolicy;
            }

            set
            {
                SetProperty(ref isAppceptPolicy, value);
                OnPropertyChanged("IsAppceptPolicy");
            }
        }

        public bool IsUseConfirmMethod
        {
            get
            {
                return isUseConfirmMethod;
            }

            set
            {
                SetProperty(ref isUseConfirmMethod, value);
                OnPropertyChanged("IsUseConfirmMethod");
            }
        }

        /// <summary>
        /// Also reachable through the public isShowSlider field, which bypasses this notification.
        /// </summary>
        public bool IsShowSlider
        {
            get
            {
                return isShowSlider;
            }

            set
            {
                SetProperty(ref isShowSlider, value);
                OnPropertyChanged("IsShowSlider");
            }
        }

        public string BtnConfirmText
        {
            get
            {
                return btnConfirmText;
            }

            set
            {
                SetProperty(ref btnConfirmText, value);
                OnPropertyChanged("BtnConfirmText");
            }
        }

        public ImageSource BtnConfirmImage
        {
            get
            {
                return btnConfirmImage;
            }

            set
            {
                SetProperty(ref btnConfirmImage, value);
                OnPropertyChanged("BtnConfirmImage");
            }
        }

        /// <summary>
        /// First recomputes both change flags for any property name. Only an email or phone change
        /// then updates the method choice, slider, button and pattern bindings. IsRequiredFields is
        /// re-raised in every case.
        /// </summary>
        public async Task CascadeData(string propertyName)
        {
            RegistrationData.IsChangeEmail = !string.Equals((RegistrationData.EmailTempEdit ?? ""), (RegistrationData.Email ?? ""), StringComparison.OrdinalIgnoreCase);
            // The default code is removed from both sides first, so a phone holding only "+44"
            // against an empty original counts as unchanged.
            RegistrationData.IsChangeMobilePhone = !string.Equals(RemoveDefaultMobileCode(RegistrationData.MobilePhoneTempEdit ?? ""), RemoveDefaultMobileCode(RegistrationData.MobilePhone ?? ""), StringComparison.OrdinalIgnoreCase);

            if (string.Equals(propertyName, "Email", StringComparison.OrdinalIgnoreCase)
                || string.Equals(propertyName, "MobilePhone", StringComparison.OrdinalIgnoreCase))
            {
                // Both changed: the user picks the method, and ConfirmMethod is left as it is.
                if (RegistrationData.IsChangeEmail && RegistrationData.IsChangeMobilePhone)
                {
                    IsUseConfirmMethod = true;
                    IsShowSlider = true;
                    if (InfoEdit)
                    {
                        BtnConfirmText = TranslateLabel.Get("Next");
                        BtnConfirmImage = ImageSource.FromResource("PELROBEX.Images.arrow_right.png");
                    }
                }
                else if (RegistrationData.IsChangeEmail || RegistrationData.IsChangeMobilePhone)
                {
                    // One changed: there is no choice, and the method is forced below.
                    IsUseConfirmMethod = false;
                    IsShowSlider = true;
                    if (InfoEdit)
                    {
                        BtnConfirmText = TranslateLabel.Get("Next");
                        BtnConfirmImage = ImageSource.FromResource("PELROBEX.Images.arrow_right.png");
                    }
                }
                else
                {
                    // Nothing changed: no confirmation is needed, so the method resets to 0 and
                    // edit mode shows the plain update button.
                    IsUseConfirmMethod = false;
                    IsShowSlider = false;
                    RegistrationData.ConfirmMethod = 0;
                    if (InfoEdit)
                    {
                        BtnConfirmText = TranslateLabel.Get("ConfirmationUpdate");
                        BtnConfirmImage = string.Empty;
                    }
                }
                //ConfirmMethod
                if (RegistrationData.IsChangeMobilePhone && !RegistrationData.IsChangeEmail)
                {
                    // Only the phone changed, so SMS is used; in the example above, only the email
                    // changed, so email is used.
                    RegistrationData.ConfirmMethod = 0;
                }
                else if (!RegistrationData.IsChangeMobilePhone && RegistrationData.IsChangeEmail)
                {
                    RegistrationData.ConfirmMethod = 1;
                }
                // The pattern and length depend on the phone prefix, so bindings are refreshed
                // after every email or phone edit.
                OnPropertyChanged("MobilePattern");
                OnPropertyChanged("MobileMaxLength");
            }
            OnPropertyChanged("IsRequiredFields");
        }

        /// <summary>
        /// Read by bindings to enable the confirm button. It is true when the field for the chosen
        /// method is filled, plus the policy in registration or the change in edit mode. An
        /// unchanged edit is also enough.
        /// </summary>
        public bool IsRequiredFields
        {
            get
            {
                // Registration needs the policy accepted and a phone beyond the bare country code
                // for SMS, or a non-empty email for the email method.
                if (!InfoEdit)
                {
                    if (RegistrationData.ConfirmMethod == 0 && !string.IsNullOrEmpty(RemoveDefaultMobileCode(RegistrationData.MobilePhone ?? "")) && RegistrationData.AppceptPolicy)
                    {
                        return true;
                    }
                    else if (RegistrationData.ConfirmMethod == 1 && !string.IsNullOrEmpty(RegistrationData.Email) && RegistrationData.AppceptPolicy)
                    {
                        return true;
                    }
                }
                else
                {
                    // An edit with no change needs nothing more, since NextPage then only saves.
                    if (!RegistrationData.IsChangeMobilePhone && !RegistrationData.IsChangeEmail)
                    {
                        return true;
                    }
                    else if (RegistrationData.ConfirmMethod == 0 && !string.IsNullOrEmpty(RemoveDefaultMobileCode(RegistrationData.MobilePhone ?? "")) && RegistrationData.IsChangeMobilePhone)
                    {
                        return true;
                    }
                    else if (RegistrationData.ConfirmMethod == 1 && !string.IsNullOrEmpty(RegistrationData.Email) && RegistrationData.IsChangeEmail)
                    {
                        return true;
                    }
                }

                // Also covers ConfirmMethod values other than 0 and 1.
                return false;
            }
        }

        string defaultMobileCode;
        /// <summary>
        /// Held as "+" followed by the server's country code; it prefills empty phones and is
        /// stripped before emptiness and change checks.
        /// </summary>
        public string DefaultMobileCode
        {
            get
            {
                return defaultMobileCode;
            }

            set
            {
                SetProperty(ref defaultMobileCode, value);
                OnPropertyChanged("DefaultMobileCode");
            }
        }

        /// <summary>
        /// The phone without the country's default code, or as it is while that code is unknown
        /// (its request failed).
        /// </summary>
        string RemoveDefaultMobileCode(string phone)
        {
            // Replace removes every occurrence, not only a leading one; with "+44", a phone of
            // "+44" becomes "" and "+447700" becomes "7700".
            return string.IsNullOrEmpty(DefaultMobileCode) ? phone : phone.Replace(DefaultMobileCode, "");
        }

        /// <summary>
        /// The local limit applies when the phone starts with ThaiMobileCode or has no "+"; without
        /// the "+" and country digits it is two shorter. For example, a limit of 12 allows 10
        /// characters when the phone starts with "0".
        /// </summary>
        public int MobileMaxLength
        {
            get
            {
                // The length check guards the three-character Substring; phones of up to two
                // characters always get the foreign limit.
                if (RegistrationData != null && !string.IsNullOrEmpty(RegistrationData.MobilePhone) && RegistrationData.MobilePhone.Length > 2 && (RegistrationData.MobilePhone.Substring(0, 3) == ThaiMobileCode || RegistrationData.MobilePhone.Substring(0, 1) != "+"))
                {
                    if (RegistrationData.MobilePhone.Substring(0, 1) != "+")
                        return MaxThaiMobileDigit - 2;
                    else
                        return MaxThaiMobileDigit;
                }
                return MaxForeignMobileDigit;
            }
        }

        /// <summary>
        /// Built from the same prefix rule as MobileMaxLength. With MaxThaiMobileDigit 12, the
        /// local pattern accepts "+" and 11 digits or "0" and 9 digits, matching the 12 and 10
        /// lengths.
        /// </summary>
        public string MobilePattern
        {
            get
            {
                if (RegistrationData != null && !string.IsNullOrEmpty(RegistrationData.MobilePhone) && RegistrationData.MobilePhone.Length > 2 && (RegistrationData.MobilePhone.Substring(0, 3) == ThaiMobileCode || RegistrationData.MobilePhone.Substring(0, 1) != "+"))
                {
                    return "^((\\+[0-9]{[max]})|(0[0-9]{[nonplusmax]}))$".Replace("[max]", (MaxThaiMobileDigit - 1).ToString()).Replace("[nonplusmax]", (MaxThaiMobileDigit - 3).ToString());
                }

                // Foreign numbers allow "+" and up to max minus one digits; with 15 that is "+"
                // and 0 to 14 digits, so the total length never exceeds 15.
                return "^\\+[0-9]{0,[max]}$".Replace("[max]", (MaxForeignMobileDigit - 1).ToString());
            }
        }

        #endregion

        #region Api Call

        /// <summary>
        /// Loads the country's dialling code and length limits that the phone rules above depend
        /// on, then re-raises those bindings.
        /// </summary>
        public async Task GetDefaultMobileByCountry()
        {
            // A null country code is sent as an empty query value; the code is URL-escaped.
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken($"{API.BaseUrl}Register/GetDefaultMobileByCountry/?countryCode={Uri.EscapeDataString(RegistrationData.CountryCode ?? "")}", HttpMethod.Get, null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
            if (response != null && response.Content != null)
            {
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    ShowMessage(ToastNotificationType.Error, result, 5).ConfigureAwait(false);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var ret = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    var countryDefault = JsonConvert.DeserializeObject<CountryDefaultDTO>(ret);
                    // Only a 200 changes these values; a 400 or any other status leaves the
                    // earlier ones in place.
                    DefaultMobileCode = $"+{countryDefault.CountryPhoneCode}";
                    ThaiMobileCode = countryDefault.ThailandPhoneCode;
                    MaxThaiMobileDigit = countryDefault.MaxThaiPhoneDigit;
                    MaxForeignMobileDigit = countryDefault.MaxForeignPhoneDigit;
                    OnPropertyChanged("MobilePattern");
                    OnPropertyChanged("MobileMaxLength");
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Lifetime of the email confirmation, passed to the email page; it stays 0 until
        /// GetEmailExpiryDateMinutes succeeds.
        /// </summary>
        public double EmailExpiryDateMinutes { get; set; }

        /// <summary>
        /// Called only in registration before opening the email page. The body must be a bare JSON
        /// number.
        /// </summary>
        public async Task GetEmailExpiryDateMinutes()
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken($"{API.BaseUrl}Parameter/GetEmailExpiryDateMinutes", HttpMethod.Get, null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
            var optresult = string.Empty;
            if (response != null && response.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                optresult = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                EmailExpiryDateMinutes = JsonConvert.DeserializeObject<double>(optresult);
            }
            else
            {
                // On failure the property keeps its earlier value, and navigation still goes
                // ahead.
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        #endregion
    }
}
