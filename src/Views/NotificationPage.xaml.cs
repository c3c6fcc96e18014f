using SS.Xamarin.Controls;
using Xamarin.Forms;

namespace PELROBEX.Views
{
    public partial class NotificationPage : BaseContentPage
    {
        public NotificationPage()
        {
            InitializeComponent();
            // The view model learns its page from this message; it shows its delete confirmation
            // on that page.
            this.BindingContextChanged += (sender, e) =>
            {
                MessagingCenter.Send<Page>(this, "BindingContextChanged.NotificationPageViewModel");
            };
        }
    }
}
