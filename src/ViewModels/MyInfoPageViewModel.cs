/*
 * View model for a "my info" page that decides which account options the user can reach. The
 * constructor sets up the nav bar and starts a server check of whether the user has the buyer
 * role, and the result is stored in IsBuyer. A separate visitor flag comes in through
 * SetIsVisitor. Both flags pick colored or gray icons and gate which registration pages the
 * commands open. The image getters are computed on read, so they refresh only when the code raises
 * their change notifications.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using PELROBEX.Views;
using PELROBEX.DTO;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using SS.Xamarin.Helpers;

namespace PELROBEX.ViewModels
{
    public class MyInfoPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for IsBuyer; in this class only GetMyAccount writes it.
        /// </summary>
        bool isBuyer;

        public bool IsBuyer
        {
            get { return isBuyer; }
            set { SetObservableProperty(ref isBuyer, value); }
        }

        /// <summary>
        /// Plain auto-property with no change notification. Assigning it directly leaves bound
        /// icons stale, so SetIsVisitor is the path that also refreshes the images.
        /// </summary>
        public bool IsVisitor { get; set; }

        /// <summary>
        /// A visitor gets the white notify icon, and anyone else gets the gray attachments icon. It
        /// depends only on IsVisitor.
        /// </summary>
        public ImageSource AttachmentsImage 
        {
            get {
                if (IsVisitor)
                    return ImageSource.FromResource("PELROBEX.Images.NotifyWhite.png");
                else
                    return ImageSource.FromResource("PELROBEX.Images.AttachmentsGray.png");
            }
        }

        /// <summary>
        /// Colored notes icon when either flag is set, gray otherwise. For example, IsBuyer false
        /// and IsVisitor true gives notes.png.
        /// </summary>
        public ImageSource PersonalImage
        {
            get {
                if (IsBuyer || IsVisitor)
                    return ImageSource.FromResource("PELROBEX.Images.notes.png");
                else
                    return ImageSource.FromResource("PELROBEX.Images.notesGray.png");
            }
        }

        /// <summary>
        /// Same rule as PersonalImage, but it returns the personal icon pair.
        /// </summary>
        public ImageSource RightImage
        {
            get {
                if (IsBuyer || IsVisitor)
                    return ImageSource.FromResource("PELROBEX.Images.personal.png");
                else
                    return ImageSource.FromResource("PELROBEX.Images.personalGray.png");
            }
        }

        private ImageSource attachmentsImage = ImageSource.FromResource("PELROBEX.Images.NotifyWhite.png");


        private ImageSource personalImage = ImageSource.FromResource("PELROBEX.Images.personal.png");

        private ImageSource rightImage = ImageSource.FromResource("PELROBEX.Images.notes.png");

        public MyInfoPageViewModel()
        {
            // Not awaited, so the constructor returns before the role check finishes. Until it
            // does, IsBuyer stays false and buyer-only commands do nothing for a buyer. A check
            // that throws shows the error toast, as a failed request does.
            GetMyAccount().ContinueWith(t => ShowMessage(SS.Xamarin.ToastNotificationType.Error, TranslateLabel.Get("Error")), TaskContinuationOptions.OnlyOnFaulted);
            // Shows a back button and the translated LblMyInfo title while hiding the navbar title
            // and subtitle.
            NavBarDetail.IsShowBack = true;
            NavBarDetail.Title = TranslateLabel.Get("LblMyInfo");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
        }

        /// <summary>
        /// Each read builds a new Command. It does nothing unless the user is a visitor or a buyer;
        /// otherwise it opens the profile registration page with Initial(null, true).
        /// </summary>
        public Command NextPageRegisterProfile
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsVisitor || IsBuyer)
                    {
                        Page page;
                        // The loading dialog stays up for at least the delay while the page is
                        // built. It is disposed at the end of the block, before Navigate runs.
                        using (Dialogs.Loading())
                        {
                            await Task.Delay(300);
                            page = new NavigationPage(ViewFactory.CreatePage<RegisterProfilePageViewModel, RegisterProfilePage>((viewModel, registerPage) =>
                            {
                                viewModel.Initial(null, true);
                            }));
                        }
                        Navigate(page);
                    }
                });
            }
        }

        /// <summary>
        /// Unlike the other commands, there is no role check, so every user can open the password
        /// page.
        /// </summary>
        public Command NextPageChangePassword 
        {
            get 
            {
                return new Command(async () =>
                {
                    Page page;
                    using (Dialogs.Loading())
                    {
                        await Task.Delay(300);
                        page = new NavigationPage(ViewFactory.CreatePage<ChangePasswordPageViewModel, ChangePasswordPage>());
                    }
                    Navigate(page);
                });
            }
        }

        /// <summary>
        /// Gated on the same visitor-or-buyer check as the profile command.
        /// </summary>
        public Command NextPageAccessAuction
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsVisitor || IsBuyer)
                    {
                        Page page;
                        using (Dialogs.Loading())
                        {
                            await Task.Delay(300);
                            page = new NavigationPage(ViewFactory.CreatePage<RegisterAccessAuctionPageViewModel, RegisterAccessAuctionPage>((viewModel, registerPage) =>
                            {
                                viewModel.Initial(null, true);
                            }));
                        }
                        Navigate(page);
                    }
                });
            }
        }

        /// <summary>
        /// Only visitors reach this page. Buyers who are not visitors get no action.
        /// </summary>
        public Command NextPageAttachmentsRegister
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsVisitor)
                    {
                        Page page;
                        using (Dialogs.Loading())
                        {
                            await Task.Delay(200);
                            page = new NavigationPage(ViewFactory.CreatePage<AttachmentsRegisterPageViewModel, AttachmentsRegisterPage>(async (viewModel, registerPage) =>
                            {
                                await viewModel.Load();
                            }));
                        }
                        Navigate(page);
                    }
                });
            }
        }

        /// <summary>
        /// Asks the server with the user's token and language whether the user is a buyer. Because
        /// of ConfigureAwait(false), the code after each await may run off the calling thread.
        /// </summary>
        public async Task GetMyAccount()
        {
            var res = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(
                $"{API.BaseUrl}MyInformation/GetCheckRoleBuyerUser/",
                HttpMethod.Get,
                language: Settings.CurrentUserLanguage).ConfigureAwait(false);

            // Only an OK response with content changes IsBuyer. Any other response keeps the
            // previous value and shows the error toast.
            if (res != null && res.Content != null && res.StatusCode == HttpStatusCode.OK)
            {
                // The body is read as a JSON boolean: true makes the user a buyer, false clears
                // it. A body that is not a boolean throws here, faulting the task.
                if (JsonConvert.DeserializeObject<bool>(await res.Content.ReadAsStringAsync().ConfigureAwait(false)))
                {
                    IsBuyer = true;
                }
                else
                {
                    IsBuyer = false;
                }
            }
            else
            {
                ShowMessage(SS.Xamarin.ToastNotificationType.Error, TranslateLabel.Get("Error")).ConfigureAwait(false);
            }
            // Raised after either branch, so the two icons match the result. AttachmentsImage
            // ignores IsBuyer and is not raised.
            OnPropertyChanged("RightImage");
            OnPropertyChanged("PersonalImage");
        }

        /// <summary>
        /// Sets the visitor flag and raises notifications for all three icons that read it.
        /// </summary>
        public void SetIsVisitor(bool isVisitor)
        {
            IsVisitor = isVisitor;
            OnPropertyChanged("AttachmentsImage");
            OnPropertyChanged("RightImage");
            OnPropertyChanged("PersonalImage");
        }
    }
}
