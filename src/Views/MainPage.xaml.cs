/*
 * Builds the root master-detail page and picks the first detail page from three flags, checked in
 * a fixed order: my-account, then login, then notifications, and otherwise the calendar. Each
 * branch stores its page name in the static ViewModelBase.PageName. On Android the my-account and
 * calendar choices are also added to App.PageStack.
 */
using PELROBEX.ViewModels;
using XLabs.Forms.Mvvm;
using Xamarin.Forms;
using PELROBEX.DTO.DTOs;

namespace PELROBEX.Views
{
    public partial class MainPage : MasterDetailPage
    {
        public MainPage(bool isToMyItem = false, bool isFromNotification = false, bool isNeedLogin = false)
        {
            InitializeComponent();
            this.MasterBehavior = MasterBehavior.SplitOnPortrait;

            // The flags are ordered, not combined: if isToMyItem and isFromNotification are both
            // true, only the account page is shown.
            if (isToMyItem)
            {
                ViewModelBase.PageName = "MyAccountPage";
                if (Device.OS == TargetPlatform.Android)
                {
                    App.PageStack.Add(new StackObjectDTO { PageName = ViewModelBase.PageName });
                }
                Detail = new NavigationPage(ViewFactory.CreatePage<PELROBEX.ViewModels.MyAccountPageViewModel, MyAccountPage>());
            }
            else if (isNeedLogin)
            {
                ViewModelBase.PageName = "LoginPage";
                // The notification page is built up front and passed to the login view model as
                // its redirect target, while PageName stays LoginPage.
                Page pg = new NavigationPage(ViewFactory.CreatePage<PELROBEX.ViewModels.NotificationPageViewModel, NotificationPage>());
                Detail = new NavigationPage(ViewFactory.CreatePage<PELROBEX.ViewModels.LoginPageViewModel, LoginPage>((viewModel, page) =>
                {
                    viewModel.SetRedirectPage(pg);
                }));
            }
            else if (isFromNotification)
            {
                ViewModelBase.PageName = "NotificationPage";
                Detail = new NavigationPage(ViewFactory.CreatePage<PELROBEX.ViewModels.NotificationPageViewModel, NotificationPage>());
            }
            else
            {
                ViewModelBase.PageName = "CalendarPage";

                if (Device.OS == TargetPlatform.Android)
                {
                    App.PageStack.Add(new StackObjectDTO { PageName = ViewModelBase.PageName });
                }

                Detail = new NavigationPage(ViewFactory.CreatePage<PELROBEX.ViewModels.CalendarPageViewModel, CalendarPage>());
            }


        }
    }
}
