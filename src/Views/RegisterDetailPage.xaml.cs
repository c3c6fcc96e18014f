using PELROBEX.ViewModels;
using SS.Xamarin.Controls;
using Xamarin.Forms;

namespace PELROBEX.Views
{
    public partial class RegisterDetailPage : BaseContentPage
    {
        public RegisterDetailPage()
        {
            InitializeComponent();

            // NextPage needs the three checks the view model runs per field; each field runs its
            // check when it loses focus.
            UserCode.Unfocused += (sender, e) => ViewModel.UserCodeUnFocusCommand.Execute(e.IsFocused);
            Password.Unfocused += (sender, e) => ViewModel.PasswordUnFocusCommand.Execute(e.IsFocused);
            ConfirmPassword.Unfocused += (sender, e) => ViewModel.ConfirmPasswordUnFocusCommand.Execute(e.IsFocused);
        }

        RegisterDetailPageViewModel ViewModel => BindingContext as RegisterDetailPageViewModel;
    }
}
