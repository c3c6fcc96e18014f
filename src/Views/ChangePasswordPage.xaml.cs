using System;
using PELROBEX.ViewModels;
using SS.Xamarin.Controls;
using Xamarin.Forms;
using XLabs;

namespace PELROBEX.Views
{
    public partial class ChangePasswordPage : BaseContentPage
    {
        public ChangePasswordPage()
        {
            InitializeComponent();

            // ConfirmCommand needs the three checks the view model runs per field; each field runs
            // its check when the user leaves it (checking on every keystroke would toast per key).
            Check(OldPassword, () => ViewModel.OldPasswordUnFocusCommand);
            Check(NewPassword, () => ViewModel.NewPasswordUnFocusCommand);
            Check(ConfirmNewPassword, () => ViewModel.ConfirmNewPasswordUnFocusCommand);
        }

        ChangePasswordPageViewModel ViewModel => BindingContext as ChangePasswordPageViewModel;

        static void Check(Entry entry, Func<RelayCommand<bool>> command)
        {
            entry.Unfocused += (sender, e) => command().Execute(e.IsFocused);
        }
    }
}
