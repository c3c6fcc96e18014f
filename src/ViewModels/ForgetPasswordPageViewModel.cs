/*
 * Declares no members beyond what ViewModelBase already provides.
 */
namespace PELROBEX.ViewModels
{
    public class ForgetPasswordPageViewModel : ViewModelBase
    {
    }
}
