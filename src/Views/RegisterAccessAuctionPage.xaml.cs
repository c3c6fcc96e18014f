/*
 * Page for registering access to an auction. Tapping a list row clears the selection at once, and
 * tapping the payment-method label opens a popup that shares the page's binding context. On iOS
 * phones in landscape the top padding is removed; otherwise 20 units are added when the version
 * service reports IsOver7iOS.
 */
using System;

using Rg.Plugins.Popup.Extensions;
using SS.Xamarin.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELROBEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterAccessAuctionPage : ContentPage
    {
        public RegisterAccessAuctionPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
            InitializeComponent();


            // Clearing SelectedItem raises ItemSelected again with a null item, and that call only
            // sets null once more. Selection never stays highlighted.
            listView.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };


            var onTextPickerTap = new TapGestureRecognizer();
            onTextPickerTap.Tapped += OnOpenPopup;
            labelShowPaymentMethod.GestureRecognizers.Add(onTextPickerTap);
        }
        protected override void OnSizeAllocated(double _width, double _height)
        {
            if (Device.OS == TargetPlatform.iOS && Device.Idiom == TargetIdiom.Phone && _width > _height)
            {
                this.Padding = new Thickness(0, 0, 0, 0);
            }
            else
            {
                var iOSVersion = DependencyService.Get<IVersionService>();
                if (iOSVersion != null && iOSVersion.IsOver7iOS)
                {
                    this.Padding = new Thickness(0, 20, 0, 0);
                }
            }
            base.OnSizeAllocated(_width, _height);
        }

        /// <summary>
        /// Static, so it is shared by every instance of the page; it holds the most recently opened
        /// popup.
        /// </summary>
        public static PaymentMethodPopupPage Popup { get; set; }

        private async void OnOpenPopup(object sender, EventArgs e)
        {
            // Any popup already on the stack is popped first, without awaiting, before a new one
            // is pushed.
            if (Rg.Plugins.Popup.Services.PopupNavigation.PopupStack.Count > 0)
                Rg.Plugins.Popup.Services.PopupNavigation.PopAsync();

            // Because of this reset, each tap builds a new PaymentMethodPopupPage.
            Popup = null;
            if (Popup == null)
            {
                Popup = new PaymentMethodPopupPage();
                Popup.IsAnimating = false;
                Popup.IsVisible = true;
            }

            // The popup binds to the same view model as this page. The background is black with
            // alpha 140 out of 255, so it is semi-transparent.
            Popup.BindingContext = BindingContext;
            Popup.BackgroundColor = Color.FromRgba(0, 0, 0, 140);

            // The push is queued on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushPopupAsync(Popup);
            });
        }
    }
}
