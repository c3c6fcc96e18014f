/*
 * Code-behind for the NavBar layout; it only loads its XAML.
 */
using Xamarin.Forms;

namespace PELROBEX.UserControls
{
    public partial class NavBar : StackLayout
    {
        public NavBar()
        {
            InitializeComponent();
        }
    }
}
