using System.Collections.Generic;
using PELROBEX.DTO.DTOs;
using PELROBEX.Helpers;
using SS.Xamarin.Services;
using Xamarin.Forms;

namespace PELROBEX
{
    public partial class App : Application
    {
        /// <summary>
        /// The signed-in account; signed out it has an empty UserCode and the "Welcome" label as Email.
        /// </summary>
        public static UserAccountDTO UserAccount { get; set; }

        /// <summary>
        /// Pages recorded on Android per navigation, for the back key.
        /// </summary>
        public static List<StackObjectDTO> PageStack { get; set; } = new List<StackObjectDTO>();

        public static int HistoryStack { get; set; } = 10;

        public static bool IsNoticeImageShowed { get; set; }

        public static bool IsShowIcon { get; set; } = true;

        public App()
        {
            InitializeComponent();
            // A request answered 401 hands on to this service, which opens the login page.
            DependencyService.Register<INavigationService, NavigationService>();
            UserAccount = new UserAccountDTO { UserCode = "", UserName = "", Email = new TranslateLabel().Get("Welcome") };
            MainPage = new Views.MainPage();
        }

        public static void ClearStack()
        {
            PageStack.Clear();
        }
    }
}
