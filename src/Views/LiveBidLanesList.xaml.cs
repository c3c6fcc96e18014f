/*
 * Hides the navigation bar and back button for a list page. It clears each list selection right
 * after it happens, and it adjusts the page's top padding whenever its size is allocated.
 */
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using SS.Xamarin.Services;
using XLabs.Ioc;

namespace PELROBEX.Views
{
    public partial class LiveBidLanesList : ContentPage
    {
        public LiveBidLanesList()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
            InitializeComponent();
            // Setting SelectedItem back to null lets a tap on the same row raise ItemSelected
            // again.
            listView.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
        }
        protected override void OnSizeAllocated(double _width, double _height)
        {
            // Landscape means width is greater than height, so an iOS phone at 667 by 375 gets
            // zero padding.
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
    }
}
