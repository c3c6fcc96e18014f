/*
 * Drives the sign-in screen. LoginClick checks that a user code and password were entered, Login
 * posts the credentials as a form-encoded token request, and the server's answer is copied into
 * UserLogin. When the answer grants auction permission, OpenPopupPolicy shows the policy text and
 * the flow waits until PolicyCommand receives a true value; otherwise LoginContinue runs at once.
 * LoginContinue reads ReturnStatus to pick the change-password page or the main page. InitialUser
 * turns UserLogin into App.UserAccount, push-topic subscriptions and the request token. Every step
 * reads and writes the one UserLogin object, so the steps must run in that order.
 */
using PELROBEX.DTO.DTOs;
using PELROBEX.Views;
using Acr.UserDialogs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using XLabs.Ioc;
using SS.Xamarin.Services;
using SS.Xamarin.Helpers;
using System.Linq;
using PELROBEX.DTO;
using XLabs;

namespace PELROBEX.ViewModels
{
    public class LoginPageViewModel : ViewModelBase
    {
        private UserLoginDTO userLogin;
        public RelayCommand<bool> RequiredFieldsUnFocusCommand { get; private set; }
        public UserLoginDTO UserLogin { get { return userLogin; } set { SetProperty(ref userLogin, value); OnPropertyChanged(nameof(UserLogin)); } }

        public bool IsFromUnauthorized { get; set; }
        private Xamarin.Forms.Page RedirectPage { get; set; }
        public void SetRedirectPage(Page pg) => RedirectPage = pg;
        private string registerPolicy = string.Empty;
        public LoginPageViewModel()
        {
            RequiredFieldsUnFocusCommand = new RelayCommand<bool>(I => RequiredFieldsUnFocus(I));
            UserLogin = new UserLoginDTO();
            // The token request is a password grant, so grant_type is fixed once here and goes out
            // with every Login post of this object.
            UserLogin.grant_type = "password";
            // The flag is raised before the task starts, so a later check of the same flag skips
            // the load. LoadConfiguration is not awaited, so the constructor returns before it
            // finishes.
            if (!IsLoadConfigure)
            {
                IsLoadConfigure = true;
                Task.Run(async () =>
                {
                    await LoadConfiguration();
                });

            }

        }

        /// <summary>
        /// The focus flag is ignored. The only effect is a change notice for IsRequiredFields, so
        /// bindings re-read it when a field loses focus.
        /// </summary>
        async void RequiredFieldsUnFocus(bool isFocus)
        {
            OnPropertyChanged(nameof(IsRequiredFields));
        }

        public Command Register
        {
            get
            {
                return new Command(() =>
                {
                    Navigate(new NavigationPage(ViewFactory.CreatePage<RegisterPageViewModel, RegisterPage>()));
                });
            }
        }
        public Command ForgetPassword
        {
            get
            {
                return new Command(() =>
                {
                    Navigate(new NavigationPage(ViewFactory.CreatePage<ForgetPasswordPageViewModel, ForgetPasswordPage>()));
                });
            }
        }

        public bool AcceptPolicy { get; set; }
        public Command PolicyCommand
        {
            get
            {
                // The parameter arrives as a string. Only a non-empty value that
                // TypeConverter.ToBoolean reads as true resumes the login. Any other value leaves
                // the token cleared and App.UserAccount untouched.
                return new Command<string>(async (dto) =>
               {
                   if (!string.IsNullOrEmpty(dto) && TypeConverter.ToBoolean(dto))
                   {
                       await LoginContinue();

                   }
               });
            }
        }

        public string RegisterPolicy
        {
            get
            {
                return registerPolicy;
            }
            set
            {
                registerPolicy = value;
                OnPropertyChanged(nameof(RegisterPolicy));
            }
        }


        public Command LoginClick
        {
            get
            {
                return new Command(async () =>
                {
                    bool valid = IsRequiredFields;
                    if (valid)
                        valid = await CheckValid().ConfigureAwait(false);
                    if (valid)
                    {
                        // The token request carries UserName, so the typed user code is copied
                        // into it. ReturnStatus is reset to 0 so that a failed request leaves no
                        // stale status. LoginContinue acts only on 1, 5 or 6, so a status of 0
                        // just hides the loading dialog.
                        UserLogin.UserName = UserLogin.UserCode;
                        UserLogin.ReturnStatus = 0;
                        HttpClientExtension.Token = null;
                        Dialogs.ShowLoading();
                        await Task.Delay(300);
                        await Login();

                        // A user with auction permission must accept the policy first.
                        // OpenPopupPolicy only opens the popup, and PolicyCommand continues the
                        // login later.
                        if (UserLogin != null && UserLogin.HasAuctionPermission)
                        {
                            await OpenPopupPolicy();
                        }
                        else
                        {
                           await LoginContinue();
                        }

                        Dialogs.HideLoading();
                    }
                });
            }
        }

        /// <summary>
        /// A 400 reply is read as a UserLoginDTO and its error text is shown. A 200 reply has its
        /// fields copied onto the existing UserLogin instead of replacing it, so the typed
        /// UserCode, CompanyCode and Password stay for InitialUser. Any other status changes
        /// nothing.
        /// </summary>
        public async Task Login()
        {
            HttpResponseMessage response = await HttpClientExtension.SendAsyncWithToken(HttpClientExtension.HttpClientInstance, DTO.API.BaseUrlToken,
                    HttpMethod.Post, UserLogin, Settings.CurrentUserLanguage, "application/x-www-form-urlencoded").ConfigureAwait(false);

            if (response != null && response.Content != null)
            {
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    var err = JsonConvert.DeserializeObject<UserLoginDTO>(await response.Content.ReadAsStringAsync());
                    ShowMessage(SS.Xamarin.ToastNotificationType.Error, err.error, 5);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    var userObj = JsonConvert.DeserializeObject<UserLoginDTO>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                    UserLogin.access_token = userObj.access_token;
                    UserLogin.Email = userObj.Email;
                    UserLogin.Message = userObj.Message;
                    UserLogin.ReturnStatus = userObj.ReturnStatus;
                    UserLogin.UserName = userObj.UserName;
                    UserLogin.error = userObj.error;
                    UserLogin.BuyerCode = userObj.BuyerCode;
                    UserLogin.SellerCode = userObj.SellerCode;
                    UserLogin.HasAuctionPermission = userObj.HasAuctionPermission;
                    UserLogin.IsMainAccount = userObj.IsMainAccount;
                    UserLogin.profileCodeString = userObj.profileCodeString;
                    // The comma-separated codes become a list: "90,91" gives ["90","91"]. A null
                    // string leaves ProfileCode null, which InitialUser checks before adding
                    // topics.
                    UserLogin.ProfileCode = userObj.profileCodeString?.Split(',').ToList();

                }
            }
            else
            {
                ShowMessage(SS.Xamarin.ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Nothing opens when the current detail page is not a LoginPage. The method awaits
        /// nothing, so it completes synchronously.
        /// </summary>
        public async Task OpenPopupPolicy()
        {
            NavigationPage page = (Application.Current.MainPage as MainPage).Detail as NavigationPage;
            
            // The translated text holds literal backslash-n pairs, and these are turned into real
            // line breaks before display.
            RegisterPolicy = TranslateLabel.Get("RegisterPolicy").Replace(@"\n", Environment.NewLine);
                                                     
               

            if (page.CurrentPage is LoginPage)
            {
                ((LoginPage)page.CurrentPage).OnOpenPopup();
            }

        }

        /// <summary>
        /// Statuses 5 and 6 set up the user, mark a forced password change and open the
        /// change-password page. Status 1 sets up the user and replaces the main page. Any other
        /// status only hides the loading dialog, so the login screen stays.
        /// </summary>
        public async Task LoginContinue()
        {
            if (UserLogin.ReturnStatus == 5 || UserLogin.ReturnStatus == 6)
            {
                await InitialUser();

                App.UserAccount.IsForceChangePassword = true;
                Dialogs.HideLoading();
                ShowMessage(SS.Xamarin.ToastNotificationType.Success, UserLogin.Message, 5);
                Navigate(new NavigationPage(ViewFactory.CreatePage<ChangePasswordPageViewModel, ChangePasswordPage>()));
            
            }
            else
            if (UserLogin != null && UserLogin.ReturnStatus == 1)
            {
                await InitialUser();
                
                Dialogs.HideLoading();

                // With a redirect page set, the main page is rebuilt and the stack is kept.
                // Otherwise App.ClearStack runs first.
                if (RedirectPage != null)
                    Xamarin.Forms.Application.Current.MainPage = new MainPage(false, true);
                else
                {
                    // Clear last page
                    App.ClearStack();
                    Xamarin.Forms.Application.Current.MainPage = new MainPage(true);
                }
            }
            Dialogs.HideLoading();

        }

        /// <summary>
        /// Neither the main-thread job nor the topic task is awaited, so the token on the last line
        /// is stored before they finish.
        /// </summary>
        public async Task InitialUser()
        {
            App.UserAccount = new UserAccountDTO();
            App.UserAccount.Email = UserLogin.Email;
            App.UserAccount.UserName = UserLogin.UserName;
            App.UserAccount.CompanyCode = UserLogin.CompanyCode;
            App.UserAccount.UserCode = UserLogin.UserCode;
            App.UserAccount.CurrentLanguage = Settings.CurrentUserLanguage;
            App.UserAccount.ProfileCode = UserLogin.ProfileCode;
            App.UserAccount.IsMainAccount = UserLogin.IsMainAccount;
            App.UserAccount.BuyerCode = UserLogin.BuyerCode;
            App.UserAccount.SellerCode = UserLogin.SellerCode;
            if (string.IsNullOrEmpty(App.UserAccount.UserCode))
            {
                App.IsShowIcon = true;
            }
            else
            {
                App.IsShowIcon = false;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                Settings.GetUniqueID = App.UserAccount.UserCode;
            });


            // The previous login's topics are stored in Settings as one string joined with ";;".
            // Empty entries are dropped when it is split, and each topic is unsubscribed.
            Task.Factory.StartNew(() =>
            {
                var notificationService = Resolver.Resolve<IRegisterService>();


                var previousSubScripting = Settings.CurrentSubScripting;
                if (!string.IsNullOrEmpty(previousSubScripting))
                {
                    var scriptions = previousSubScripting.Split(new string[] { ";;" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    foreach (var subscription in scriptions)
                    {
                        notificationService.Unsubscribe(subscription.Trim());
                    }


                }
                List<string> subscriptions = new List<string>();
                // Every login subscribes to a topic named after the lower-cased user code. The
                // profile codes add at most one more topic, and 91 takes precedence over 90. For
                // example, "AB12" with ["90","91"] stores "/topics/ab12;;/topics/buyer", which the
                // next login unsubscribes.
                subscriptions.Add("/topics/" + UserLogin.UserCode.ToLower());
                notificationService.Subscribe("/topics/" + UserLogin.UserCode.ToLower());

                if (App.UserAccount.ProfileCode != null && App.UserAccount.ProfileCode.Count > 0 && App.UserAccount.ProfileCode.Contains("91"))
                {
                    subscriptions.Add("/topics/buyer");
                    notificationService.Subscribe("/topics/buyer");
                }
                else
                if (App.UserAccount.ProfileCode != null && App.UserAccount.ProfileCode.Count > 0 && App.UserAccount.ProfileCode.Contains("90"))
                {
                    subscriptions.Add("/topics/visitor");
                    notificationService.Subscribe("/topics/visitor");
                }

                Settings.CurrentSubScripting = string.Join(";;", subscriptions);
            });


            HttpClientExtension.Token = UserLogin.access_token;
        }

        public override void OnViewAppearing()
        {
            // While IsFromUnauthorized is set, a session-expired warning appears each time the
            // view appears, before the base handler runs.
            if (IsFromUnauthorized)
            {
                ShowMessage(SS.Xamarin.ToastNotificationType.Warning, TranslateLabel.Get("SessionExpired"), 5);
            }
            base.OnViewAppearing();
        }

        /// <summary>
        /// Returns false with a warning toast when the user code or password is empty. A null
        /// UserLogin counts as valid.
        /// </summary>
        public async Task<bool> CheckValid()
        {
            if (UserLogin != null)
            {

                if (string.IsNullOrEmpty(UserLogin.UserCode) || string.IsNullOrEmpty(UserLogin.Password))
                {
                    await ShowMessage(SS.Xamarin.ToastNotificationType.Warning, TranslateLabel.Get("PleaseInputRequiredField"), 5).ConfigureAwait(false);
                    return false;
                }

            }
            return true;
        }

   
        public bool IsRequiredFields
        {
            get
            {
                if (string.IsNullOrEmpty(UserLogin.UserCode) || string.IsNullOrEmpty(UserLogin.Password))
                {
                    return false;
                }
                return true;
            }
        }
    }
}
