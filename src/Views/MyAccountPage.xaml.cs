/*
 * Code-behind for the account page. It hides the navigation chrome and, on iOS only, adds small
 * padding to its logo and grid layouts. It also sets the page's top padding by orientation and iOS
 * version whenever its size is allocated.
 */
using Xamarin.Forms;

using PELROBEX.ViewModels;
using SS.Xamarin.Controls;

namespace PELROBEX.Views
{
    public partial class MyAccountPage : BaseContentPage
    {
        public MyAccountPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
            InitializeComponent();

            //logo margin, padding fix
            if (Device.OS == TargetPlatform.iOS)
            {
                // Thickness takes left, top, right, bottom, so gridFav, gridProxy and gridAuction
                // get one unit on the left and right sides only.
                layoutLiveBid.Padding = new Thickness(2, 2, 2, 2);
                layoutInfo.Padding = new Thickness(1, 1, 1, 0);
                layoutGrid.Padding = new Thickness(0, 2, 0, 0);
                gridFav.Padding = new Thickness(1, 0, 1, 0);
                gridProxy.Padding = new Thickness(1, 0, 1, 0);
                gridAuction.Padding = new Thickness(1, 0, 1, 0);
            }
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
                var versionService = DependencyService.Get<SS.Xamarin.Services.IVersionService>();
                // When the phone is not in landscape, padding is set only if the service exists
                // and reports iOS 7 or later; otherwise the current Padding is kept.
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
