using System;
using SS.Xamarin.Controls;

namespace PELROBEX.Views
{
    public partial class ForgetPasswordPage : BaseContentPage
    {
        public ForgetPasswordPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model sets up no nav bar, so the page pops itself back to the login page.
        /// </summary>
        private async void OnBack(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
