/*
 * Holds the registration data and edit flag for the SMS confirmation screen, and sets the nav bar
 * to show only a translated title. Initial must run before the page is shown, because it fills
 * RegistrationData and configures NavBarDetail. NextPage navigates to a new NavigationPage that
 * wraps the login page, then calls App.ClearStack.
 */
using PELROBEX.DTOs;
using PELROBEX.Views;
using XLabs.Forms.Mvvm;
using Xamarin.Forms;

namespace PELROBEX.ViewModels
{
    /// <summary>
    /// Shows the reference of the OTP that Register/PostGetOTP sent by SMS, then leads on to the login page.
    /// </summary>
    public class ConfirmAccountSMSPageViewModel : ViewModelBase
    {
        RegisterDTO registrationData;
        bool infoEdit;

        public void Initial(RegisterDTO registerdto, bool infoEdit)
        {
            RegistrationData = registerdto;
            InfoEdit = infoEdit;
            // A true infoEdit picks the ConfirmationUpdate text; otherwise the title uses
            // ConfirmationRegister.
            NavBarDetail.Title = "  " + TranslateLabel.Get(infoEdit ? "ConfirmationUpdate" : "ConfirmationRegister");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowIcon = false;
        }

        public RegisterDTO RegistrationData
        {
            get { return registrationData; }
            // Also raises OTPReferenceCode, because that property is computed from
            // RegistrationData and has no setter of its own.
            set { SetProperty(ref registrationData, value); OnPropertyChanged(nameof(RegistrationData)); OnPropertyChanged(nameof(OTPReferenceCode)); }
        }

        public string OTPReferenceCode => RegistrationData?.OTPReferenceCode;

        public bool InfoEdit
        {
            get { return infoEdit; }
            set { SetProperty(ref infoEdit, value); OnPropertyChanged(nameof(InfoEdit)); }
        }

        public Command NextPage
        {
            get
            {
                // A new Command is built each time the property is read.
                return new Command(() =>
                {
                    Navigate(new NavigationPage((Page)ViewFactory.CreatePage<LoginPageViewModel, LoginPage>()));
                    App.ClearStack();
                });
            }
        }
    }
}
