using PELROBEX.Controls;
using PELROBEX.ViewModels;
using SS.Xamarin.Controls;
using Xamarin.Forms;

namespace PELROBEX.Views
{
    public partial class CalendarPage : BaseContentPage
    {
        public CalendarPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Picking a marked day does what tapping it on the calendar does: it becomes SelectedDate
        /// and the view model's OnSelectDate loads that day's lanes.
        /// </summary>
        void OnDateTapped(object sender, ItemTappedEventArgs e)
        {
            var viewModel = (CalendarPageViewModel)BindingContext;
            viewModel.SelectedDate = ((SpecialDate)e.Item).Date;
            viewModel.OnSelectDate.Execute(null);
        }

        /// <summary>
        /// Any day may be picked, as on the calendar: the typed date is bound to SelectedDate, and leaving the
        /// field loads that day's lanes through OnSelectDate.
        /// </summary>
        void OnDateEntered(object sender, FocusEventArgs e)
        {
            ((CalendarPageViewModel)BindingContext).OnSelectDate.Execute(null);
        }
    }
}
