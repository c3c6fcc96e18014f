/*
 * Runs a change-password screen whose text fields are bound into a shared ChangePasswordDTO. When
 * a field loses focus, its command checks that field and sets a flag and an icon for it: the old
 * password and the new password's format are checked by the server, and the confirmation is
 * compared locally. IsRequiredFields combines the three flags. The Confirm command first checks
 * that no field is empty, then sends all three values to the server's change endpoint; on an OK
 * reply it sets IsValid and leaves the page. The constructor starts loading the password policy,
 * whose messages are joined into Policy, one per line.
 */
using PELROBEX.Controls;
using PELROBEX.Models;
using PELROBEX.Views;
using SS.Xamarin;
using SS.Xamarin.Helpers;
using System.Net;
using XLabs.Forms.Mvvm;
using PELROBEX.DTO;
using Xamarin.Forms;
using System.Net.Http;
using PELROBEX.DTO.DTOs;
using System.Threading.Tasks;
using Acr.UserDialogs;
using System;
using Newtonsoft.Json;
using XLabs;

namespace PELROBEX.ViewModels
{
    public class ChangePasswordPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared by every check below, which read the values the bound entries write into it.
        /// </summary>
        ChangePasswordDTO changePasswordDTO;
        /// <summary>
        /// Each of these commands passes a bool through to its handler, and the handlers do not
        /// read it.
        /// </summary>
        public RelayCommand<bool> OldPasswordUnFocusCommand { get; private set; }
        public RelayCommand<bool> NewPasswordUnFocusCommand { get; private set; }
        public RelayCommand<bool> ConfirmNewPasswordUnFocusCommand { get; private set; }
        public ChangePasswordDTO ChangePasswordDTO
        {
            get { return changePasswordDTO; }
            set { SetProperty(ref changePasswordDTO, value); OnPropertyChanged(); }
        }

        public ChangePasswordPageViewModel()
        {
            OldPasswordUnFocusCommand = new RelayCommand<bool>((I) => OldPasswordUnFocus(I));
            NewPasswordUnFocusCommand = new RelayCommand<bool>((I) => NewPasswordUnFocus(I));
            ConfirmNewPasswordUnFocusCommand = new RelayCommand<bool>((I) => ConfirmNewPasswordUnFocus(I));
            ChangePasswordDTO = new ChangePasswordDTO();
            NavBarDetail.Title = TranslateLabel.Get("ChangePassword");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowBack = true;
            NavBarDetail.IsShowIcon = false;
            // Not awaited, so the constructor returns before the policy arrives; PasswordPolicy
            // and Policy fill in later and reach the view through change notification.
            GetPasswordPolicy();
        }

        /// <summary>
        /// Starts false and is set only by CheckValid and Confirm, which the Confirm command reads
        /// right after awaiting CheckValid.
        /// </summary>
        bool isValid = false;
        public bool IsValid
        {
            get { return isValid; }
            set { SetProperty(ref isValid, value); OnPropertyChanged(); }
        }
        public Command ConfirmCommand
        {
            get
            {
                // Each read of ConfirmCommand builds a new Command around the same lambda.
                return new Command(async () =>
                {
                    await CheckValid();
                    // IsValid is set only when the server has checked all three fields and changed the
                    // password; the fields' own checks may not have run yet when Confirm is tapped.
                    if (IsValid)
                    {
                        // In the forced-change flow the flag is cleared and the app root is
                        // replaced by a new MainPage, instead of popping back to a previous page.
                        if (App.UserAccount.IsForceChangePassword)
                        {
                            App.UserAccount.IsForceChangePassword = false;
                            Application.Current.MainPage = new MainPage(true, false, false);
                        }
                        else
                        {
                            Navigation.PopAsync(true);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Checks only that the three fields are filled in locally; the old-password, format and
        /// match rules are left to the server call in Confirm. If any field is null or empty, a
        /// warning is shown, IsValid becomes false and no request is sent.
        /// </summary>
        public async Task CheckValid()
        {
            if (string.IsNullOrEmpty(ChangePasswordDTO.OldPassword) || string.IsNullOrEmpty(ChangePasswordDTO.Password) || string.IsNullOrEmpty(ChangePasswordDTO.ConfirmPassword))
            {
                await ShowMessage(ToastNotificationType.Warning, TranslateLabel.Get("PleaseInputRequiredField"), 5).ConfigureAwait(false);
                IsValid = false;
            }
            else
            {
                await Confirm().ConfigureAwait(false);
            }
        }
        public async Task Confirm()
        {
            // Each value is escaped with EscapeDataString before it goes into the query string, so
            // characters such as '&' or '=' in a password cannot split the parameters.
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken($"{API.BaseUrl}MyInformation/GetChangePassword?oldPassword={Uri.EscapeDataString(ChangePasswordDTO.OldPassword ?? "")}&password={Uri.EscapeDataString(ChangePasswordDTO.Password ?? "")}&confirmPassword={Uri.EscapeDataString(ChangePasswordDTO.ConfirmPassword ?? "")}", HttpMethod.Get, null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(true);
            if (response != null && response.Content != null)
            {
                // A 400 reply's body is shown as the error text as it stands, and a 200 reply's
                // body as the success text; any other status matches neither branch, so no message
                // is shown and IsValid keeps its previous value.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var messageError = await response.Content.ReadAsStringAsync();
                    ShowMessage(ToastNotificationType.Error, messageError, 5).ConfigureAwait(false);
                    IsValid = false;
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {
                    var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    ShowMessage(ToastNotificationType.Success, result, 5).ConfigureAwait(false);
                    IsValid = true;
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Backing field for ValidConfirmNewPassword, declared apart from the property.
        /// </summary>
        bool validConfirmNewPassword;

        /// <summary>
        /// Derived, with no backing field; each of the three flag setters raises "IsRequiredFields"
        /// so bindings on it re-read it whenever one flag changes.
        /// </summary>
        public bool IsRequiredFields
        {
            get { return ValidOldPassword && ValidNewPassword && ValidConfirmNewPassword; }
        }

        /// <summary>
        /// Every field icon starts as the error image, so an untouched field shows as not yet
        /// valid.
        /// </summary>
        ImageSource imageValidOldPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
        public ImageSource ImageValidOldPassword
        {
            get { return imageValidOldPassword; }
            set { SetProperty(ref imageValidOldPassword, value); OnPropertyChanged(); }
        }

        ImageSource imageValidNewPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
        public ImageSource ImageValidNewPassword
        {
            get { return imageValidNewPassword; }
            set { SetProperty(ref imageValidNewPassword, value); OnPropertyChanged(); }
        }

        ImageSource imageValidConfirmNewPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
        public ImageSource ImageValidConfirmNewPassword
        {
            get { return imageValidConfirmNewPassword; }
            set { SetProperty(ref imageValidConfirmNewPassword, value); OnPropertyChanged(); }
        }

        bool validOldPassword;
        public bool ValidOldPassword
        {
            get { return validOldPassword; }
            // Raising IsRequiredFields here as well as ValidOldPassword keeps the combined value
            // current in the view.
            set { SetProperty(ref validOldPassword, value); OnPropertyChanged(); OnPropertyChanged("IsRequiredFields"); }
        }

        bool validNewPassword;
        public bool ValidNewPassword
        {
            get { return validNewPassword; }
            set { SetProperty(ref validNewPassword, value); OnPropertyChanged(); OnPropertyChanged("IsRequiredFields"); }
        }

        public bool ValidConfirmNewPassword
        {
            get { return validConfirmNewPassword; }
            set { SetProperty(ref validConfirmNewPassword, value); OnPropertyChanged(); OnPropertyChanged("IsRequiredFields"); }
        }

        /// <summary>
        /// async void because it runs from a command delegate; the loading mask stays up until the
        /// server check completes and the using block disposes it.
        /// </summary>
        async void OldPasswordUnFocus(bool isFocus)
        {
            using (Dialogs.Loading("", null, null, true, MaskType.Black))
            {
                await CheckOldPassword().ConfigureAwait(false);
            }
        }

        async void NewPasswordUnFocus(bool isFocus)
        {
            using (Dialogs.Loading("", null, null, true, MaskType.Black))
            {
                // Both checks start before either is awaited, so they run together. The
                // confirmation is checked again here because changing the new password can break a
                // match: with "abc" in both fields the confirmation is valid, but after the new
                // password becomes "abcd" it is flagged invalid.
                var getCheckFormat = CheckFormatNewPassword();
                var getCheckConfirmPassword = CheckConfirmNewPassword();
                await Task.WhenAll(getCheckFormat, getCheckConfirmPassword);
            }
        }

        async void ConfirmNewPasswordUnFocus(bool isFocus)
        {
            using (Dialogs.Loading("", null, null, true, MaskType.Black))
            {
                await CheckConfirmNewPassword();
            }
        }

        /// <summary>
        /// An empty field skips the request and marks the old password invalid. On a 200 reply the
        /// body is read as a JSON bool, so "true" sets the success icon and "false" the error icon.
        /// </summary>
        public async Task CheckOldPassword()
        {
            if (!string.IsNullOrEmpty(ChangePasswordDTO.OldPassword))
            {
                var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken($"{API.BaseUrl}MyInformation/GetCheckOldPassword/?oldPassword={Uri.EscapeDataString(ChangePasswordDTO.OldPassword ?? "")}", HttpMethod.Get, null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(true);
                string result = string.Empty;
                if (response != null && response.Content != null)
                {
                    if (response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var messageError = await response.Content.ReadAsStringAsync();
                        ShowMessage(ToastNotificationType.Error, messageError, 5).ConfigureAwait(false);
                        ImageValidOldPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
                        ValidOldPassword = false;
                    }
                    else if (response.StatusCode == HttpStatusCode.OK)
                    {
                        result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        ValidOldPassword = JsonConvert.DeserializeObject<bool>(result);
                        if (ValidOldPassword)
                        {
                            ImageValidOldPassword = ImageSource.FromResource("PELROBEX.Images.success.png");
                        }
                        else
                        {
                            ImageValidOldPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
                        }
                    }
                }
                else
                {
                    // With no response or no content, only a generic error is shown; the flag and
                    // icon keep their previous values.
                    ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                }
            }
            else
            {
                ImageValidOldPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
                ValidOldPassword = false;
            }
        }

        /// <summary>
        /// Follows the same pattern as CheckOldPassword. One difference: a 200 reply of "false"
        /// carries no text, so the translated InvalidPasswordFormat message is shown instead.
        /// </summary>
        public async Task CheckFormatNewPassword()
        {
            if (!string.IsNullOrEmpty(ChangePasswordDTO.Password))
            {
                var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken($"{API.BaseUrl}MyInformation/GetCheckFormatPassword/?password={Uri.EscapeDataString(ChangePasswordDTO.Password ?? "")}", HttpMethod.Get, null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(false);
                string result = string.Empty;
                if (response != null && response.Content != null)
                {
                    if (response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var messageError = await response.Content.ReadAsStringAsync();
                        ShowMessage(ToastNotificationType.Error, messageError, 5).ConfigureAwait(false);
                        ImageValidNewPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
                        ValidNewPassword = false;
                    }
                    else if (response.StatusCode == HttpStatusCode.OK)
                    {
                        result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        ValidNewPassword = JsonConvert.DeserializeObject<bool>(result);
                        if (ValidNewPassword)
                        {
                            ImageValidNewPassword = ImageSource.FromResource("PELROBEX.Images.success.png");
                        }
                        else
                        {
                            ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("InvalidPasswordFormat"), 5).ConfigureAwait(false);
                            ImageValidNewPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
                        }
                    }
                }
                else
                {
                    ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                }
            }
            else
            {
                ImageValidNewPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
                ValidNewPassword = false;
            }
        }

        /// <summary>
        /// Purely local, with no server call. The ordinal comparison is case-sensitive, so "Abc"
        /// and "abc" do not match and are flagged invalid.
        /// </summary>
        public async Task CheckConfirmNewPassword()
        {
            if (!string.IsNullOrEmpty(ChangePasswordDTO.ConfirmPassword))
            {
                if (string.Equals((ChangePasswordDTO.Password ?? ""), (ChangePasswordDTO.ConfirmPassword ?? ""), System.StringComparison.Ordinal))
                {
                    ImageValidConfirmNewPassword = ImageSource.FromResource("PELROBEX.Images.success.png");
                    ValidConfirmNewPassword = true;
                }
                else
                {
                    ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("InvalidConfirmPassword"), 5).ConfigureAwait(false);
                    ImageValidConfirmNewPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
                    ValidConfirmNewPassword = false;
                }
            }
            else
            {
                ImageValidConfirmNewPassword = ImageSource.FromResource("PELROBEX.Images.error.png");
                ValidConfirmNewPassword = false;
            }
        }
        private PasswordPolicyDTO passwordPolicy;
        public PasswordPolicyDTO PasswordPolicy
        {
            get { return passwordPolicy; }
            set { SetProperty(ref passwordPolicy, value); OnPropertyChanged(); }
        }

        public async Task GetPasswordPolicy()
        {
            // Reset to an empty object before the request, so bindings see a non-null policy while
            // it loads; on a failed request it stays empty.
            PasswordPolicy = new PasswordPolicyDTO();
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken($"{API.BaseUrl}MyInformation/GetPasswordPolicyByUserCode/", HttpMethod.Get, null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage, "application/json").ConfigureAwait(true);
            string result = string.Empty;
            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                result = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                PasswordPolicy = JsonConvert.DeserializeObject<PasswordPolicyDTO>(result);
                // Deserializing a body of "null" yields null, which this check skips.
                if (PasswordPolicy != null)
                {
                    // Each message is appended with a trailing newline; Policy starts null, and
                    // null concatenated with a string gives that string, so ["8 chars", "1 digit"]
                    // becomes "8 chars\n1 digit\n". Each call appends to whatever Policy already
                    // holds.
                    foreach (var value in PasswordPolicy.PolicyMessage)
                    {
                        Policy = Policy + value + '\n';
                    }
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        string policy;
        public string Policy
        {
            get { return policy; }
            set { SetProperty(ref policy, value); OnPropertyChanged(); }
        }

    }
}
