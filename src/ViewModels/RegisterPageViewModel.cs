/*
 * Backs the first registration screen: it shows the membership policy text fetched from the server
 * and offers two ways to register. Each command stamps a different profile code onto
 * RegistrationData and opens the detail page with a matching translated title. The detail page's
 * Initial copies only that profile code and uses it to load the password policy.
 */
using PELROBEX.DTO;
using PELROBEX.Views;
using SS.Xamarin.Helpers;
using System;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace PELROBEX.ViewModels
{
    public class RegisterPageViewModel : ViewModelBase
    {
        private PELROBEX.DTOs.RegisterDTO registrationData;
        /// <summary>
        /// This setter only calls SetProperty; the commands change ProfileCode on the existing
        /// object instead of replacing it.
        /// </summary>
        public PELROBEX.DTOs.RegisterDTO RegistrationData
        {
            get => registrationData;
            set
            {
                SetProperty(ref registrationData, value);
            }
        }


        public RegisterPageViewModel()
        {
            RegistrationData = new PELROBEX.DTOs.RegisterDTO();
            NavBarDetail.Title = TranslateLabel.Get("RegisterMember");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowBack = false;
            NavBarDetail.IsShowBurger = true;
            // The policy request is started as the page is built, and PolicyMember fills in when
            // the response arrives.
            GetPolicyMember();
        }

        public string PolicyMember { get; set; }

        public async Task GetPolicyMember()
        {
            var result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + $"Register/GetPolicyMember", HttpMethod.Get, null, Settings.CurrentUserLanguage)
                                                        .ConfigureAwait(false);
            string responseString = string.Empty;
            if (result != null && result.Content != null && result.StatusCode == HttpStatusCode.OK)
            {

                responseString = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                // The body is a JSON-encoded string and is decoded here, not shown raw.
                PolicyMember = JsonConvert.DeserializeObject<string>(responseString);
                // Change notification is raised by hand because PolicyMember is a plain
                // auto-property.
                OnPropertyChanged(nameof(PolicyMember));
            }
            else
            {
                ShowMessage(SS.Xamarin.ToastNotificationType.Error, TranslateLabel.Get("Error"));
            }
        }

        /// <summary>
        /// The page is built while the loading dialog is shown, and navigation happens only after
        /// the dialog is closed.
        /// </summary>
        public Command JoinAuction => new Command(async () =>
        {
            RegistrationData.ProfileCode = "91";
            Page page = null;
            using (Dialogs.Loading("", null, null, true, Acr.UserDialogs.MaskType.None))
            {
                await Task.Delay(300);
                // Initial receives this view model's RegistrationData, but it keeps only its
                // ProfileCode.
                page = new NavigationPage((Page)ViewFactory.CreatePage<RegisterDetailPageViewModel, RegisterDetailPage>(async (viewModel, view) =>
                {
                    await viewModel.Initial(TranslateLabel.Get("RegisterBuyer"), RegistrationData);
                }));
            }
            Navigate(page);
        });

        /// <summary>
        /// Same flow as JoinAuction, with a different profile code and title.
        /// </summary>
        public Command ViewAuction => new Command(async () =>
        {
            RegistrationData.ProfileCode = "90";
            Page page = null;
            using (Dialogs.Loading("", null, null, true, Acr.UserDialogs.MaskType.None))
            {
                await Task.Delay(300);
                page = new NavigationPage((Page)ViewFactory.CreatePage<RegisterDetailPageViewModel, RegisterDetailPage>(async (viewModel, view) =>
                {
                    await viewModel.Initial(TranslateLabel.Get("RegisterVisitor"), RegistrationData);
                }));
            }

            Navigate(page);
        });
    }
}
