using PELROBEX.ViewModels;
using SS.Xamarin.Controls;
using Xamarin.Forms;

namespace PELROBEX.Views
{
    public partial class ChangePasswordPage : BaseContentPage
    {
        public ChangePasswordPage()
        {
            InitializeComponent();

            // ConfirmCommand needs the three checks the view model runs per field; each field runs
            // its check when the user leaves it (checking on every keystroke would toast per key).
            OldPassword.Unfocused += (sender, e) => ViewModel.OldPasswordUnFocusCommand.Execute(e.IsFocused);
            NewPassword.Unfocused += (sender, e) => ViewModel.NewPasswordUnFocusCommand.Execute(e.IsFocused);
            ConfirmNewPassword.Unfocused += (sender, e) => ViewModel.ConfirmNewPasswordUnFocusCommand.Execute(e.IsFocused);
        }

        ChangePasswordPageViewModel ViewModel => BindingContext as ChangePasswordPageViewModel;
    }
}
