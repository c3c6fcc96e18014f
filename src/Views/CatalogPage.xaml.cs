using System;
using PELROBEX.ViewModels;
using SS.Xamarin.Controls;

namespace PELROBEX.Views
{
    public partial class CatalogPage : BaseContentPage
    {
        public CatalogPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stands for pulling the list to load more: the view model appends the lane's next page.
        /// </summary>
        async void OnLoadMore(object sender, EventArgs e)
        {
            await ((CatalogPageViewModel)BindingContext).ExecuteRefreshCommand();
        }
    }
}
