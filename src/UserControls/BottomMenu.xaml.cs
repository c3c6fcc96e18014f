/*
 * A bottom tab bar that highlights the icon of the page now shown. The constructor sets every icon
 * to its default image. Each time the control is given a size, it checks the current page of
 * MainPage's detail NavigationPage. It then swaps the one matching icon to its red image, or
 * resets all icons when nothing matches. A highlight branch changes only its own icon and leaves
 * the others as they were.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PELROBEX.Views;
using PELROBEX.ViewModels;
using PELROBEX.Helpers;
using PELROBEX.Services;
using SS.Xamarin.Controls;

namespace PELROBEX.UserControls
{
    public partial class BottomMenu : Grid
    {
        public BottomMenu()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the image elements; before that they
            // are null.
            SetDefaultIcon();
        }

        /// <summary>
        /// Runs on each layout pass, not on navigation, so the highlight reflects the page current
        /// at layout time. If MainPage is not the main page, nothing changes.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            MainPage main_page = Application.Current.MainPage as MainPage;
            if (main_page != null)
            {
                NavigationPage detail = main_page.Detail as NavigationPage;

                // The first match wins. Each branch also needs its image to be non-null, so a
                // CalendarPage without CalendarImg falls through to the later checks and may end
                // in SetDefaultIcon.
                if (detail != null && detail.CurrentPage is CalendarPage && CalendarImg != null)
                {
                    CalendarImg.Source = ImageSource.FromResource("PELROBEX.Images.CalendarRed.png");
                }
                else if (detail != null && detail.CurrentPage is SearchPage && SearchImg != null)
                {
                    SearchImg.Source = ImageSource.FromResource("PELROBEX.Images.SearchRed.png");
                }
                else if(detail != null && detail.CurrentPage.GetType().FullName.Contains("CYNENOR.LiveBid.Mobile") && LiveImg != null)
                {
                    LiveImg.Source = ImageSource.FromResource("PELROBEX.Images.hammerLiveRed.png");
                }
                else if(detail != null && detail.CurrentPage is NotificationPage && NotiImg != null)
                {
                    NotiImg.Source = ImageSource.FromResource("PELROBEX.Images.NotifyPaymentRed.png");
                }
                else {
                    // Used when no branch matched, which sets all four icons back to their default
                    // images.
                    SetDefaultIcon();
                }

            }
        }

        /// <summary>
        /// Each image is null-checked, so this is harmless before or without any of them.
        /// </summary>
        protected void SetDefaultIcon()
        {
            if (CalendarImg != null)
            {
                CalendarImg.Source = ImageSource.FromResource("PELROBEX.Images.CalendarWhite.png");
            }
            if (SearchImg != null)
            {
                SearchImg.Source = ImageSource.FromResource("PELROBEX.Images.Search.png");
            }
            if (LiveImg != null)
            {
                LiveImg.Source = ImageSource.FromResource("PELROBEX.Images.hammerLive.png");
            }
            if(NotiImg != null)
            {
                NotiImg.Source = ImageSource.FromResource("PELROBEX.Images.NotifyPaymentWhite.png");
            }

        }

    }
}
