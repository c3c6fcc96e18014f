/*
 * Popup page whose code-behind loads its XAML; OnClose pops the topmost popup from the Rg.Plugins
 * popup stack.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace PELROBEX.Views
{
    public partial class PaymentMethodPopupPage : PopupPage
    {
        public PaymentMethodPopupPage()
        {
            InitializeComponent();
        }

        private async void OnClose(object sender, EventArgs e)
        {
            await PopupNavigation.PopAsync();
        }
    }
}
