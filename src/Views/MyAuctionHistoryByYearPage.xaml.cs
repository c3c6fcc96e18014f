/*
 * Page code-behind that hides the navigation bar and back button, and on each size allocation sets
 * its top padding: none on an iOS phone wider than tall, otherwise 20 units when the version
 * service reports IsOver7iOS.
 */
using PELROBEX.ViewModels;
using SS.Xamarin.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELROBEX.Views
{
    public partial class MyAuctionHistoryByYearPage : BaseContentPage
    {
        public MyAuctionHistoryByYearPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            InitializeComponent();
        }

        protected override void OnSizeAllocated(double _width, double _height)
        {
            if (Device.OS == TargetPlatform.iOS && Device.Idiom == TargetIdiom.Phone && _width > _height)
            {
                Padding = new Thickness(0, 0, 0, 0);
            }
            else
            {
                var versionService = DependencyService.Get<SS.Xamarin.Services.IVersionService>();
                // If the service is missing or reports false, Padding keeps whatever value it last
                // had.
                if (versionService != null && versionService.IsOver7iOS)
                {
                    Padding = new Thickness(0, 20, 0, 0);
                }
            }
            
            base.OnSizeAllocated(_width, _height);
        }
    }
}
