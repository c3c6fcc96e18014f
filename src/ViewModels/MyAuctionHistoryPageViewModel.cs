/*
 * A view model for a user's auction history page. GetMyAuctionData splits a supplied list into the
 * current-year record and a list of earlier years in descending order, filling missing years with
 * zero-item placeholders. Tapping the current year or an earlier entry runs a command that builds
 * a by-year history page, asks that page's view model to load the chosen year, and navigates to
 * it. The SelectedMyAuction setter stores the chosen item before running the command, because the
 * command reads that field.
 */
using PELROBEX.DTO.DTOs;
using PELROBEX.Models;
using PELROBEX.Views;
using SS.Xamarin.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace PELROBEX.ViewModels
{
    public class MyAuctionHistoryPageViewModel : ViewModelBase
    {
        ICommand selectCurrentYearCmd;
        MyAuctionDTO currentAuction;

        /// <summary>
        /// Lazily created, so bindings never read null, even before GetMyAuctionData has run.
        /// </summary>
        public MyAuctionDTO CurrentAuction
        {
            get
            {
                if (currentAuction == null)
                    currentAuction = new MyAuctionDTO();

                return currentAuction;
            }
            set
            {
                SetProperty(ref currentAuction, value);
                OnPropertyChanged(nameof(CurrentAuction));
            }

        }

        List<MyAuctionDTO> myAuctionList;

        public List<MyAuctionDTO> MyAuctionList
        {
            get
            {
                if (myAuctionList == null)
                    myAuctionList = new List<MyAuctionDTO>();

                return myAuctionList;
            }
            set
            {
                SetProperty(ref myAuctionList, value);
                OnPropertyChanged(nameof(MyAuctionList));
            }
        }


        ObservableCollection<MyAuctionDTO> lastAuctionList;

        public ObservableCollection<MyAuctionDTO> LastAuctionList
        {
            get
            {
                if (lastAuctionList == null)
                    lastAuctionList = new ObservableCollection<MyAuctionDTO>();

                return lastAuctionList;
            }
            set
            {
                SetProperty(ref lastAuctionList, value);
                OnPropertyChanged(nameof(LastAuctionList));
            }
        }

        MyAuctionDTO selectedMyAuction;

        /// <summary>
        /// Reading this returns null until a non-null item has been assigned. The setter raises no
        /// change notification.
        /// </summary>
        public MyAuctionDTO SelectedMyAuction
        {
            get { return selectedMyAuction; }
            set
            {
                // A null value is ignored, so clearing the selection neither navigates nor forgets
                // the previous pick.
                if (value != null)
                {
                    selectedMyAuction = value;
                    // The command runs SelectMyAuction, which reads selectedMyAuction, so the
                    // field must be set first. Execute returns before the async navigation
                    // finishes.
                    SelectMyAuctionCmd.Execute(null);
                }
            }
        }

        /// <summary>
        /// The label is looked up through TranslateLabel on every read rather than cached.
        /// </summary>
        public string LblItem
        {
            get { return TranslateLabel.Get("LblItem"); }
        }

        public string LblRank
        {
            get { return TranslateLabel.Get("LblRank"); }
        }

        public MyAuctionHistoryPageViewModel()
        {
            NavBarDetail.IsShowBurger = false;
            NavBarDetail.Title = TranslateLabel.Get("LblMyAuction");
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowBack = true;
            // Both commands wrap async methods; any exception after their first await is not
            // observed by the caller of Execute.
            selectCurrentYearCmd = new Command(async () => await SelectCurrentYear());
            selectMyAuctionCmd = new Command(async () => await SelectMyAuction());
        }

        public async Task GetMyAuctionData(List<MyAuctionDTO> MyAuctionList)
        {
            if (MyAuctionList != null && MyAuctionList.Count() > 0)
            {
                // If several records share the current year, only the first is used.
                if (MyAuctionList.Where(a => a.Year == DateTime.Now.Year).Count() > 0)
                {
                    CurrentAuction = MyAuctionList.Where(a => a.Year == DateTime.Now.Year).FirstOrDefault(); //check current year value
                }
                else
                {
                    // Placeholder for a current year with no record: zero items, no ranking, and
                    // the signed-in user's code.
                    CurrentAuction = new MyAuctionDTO()
                    {
                        UserCode = App.UserAccount.UserCode,
                        BuyerCode = string.Empty,
                        Year = DateTime.Now.Year,
                        NoOfItems = 0,
                        Ranking = null
                    };
                }

                // This also matches years after the current one. The loop below only runs up to
                // the previous year, so such records are dropped.
                if (MyAuctionList.Where(a => a.Year != DateTime.Now.Year).Count() > 0) //check retrieved result last year < current year 
                {
                    // The loop adds into the existing collection, so it is cleared first to avoid
                    // keeping entries from an earlier call.
                    LastAuctionList.Clear();
                    ObservableCollection<MyAuctionDTO> LastAuction = new ObservableCollection<MyAuctionDTO>(MyAuctionList.Where(a => a.Year != DateTime.Now.Year).ToList());
                    int minYear = LastAuction.Min(a => a.Year);
                    int currentYear = DateTime.Now.Year;
                    // Fills every year from the oldest record to the previous year. For example,
                    // with current year Y and records for Y-3 and Y-1, it adds Y-3 (record), Y-2
                    // (placeholder) and Y-1 (record).
                    for (int year = minYear; year <= (currentYear - 1); year++)
                    {
                        if (LastAuction.Where(a => a.Year == year).Count() > 0)
                        {
                            LastAuctionList.Add(LastAuction.Where(a => a.Year == year).FirstOrDefault());
                        }
                        else
                        {
                            LastAuctionList.Add(new MyAuctionDTO()
                            {
                                UserCode = App.UserAccount.UserCode,
                                BuyerCode = string.Empty,
                                Year = year,
                                NoOfItems = 0,
                                Ranking = null
                            });
                        }
                    }
                    // The years are reversed to newest first. A new collection is assigned, so
                    // bindings see one property change instead of per-item updates.
                    LastAuctionList = new ObservableCollection<MyAuctionDTO>(LastAuctionList.OrderByDescending(o => o.Year).ToList());
                }
            }
            else
            {
                // For null or empty input only CurrentAuction is reset; LastAuctionList keeps
                // whatever it already held.
                CurrentAuction = new MyAuctionDTO()
                {
                    UserCode = App.UserAccount.UserCode,
                    BuyerCode = string.Empty,
                    Year = DateTime.Now.Year,
                    NoOfItems = 0,
                    Ranking = null
                };
            }
        }

        public ICommand SelectCurrentYearCmd
        {
            get { return selectCurrentYearCmd; }
        }

        /// <summary>
        /// The loading dialog covers the short delay and the page construction. Navigation happens
        /// after the dialog is disposed, and the new page's view model is initialised with the
        /// current year.
        /// </summary>
        public async Task SelectCurrentYear()
        {
            Page targetPage = null;
            using (Dialogs.Loading())
            {
                await Task.Delay(200);
                targetPage = new NavigationPage((XLabs.Forms.Mvvm.ViewFactory.CreatePage<MyAuctionHistoryByYearPageViewModel, MyAuctionHistoryByYearPage>(async (viewModel, page) =>
                {
                    await viewModel.GetData(DateTime.Now.Year, "A");
                })));
            }
            Navigate(targetPage, resetPage: false, popPreviousNum: 0, pageName: "MyAuctionHistoryByYear");
        }

        ICommand selectMyAuctionCmd;

        public ICommand SelectMyAuctionCmd
        {
            get { return selectMyAuctionCmd; }
        }

        /// <summary>
        /// This is the same as SelectCurrentYear, except the year comes from selectedMyAuction,
        /// which the SelectedMyAuction setter assigns before running this.
        /// </summary>
        public async Task SelectMyAuction()
        {
            Page targetPage = null;
            using (Dialogs.Loading())
            {
                await Task.Delay(200);
                targetPage = new NavigationPage((XLabs.Forms.Mvvm.ViewFactory.CreatePage<MyAuctionHistoryByYearPageViewModel, MyAuctionHistoryByYearPage>(async (viewModel, page) =>
                {
                    await viewModel.GetData(selectedMyAuction.Year, "A");
                })));
            }
            Navigate(targetPage, resetPage: false, popPreviousNum: 0, pageName: "MyAuctionHistoryByYear");
        }
    }
}
