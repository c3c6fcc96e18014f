/*
 * Page code-behind that only loads its XAML and has no logic.
 */
using SS.Xamarin.Controls;

namespace PELROBEX.Views
{
    public partial class AuctionSiteMapPage : BaseContentPage
    {
        public AuctionSiteMapPage()
        {
            InitializeComponent();
        }
    }
}
