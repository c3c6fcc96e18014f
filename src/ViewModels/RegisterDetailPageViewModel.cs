/*
 * Drives the registration step where the user picks a user code and password. Each field has an
 * unfocus command that runs its check under a loading dialog. The server checks the user code and
 * the password format, and the confirmation is compared locally. Each check sets a Valid flag, a
 * success or error image and an IsShow flag that reveals the image. Initial must run first: it
 * keeps only the profile code from the previous step and loads the password policy for it.
 * NextPage then has the server validate the whole registration and moves to the profile page only
 * when that and all three flags pass.
 */
using PELROBEX.DTO;
using PELROBEX.Views;
using System.Threading.Tasks;
using System;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using System.Net.Http;
using Newtonsoft.Json;
using SS.Xamarin.Helpers;
using System.Net;
using PELROBEX.DTO.DTOs;
using XLabs;

namespace PELROBEX.ViewModels
{
    public class RegisterDetailPageViewModel : ViewModelBase
    {

        /// <summary>
        /// Holds what the user types, and is sent whole to the server checks. Initial replaces it,
        /// so anything set before Initial is lost except the profile code.
        /// </summary>
        private PELROBEX.DTOs.RegisterDTO registrationData;
        private PasswordPolicyDTO passwordPolicy;
        private bool isValid;
        private string policy;

        /// <summary>
        /// All three images start as the error image, so a field looks invalid until its own check
        /// succeeds.
        /// </summary>
        private ImageSource imageValidUserCode = ImageSource.FromResource("PELROBEX.Images.error.png");
        private ImageSource imageValidPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
        private ImageSource imageValidConfirmPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
        /// <summary>
        /// Each of these stays false until its check first runs, which keeps the status images
        /// hidden while a field is untouched.
        /// </summary>
        private bool isShowUserCode;
        private bool isShowPassword;
        private bool isShowConfirmPassword;
        /// <summary>
        /// These start false, so NextPage cannot proceed unless every field has been checked with a
        /// positive result.
        /// </summary>
        private bool validUserCode;
        private bool validPassword;
        private bool validConfirmPassword;

        /// <summary>
        /// The view binds these to the entries' unfocus events; each one runs the matching check
        /// for its field.
        /// </summary>
        public RelayCommand<bool> UserCodeUnFocusCommand { get; private set; }
        public RelayCommand<bool> PasswordUnFocusCommand { get; private set; }
        public RelayCommand<bool> ConfirmPasswordUnFocusCommand { get; private set; }

        public PELROBEX.DTOs.RegisterDTO RegistrationData
        {
            get => registrationData;
            set
            {
                SetProperty(ref registrationData, value);
                OnPropertyChanged(nameof(RegistrationData));
            }
        }

        public PasswordPolicyDTO PasswordPolicy
        {
            get => passwordPolicy;
            set
            {
                SetProperty(ref passwordPolicy, value);
                OnPropertyChanged(nameof(PasswordPolicy));
            }
        }
        /// <summary>
        /// Set only by CheckValid and CheckValidationRegister, from the server's verdict on the
        /// whole registration.
        /// </summary>
        public bool IsValid
        {
            get => isValid;

            set { SetProperty(ref isValid, value); OnPropertyChanged(nameof(IsValid)); }
        }

        public RegisterDetailPageViewModel()
        {
            UserCodeUnFocusCommand = new RelayCommand<bool>(I =>
            {
                UserCodeUnFocus(I);
            });
            PasswordUnFocusCommand = new RelayCommand<bool>(I =>
            {
                PasswordUnFocus(I);
            });
            ConfirmPasswordUnFocusCommand = new RelayCommand<bool>(I =>
            {
                ConfirmPasswordUnFocus(I);
            });

            // Gives bindings a non-null object before Initial runs.
            RegistrationData = new PELROBEX.DTOs.RegisterDTO();
            NavBarDetail.IsShowBack = true;
        }
        private async void UserCodeUnFocus(bool isFocus)
        {
            using (Dialogs.Loading("", null, null, true, Acr.UserDialogs.MaskType.None))
            {
                await CheckDuplicateUserCode().ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Password and confirmation are checked in this order because a new password can make an
        /// existing confirmation match or stop matching.
        /// </summary>
        private async void PasswordUnFocus(bool isFocus)
        {

            using (Dialogs.Loading("", null, null, true, Acr.UserDialogs.MaskType.None))
            {
                await CheckFormatPassword().ConfigureAwait(true);
                await CheckConfirmPassword().ConfigureAwait(true);
            }
        }
        /// <summary>
        /// Compares locally with no request, but shows the same loading dialog as the other fields.
        /// </summary>
        private async void ConfirmPasswordUnFocus(bool isFocus)
        {
            using (Dialogs.Loading("", null, null, true, Acr.UserDialogs.MaskType.None))
            {
                await CheckConfirmPassword();
            }
        }
        /// <summary>
        /// Order matters here: the profile code must be copied before GetPasswordPolicy, which
        /// sends it in the query string.
        /// </summary>
        public async Task Initial(string navbarTitle, PELROBEX.DTOs.RegisterDTO registerdto)
        {
            NavBarDetail.Title = navbarTitle;
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            // Only ProfileCode is taken from the caller's object, so this page starts with empty
            // user code and password fields.
            RegistrationData = new PELROBEX.DTOs.RegisterDTO();
            RegistrationData.ProfileCode = registerdto.ProfileCode;

            await GetPasswordPolicy();
        }

        public Command NextPage
        {
            get => new Command(async () =>
            {
                // The server check runs every time, even when a local flag is already false.
                await CheckValid();
                // Proceeds only when the server accepted the registration and all three field
                // checks passed.
                if (IsValid && ValidUserCode && ValidPassword && ValidConfirmPassword)
                {
                    // The same RegistrationData instance, now holding user code and password, is
                    // handed to the profile page.
                    Navigate(new NavigationPage((Page)ViewFactory.CreatePage<RegisterProfilePageViewModel, RegisterProfilePage>((viewModel, view) =>
                   {
                       viewModel.Initial(RegistrationData, false);
                   })));
                }
            });
        }

        /// <summary>
        /// Empty required fields are reported locally with a warning and no request is sent;
        /// otherwise the server decides.
        /// </summary>
        public async Task CheckValid()
        {
            // Validate Value 
            if (String.IsNullOrEmpty(RegistrationData.UserCode) || String.IsNullOrEmpty(RegistrationData.Password)
                    || String.IsNullOrEmpty(RegistrationData.ConfirmPassword))
            {
                ShowMessage(SS.Xamarin.ToastNotificationType.Warning, TranslateLabel.Get("RequiredFields"));
                IsValid = false;
            }
            else
            {
                using (Dialogs.Loading("", null, null, true, Acr.UserDialogs.MaskType.None))
                {
                    await CheckValidationRegister().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// IsValid is reset first, so a null response or any status other than 200 or 400 leaves it
        /// false.
        /// </summary>
        public async Task CheckValidationRegister()
        {
            string queryValidation = API.BaseUrl + "Register/PostCheckValidationRegister";
            IsValid = false;

            HttpResponseMessage result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(queryValidation, HttpMethod.Post, RegistrationData, Settings.CurrentUserLanguage)
                                                        .ConfigureAwait(false);
            if (result != null && result.Content != null)
            {
                // A 400 carries a readable reason in its body, which is shown to the user as is.
                if (result.StatusCode == HttpStatusCode.BadRequest)
                {
                    var message = await result.Content.ReadAsStringAsync();
                    ShowMessage(SS.Xamarin.ToastNotificationType.Error, message);
                    IsValid = false;
                }
                else if (result.StatusCode == HttpStatusCode.OK)
                {
                    IsValid = true;
                }
            }
            else
            {
                // A missing response leaves the user with only a generic error.
                ShowMessage(SS.Xamarin.ToastNotificationType.Error, TranslateLabel.Get("Error"));
            }
        }

        /// <summary>
        /// The policy object is replaced before the request, so bindings see an empty policy if the
        /// request fails.
        /// </summary>
        public async Task GetPasswordPolicy()
        {
            PasswordPolicy = new PasswordPolicyDTO();
            // A null profile code is sent as an empty value instead of failing the escape call.
            var result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + $"Register/GetPasswordPolicy/?profileCode={Uri.EscapeDataString(RegistrationData.ProfileCode ?? "")}", HttpMethod.Get, null, Settings.CurrentUserLanguage)
                                                        .ConfigureAwait(false);
            string responseString = string.Empty;
            if (result != null && result.Content != null && result.StatusCode == HttpStatusCode.OK)
            {
                responseString = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                PasswordPolicy = JsonConvert.DeserializeObject<PasswordPolicyDTO>(responseString);
                // Each message is added on its own line, after whatever text Policy already holds;
                // for example, from null with messages "A" and "B" the text becomes "A\nB\n",
                // because concatenating null adds nothing.
                foreach (var item in PasswordPolicy.PolicyMessage)
                {
                    Policy = Policy + item + "\n";
                }
            }
            else
            {
                ShowMessage(SS.Xamarin.ToastNotificationType.Error, TranslateLabel.Get("Error"));
            }
        }

        public string Policy
        {
            get => policy;

            set { SetProperty(ref policy, value); OnPropertyChanged(nameof(Policy)); }
        }

        public ImageSource ImageValidUserCode { get => imageValidUserCode; set { SetProperty(ref imageValidUserCode, value); OnPropertyChanged(nameof(ImageValidUserCode)); } }
        public ImageSource ImageValidPassword { get => imageValidPassword; set { SetProperty(ref imageValidPassword, value); OnPropertyChanged(nameof(ImageValidPassword)); } }
        public ImageSource ImageValidConfirmPassword { get => imageValidConfirmPassword; set { SetProperty(ref imageValidConfirmPassword, value); OnPropertyChanged(nameof(ImageValidConfirmPassword)); } }

        public bool IsShowUserCode { get => isShowUserCode; set { SetProperty(ref isShowUserCode, value); OnPropertyChanged(nameof(IsShowUserCode)); } }
        public bool IsShowPassword { get => isShowPassword; set { SetProperty(ref isShowPassword, value); OnPropertyChanged(nameof(IsShowPassword)); } }
        public bool IsShowConfirmPassword { get => isShowConfirmPassword; set { SetProperty(ref isShowConfirmPassword, value); OnPropertyChanged(nameof(IsShowConfirmPassword)); } }

        /// <summary>
        /// These also raise IsRequiredFields, which is computed from all three and has no setter of
        /// its own to notify.
        /// </summary>
        public bool ValidUserCode { get => validUserCode; set { SetProperty(ref validUserCode, value); OnPropertyChanged(nameof(ValidUserCode)); OnPropertyChanged(nameof(IsRequiredFields)); } }
        public bool ValidPassword { get => validPassword; set { SetProperty(ref validPassword, value); OnPropertyChanged(nameof(ValidPassword)); OnPropertyChanged(nameof(IsRequiredFields)); } }
        public bool ValidConfirmPassword { get => validConfirmPassword; set { SetProperty(ref validConfirmPassword, value); OnPropertyChanged(nameof(ValidConfirmPassword)); OnPropertyChanged(nameof(IsRequiredFields)); } }

        public async Task CheckDuplicateUserCode()
        {
            // Set before any early exit, so the status image appears even when the field was left
            // empty.
            IsShowUserCode = true;
            // An empty code is marked invalid without asking the server.
            if (!String.IsNullOrEmpty(RegistrationData.UserCode))
            {
                var result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + $"Register/GetCheckDuplicateUserCode/?userCode={Uri.EscapeDataString(RegistrationData.UserCode ?? "")}", HttpMethod.Get, null, Settings.CurrentUserLanguage).ConfigureAwait(true);
                string responseString = string.Empty;
                if (result != null && result.Content != null)
                {
                    // A 400 clears the flag but leaves the image as it was; only a 200 updates the
                    // image.
                    if (result.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var message = await result.Content.ReadAsStringAsync();
                        ShowMessage(SS.Xamarin.ToastNotificationType.Error, message);
                        ValidUserCode = false;
                    }
                    else if (result.StatusCode == HttpStatusCode.OK)
                    {
                        responseString = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // The body is a JSON boolean; true means the code is free to use.
                        ValidUserCode = JsonConvert.DeserializeObject<bool>(responseString);

                        if (ValidUserCode)
                        {
                            ImageValidUserCode = ImageSource.FromResource("PELROBEX.Images.success.png");
                        }
                        else
                        {
                            // The translated text has a {UserName} placeholder that is filled with
                            // the rejected code.
                            ShowMessage(SS.Xamarin.ToastNotificationType.Error, TranslateLabel.Get("DupplicatedUserCode").Replace("{UserName}", RegistrationData.UserCode));
                            ImageValidUserCode = ImageSource.FromResource("PELROBEX.Images.error.png");
                        }
                    }
                }
                else
                {
                    // A missing response shows a generic error and keeps the previous flag and
                    // image.
                    ShowMessage(SS.Xamarin.ToastNotificationType.Error, TranslateLabel.Get("Error"));
                }
            }
            else
            {
                ImageValidUserCode = ImageSource.FromResource("PELROBEX.Images.error.png");
                ValidUserCode = false;
            }
        }

        /// <summary>
        /// Follows the same pattern as the user code check, but posts the whole registration so the
        /// server can judge the password.
        /// </summary>
        public async Task CheckFormatPassword()
        {
            IsShowPassword = true;
            if (!String.IsNullOrEmpty(RegistrationData.Password))
            {
                var result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Register/PostCheckFormatPassword", HttpMethod.Post, RegistrationData, Settings.CurrentUserLanguage).ConfigureAwait(true);
                string responseString = string.Empty;
                if (result != null && result.Content != null)
                {
                    if (result.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var message = await result.Content.ReadAsStringAsync();
                        ShowMessage(SS.Xamarin.ToastNotificationType.Error, message);
                        ValidPassword = false;
                    }
                    else if (result.StatusCode == HttpStatusCode.OK)
                    {
                        responseString = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
                        // A 200 body of true accepts the format; false shows the format message
                        // and the error image.
                        ValidPassword = JsonConvert.DeserializeObject<bool>(responseString);
                        if (ValidPassword)
                        {
                            ImageValidPassword = ImageSource.FromResource("PELROBEX.Images.success.png");
                        }
                        else
                        {
                            ShowMessage(SS.Xamarin.ToastNotificationType.Error, TranslateLabel.Get("InvalidPasswordFormat"));
                            ImageValidPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
                        }
                    }
                }
                else
                {
                    ShowMessage(SS.Xamarin.ToastNotificationType.Error, TranslateLabel.Get("Error"));
                }
            }
            else
            {
                // An empty password is marked invalid locally, with no request sent.
                ValidPassword = false;
                ImageValidPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
            }
        }

        /// <summary>
        /// A purely local check with no request; the result depends on the current password, so it
        /// is run again whenever the password changes.
        /// </summary>
        public async Task CheckConfirmPassword()
        {
            IsShowConfirmPassword = true;
            if (!String.IsNullOrEmpty(RegistrationData.ConfirmPassword))
            {
                // Ordinal comparison is case-sensitive, so "Abc1" and "abc1" do not match.
                if (String.Equals(RegistrationData.Password ?? "", RegistrationData.ConfirmPassword ?? "", StringComparison.Ordinal))
                {
                    ImageValidConfirmPassword = ImageSource.FromResource("PELROBEX.Images.success.png");
                    ValidConfirmPassword = true;
                }
                else
                {
                    ImageValidConfirmPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
                    ShowMessage(SS.Xamarin.ToastNotificationType.Error, TranslateLabel.Get("InvalidConfirmPassword"));
                    ValidConfirmPassword = false;
                }
            }
            else
            {
                // An empty confirmation is marked invalid quietly, with no message shown.
                ImageValidConfirmPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
                ValidConfirmPassword = false;
            }

        }

        /// <summary>
        /// True only when all three field flags are true; it does not include the server result
        /// held in IsValid.
        /// </summary>
        public bool IsRequiredFields
        {
            get
            {
                if (ValidUserCode && ValidPassword && ValidConfirmPassword)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
