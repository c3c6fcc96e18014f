/*
 * Menu page for the master pane. It creates its own MasterPageViewModel, removes the wrapper
 * padding on newer Android versions, and sets the top padding on iOS by orientation and version.
 * Tapping a menu item passes it to the view model's SelectMenu and then clears the selection.
 */
using PELROBEX.DTOs;
using PELROBEX.ViewModels;
using SS.Xamarin.Controls;
using SS.Xamarin.Services;
using System;


using Xamarin.Forms;

namespace PELROBEX.Views
{
    public partial class MasterPage : ContentPage
    {
        public MasterPage()
        {
            InitializeComponent();
            this.BindingContext = new MasterPageViewModel();
            NavigationPage.SetHasNavigationBar(this, false);

            if (Device.OS == TargetPlatform.Android)
            {
                var versionService = DependencyService.Get<IVersionService>();
                // Wrapper padding is zeroed only when the service exists and reports a version
                // past Lollipop; otherwise the XAML padding stays.
                if (versionService != null && versionService.IsOverLolipop)
                {
                    pageWrapper.Padding = new Thickness(0, 0, 0, 0);
                }
            }

            // SelectMenu is awaited before the selection is cleared. Clearing it raises
            // ItemSelected again, so SelectMenu also receives a null item.
            listViewMain.ItemSelected += async (sender, e) =>
            {
                var viewModel = this.BindingContext as MasterPageViewModel;
                GC.Collect();
                await viewModel.SelectMenu((sender as ListView).SelectedItem as MasterMenuItem);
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
                var versionService = DependencyService.Get<IVersionService>();
                if (versionService != null && versionService.IsOver7iOS)
                {
                    Padding = new Thickness(0, 20, 0, 0);
                }
            }
            base.OnSizeAllocated(_width, _height);
        }

    }
}
