/*
 * Sets up a page like the by-year history page, hiding navigation chrome and adjusting top padding
 * per size allocation, and clears the list view's selection right after each pick so no row stays
 * selected.
 */
using PELROBEX.ViewModels;
using SS.Xamarin.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELROBEX.Views
{
    public partial class MyAuctionHistoryPage : BaseContentPage
    {
        public MyAuctionHistoryPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);

            InitializeComponent();

            // Setting null raises ItemSelected again with a null item; reassigning null then
            // changes nothing, so the handler stops there.
            listView.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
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
                if (versionService != null && versionService.IsOver7iOS)
                {
                    Padding = new Thickness(0, 20, 0, 0);
                }
            }
            
            base.OnSizeAllocated(_width, _height);
        }
    }
}
