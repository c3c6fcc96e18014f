using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace PELROBEX.Views
{
    public partial class PolicyPopupPage : PopupPage
    {
        public PolicyPopupPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Either answer closes the popup; the button's command has already passed the answer on.
        /// </summary>
        private async void OnAnswered(object sender, EventArgs e)
        {
            await PopupNavigation.PopAsync();
        }
    }
}
