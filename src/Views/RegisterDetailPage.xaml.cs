using System;
using PELROBEX.ViewModels;
using SS.Xamarin.Controls;
using Xamarin.Forms;
using XLabs;

namespace PELROBEX.Views
{
    public partial class RegisterDetailPage : BaseContentPage
    {
        public RegisterDetailPage()
        {
            InitializeComponent();

            // NextPage needs the three checks the view model runs per field; each field runs its
            // check when it loses focus.
            Check(UserCode, () => ViewModel.UserCodeUnFocusCommand);
            Check(Password, () => ViewModel.PasswordUnFocusCommand);
            Check(ConfirmPassword, () => ViewModel.ConfirmPasswordUnFocusCommand);
        }

        RegisterDetailPageViewModel ViewModel => BindingContext as RegisterDetailPageViewModel;

        static void Check(Entry entry, Func<RelayCommand<bool>> command)
        {
            entry.Unfocused += (sender, e) => command().Execute(e.IsFocused);
        }
    }
}
