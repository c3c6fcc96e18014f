/*
 * Ends the current session and shows the login page. It clears the signed-in account and the
 * stored token, then navigates through the view model of the page currently shown in MainPage's
 * detail NavigationPage. If the main page, the detail navigation page or that view model is
 * missing, it does nothing at all. The reset and navigation are posted to the main thread.
 */
using Xamarin.Forms;
using SS.Xamarin.Controls;
using SS.Xamarin.Services;
using PELROBEX.ViewModels;
using PELROBEX.Views;
using XLabs.Forms.Mvvm;
using PELROBEX.DTO.DTOs;
using System.Runtime.CompilerServices;

namespace PELROBEX.Helpers
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// The flag is handed to LoginPageViewModel.IsFromUnauthorized, and it defaults to true.
        /// </summary>
        public void RedirectToLogin(bool isFromUnauthorized=true)
        {
            var main_page = Application.Current.MainPage as MainPage;
            if (main_page != null)
            {
                var current_page = main_page.Detail as NavigationPage;
                if (current_page != null)
                {
                    // A ViewModelBase is required because Navigate is called on it. A page bound
                    // to anything else leaves the user where they are.
                    var vm = current_page.CurrentPage.BindingContext as ViewModelBase;
                    if (vm != null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var user_code = App.UserAccount.UserCode;
                            // The account object is replaced, not cleared, so code that kept the
                            // old reference still sees the old user.
                            App.UserAccount = new UserAccountDTO();
                            App.UserAccount.UserCode = "";
                            App.UserAccount.UserName = "";
                            if (ViewModelBase.TranslateLabel != null)
                            {
                                // Get returns null when the key has no resource entry, so Email
                                // can still end up null here.
                                App.UserAccount.Email = ViewModelBase.TranslateLabel.Get("Welcome");

                            }
                            else
                            {
                                App.UserAccount.Email = string.Empty;
                            }
                            App.IsShowIcon = true;
                            // Drops the old session's token.
                            HttpClientExtension.Token = null;
                            // A 401 mostly answers the loads of a page just opened, while the
                            // navigation gate is still closed; it is opened here, as
                            // NotificationPageViewModel.CheckLogin does, so the login page opens.
                            ViewModelBase.IsNavigating = false;
                            // The login page is wrapped in a new NavigationPage. The callback sets
                            // the flag before the page is shown.
                            vm.Navigate(new NavigationPage(ViewFactory.CreatePage<LoginPageViewModel, LoginPage>((LoginPageViewModel viewmodel, LoginPage page) =>
                            {
                                viewmodel.IsFromUnauthorized = isFromUnauthorized;
                                return;

                            })));

                           
                        });


                    }
                }
            }

        }
    }
}
