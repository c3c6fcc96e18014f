/*
 * Builds the text for the screen that asks the user to confirm an email. Initial picks between an
 * email-update mode and a registration mode. In registration mode it splits an expiry given in
 * minutes into days, hours and minutes, which are joined into one expiry sentence. NextPage goes
 * to the login page and clears the navigation stack.
 */
using PELROBEX.Models;
using PELROBEX.Views;
using System;
using XLabs.Forms.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELROBEX.ViewModels
{
    public class ConfirmAccountEmailPageViewModel : ViewModelBase
    {
        string showMessageEmail;
        double expiryDateMinutes;
        int day;
        int hour;
        int minute;
        bool isShowMessageEmailExpiry;

        bool infoEdit;

        /// <summary>
        /// The constructor does nothing, so this must be called before the page is shown. With the
        /// defaults (false, 0) it takes the registration path with a zero expiry.
        /// </summary>
        public void Initial(bool infoEdit = false, double emailExpiryDateMinutes = 0)
        {
            InfoEdit = infoEdit;
            if (InfoEdit)
            {
                IsShowMessageEmailExpiry = false;
                ShowMessageEmail = TranslateLabel.Get("PleaseCheckEmailForUpdate");
                NavBarDetail.Title = "  " + TranslateLabel.Get("ConfirmUpdateEmail");
            }
            else
            {
                IsShowMessageEmailExpiry = true;
                ExpiryDateMinutes = emailExpiryDateMinutes;
                ShowMessageEmail = TranslateLabel.Get("PleaseCheckEmailForRegister");
                NavBarDetail.Title = "  " + TranslateLabel.Get("ConfirmRegisterEmail");
                // Adding the minutes to DateTime.MinValue (1 January, year 1, 00:00) splits them
                // into components; Day subtracts one because day numbers start at 1. For example,
                // 1500 minutes gives 2 January 01:00, so Day 1, Hour 1, Minute 0.
                DateTime dayTime = DateTime.MinValue;
                dayTime = dayTime.AddMinutes(ExpiryDateMinutes);
                Day = dayTime.Day - 1;
                Hour = dayTime.Hour;
                Minute = dayTime.Minute;
                // The Day, Hour and Minute setters raise only their own Show* property, so the
                // combined sentence is raised once here after all three are set.
                OnPropertyChanged(nameof(ShowMessageEmailExpiry));
            }
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowIcon = false;
        }

        public ConfirmAccountEmailPageViewModel()
        {
            
        }

        public string ShowMessageEmail
        {
            get { return showMessageEmail; }
            set { SetProperty(ref showMessageEmail, value); OnPropertyChanged(); }
        }

        public double ExpiryDateMinutes
        {
            get { return expiryDateMinutes; }
            set { SetProperty(ref expiryDateMinutes, value); OnPropertyChanged(); }
        }

        public string ShowDay
        {
            get
            {
                // A zero part becomes empty so it drops out of the sentence; a non-zero part ends
                // in a space.
                if(Day == 0)
                {
                    return string.Empty;
                }
                return $"{Day} {TranslateLabel.Get("Day")} ";
            }
        }

        public int Day
        {
            get { return day; }
            set { day = value; OnPropertyChanged(nameof(ShowDay)); }
        }

        public string ShowHour
        {
            get
            {
                if (Hour == 0)
                {
                    return string.Empty;
                }
                return $"{Hour} {TranslateLabel.Get("Hour")} ";
            }
        }

        public int Hour
        {
            get { return hour; }
            set { hour = value; OnPropertyChanged(nameof(ShowHour)); }
        }

        public string ShowMinute
        {
            get
            {
                if (Minute == 0)
                {
                    return string.Empty;
                }
                return $"{Minute} {TranslateLabel.Get("Minute")} ";
            }
        }

        public int Minute
        {
            get { return minute; }
            set { minute = value; OnPropertyChanged(nameof(ShowMinute)); }
        }

        public string ShowMessageEmailExpiry
        {
            get 
            {
                // Trim removes the trailing space from the last part. For 1500 minutes this reads
                // "Within 1 Day 1 Hour" in translated words; with all parts zero it is just the
                // "Within" label.
                return $"{TranslateLabel.Get("Within")} {ShowDay}{ShowHour}{ShowMinute}".Trim();
            }
        }
        

        public bool IsShowMessageEmailExpiry
        {
            get { return isShowMessageEmailExpiry; }
            set { SetProperty(ref isShowMessageEmailExpiry, value); OnPropertyChanged(); }
        }

        public bool InfoEdit
        {
            get { return infoEdit; }
            set { SetProperty(ref infoEdit, value); OnPropertyChanged(); }
        }

        public Command NextPage
        {
            get
            {
                return new Command(() =>
                {
                    // The login page is built by ViewFactory and wrapped in a new NavigationPage,
                    // and App.ClearStack runs after this navigation.
                    Navigate(new NavigationPage((Page)ViewFactory.CreatePage<LoginPageViewModel, Views.LoginPage>()));
                    App.ClearStack();
                });

            }
        }

    }
}
