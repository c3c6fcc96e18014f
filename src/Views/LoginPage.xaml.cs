/*
 * Code-behind for the login page. Text and focus changes in the user code and password entries are
 * sent to the view model's required-field command. The page sets its top padding from orientation
 * and iOS version, and on Android it sets the screen orientation each time it appears. It also
 * shows a policy popup bound to the same view model, held in a static field that all instances
 * share.
 */
using System;

using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using PELROBEX.ViewModels;
using SS.Xamarin.Services;
using SS.Xamarin.Controls;
using XLabs.Ioc;

namespace PELROBEX.Views
{
    public partial class LoginPage : BaseContentPage
    {
        public static PolicyPopupPage popup;

        public LoginPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
            InitializeComponent();

            // BindingContext must already be a LoginPageViewModel before typing starts, because
            // the as-cast result is used directly.
            UserCode.TextChanged += (sender, e) =>
            {
                (this.BindingContext as LoginPageViewModel).RequiredFieldsUnFocusCommand.Execute(true);
            };
            Password.TextChanged += (sender, e) =>
            {
                (this.BindingContext as LoginPageViewModel).RequiredFieldsUnFocusCommand.Execute(true);
            };
            // On losing focus the command receives e.IsFocused, which is false here, rather than
            // the fixed true sent on text changes.
            UserCode.Unfocused += (sender, e) =>
            {
                (this.BindingContext as LoginPageViewModel).RequiredFieldsUnFocusCommand.Execute(e.IsFocused);
            };
            Password.Unfocused += (sender, e) =>
            {
                (this.BindingContext as LoginPageViewModel).RequiredFieldsUnFocusCommand.Execute(e.IsFocused);
            };

            //Set Button Frame
            loginButtonFrame.Padding = Device.OnPlatform(new Thickness(1, 1, 1, 1), new Thickness(1, 1, 1, 1), default(Thickness));
            loginButtonFrame.Spacing = 0;
        }

        protected override void OnSizeAllocated(double _width, double _height)
        {
            if (Device.OS == TargetPlatform.iOS && Device.Idiom == TargetIdiom.Phone && _width > _height)
            {
                //Phone Landscape
                Padding = new Thickness(0, 0, 0, 0);
            }
            else
            {
                var versionService = DependencyService.Get<IVersionService>();
                if (versionService != null && versionService.IsOver7iOS)
                {
                    //iOS 7 or greater
                    Padding = new Thickness(0, 20, 0, 0);
                }
            }
            base.OnSizeAllocated(_width, _height);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Device.OS == TargetPlatform.Android)
            {
                // Only on Android is the orientation set, through a service resolved from the
                // XLabs resolver each time the page appears.
                Resolver.Resolve<IScreenOrientation>().SetScreenOrientation();
            }
        }

        public static PolicyPopupPage Popup
        {
            get { return popup; }
            set
            {
                popup = value;
            }
        }

        public async void OnOpenPopup()
        {
            // If a popup was created earlier and the popup stack is not empty, the top popup is
            // popped before a new one is pushed.
            if (Popup != null && PopupNavigation.PopupStack.Count > 0)
            {
                await PopupNavigation.PopAsync();
            }

            // Clearing the field makes the null check below always pass, so every call builds a
            // fresh PolicyPopupPage.
            Popup = null;
            if (popup == null)
            {
                popup = new PolicyPopupPage();
                popup.IsAnimating = false;
                popup.IsVisible = true;
            }

            // The popup shares the page's view model, so its bindings act on the same login state.
            // An alpha of 140 out of 255 dims the page behind it.
            popup.BindingContext = this.BindingContext;
            popup.BackgroundColor = Color.FromRgba(0, 0, 0, 140);
            await this.Navigation.PushPopupAsync(popup);
        }
    }
}
