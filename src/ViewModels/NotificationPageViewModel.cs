/*
 * Drives a notification list screen. The constructor sets up the navigation bar, may start loading
 * configuration in the background, and queues a fetch that fills an observable collection on the
 * main thread. Tapping an item opens a product detail page when it has an item code and a
 * notification detail page otherwise. In delete mode a tap toggles the item's check instead.
 * Delete mode is entered through ShowSelect and left through CancelCommand; DeleteCommand asks for
 * confirmation on the page received by MessagingCenter, posts the checked IDs and removes them
 * locally. Each item's IsSelectAll flag is raised around bulk changes, and taps are ignored while
 * it is set.
 */
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using PELROBEX.Views;
using Newtonsoft.Json;
using SS.Xamarin;
using SS.Xamarin.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace PELROBEX.ViewModels
{
    public class NotificationPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only by the "BindingContextChanged.NotificationPageViewModel" message. DeleteCommand
        /// calls DisplayAlert on it, so it stays null until that message has arrived.
        /// </summary>
        private Page page;
        private ObservableCollection<NotificationDTO> notifications;
        /// <summary>
        /// Created on first read, so the counting and looping code here never gets null from the
        /// getter; assigning a new collection goes through SetProperty and raises change
        /// notification.
        /// </summary>
        public ObservableCollection<NotificationDTO> Notifications
        {
            get
            {
                if (notifications == null)
                {
                    notifications = new ObservableCollection<NotificationDTO>();
                }
                return notifications;
            }
            set
            {
                SetProperty(ref notifications, value);
            }
        }

        /// <summary>
        /// Builds the product detail page inside a thread-pool task and initializes its view model
        /// with the notification's company code and item code, false and an empty string. The page
        /// is captured in p and read after the task ends. Because of ConfigureAwait(false) the
        /// caller may resume off the UI thread, so callers post navigation with
        /// BeginInvokeOnMainThread.
        /// </summary>
        public async Task<Page> GetItemPage(NotificationDTO selectedNotification)
        {
            Page p = null;
            await Task.Run(() =>
            {
                p = ViewFactory.CreatePage<ProductDetailPageViewModel, ProductDetailPage>((viewModel, productPage) =>
                {
                    viewModel.Initial(selectedNotification.ItemCompanyCode, selectedNotification.ItemCode, false, "");
                }) as Page;
            }).ConfigureAwait(false);

            return p;
        }

        /// <summary>
        /// Every read returns a new Command. GetData assigns it as each item's TapCommand.
        /// </summary>
        public Command SelectedNotification
        {
            get
            {
                return new Command(async dto =>
                {
                    NotificationDTO notiDTO = dto as NotificationDTO;
                    // In delete mode the tap goes to SelectNotification, whose delete branch has
                    // no await, so the toggle is finished before the count below. Example: 3 of 3
                    // checked shows check.png and sets IsSelectAll; 2 of 3 shows unCheck.png and
                    // clears it.
                    if (NavBarDetail.IsShowDelete)
                    {
                        // Items whose IsSelectAll flag is raised are skipped; SelectAll and
                        // CancelCommand raise it while changing IsChecked in bulk.
                        if (!notiDTO.IsSelectAll)
                        {
                            SelectNotification.Execute(dto);
                            if (Notifications.Where(a => a.IsChecked).Count() == Notifications.Count())
                            {
                                NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.check.png");
                                IsSelectAll = true;
                            }
                            else
                            {
                                NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");
                                IsSelectAll = false;

                            }
                        }
                    }
                    else
                    {
                        if (!notiDTO.IsSelectAll)
                        {
                            NotificationDTO selectedNotification = dto as NotificationDTO;
                            // An item with an ItemCode opens the product detail page; any other
                            // non-null item opens the notification detail page with the whole DTO.
                            if (selectedNotification != null
                            && !string.IsNullOrEmpty(selectedNotification.ItemCode))
                            {
                                Page itemPage;
                                // The loading dialog covers only page construction and is disposed
                                // before navigation starts.
                                using (Dialogs.Loading())
                                {
                                    itemPage = await GetItemPage(selectedNotification).ConfigureAwait(false);
                                }
                                // After ConfigureAwait(false) this code may be on a background
                                // thread, so navigation is posted to the main thread.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Navigate(new NavigationPage(itemPage), false, pageName: "ProductDetailPage");
                                });
                            }
                            else if (selectedNotification != null)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    var notificationDetailPage = ViewFactory.CreatePage<NotificationDetailPageViewModel, NotificationDetailPage>((viewModel, detailPage) =>
                                    {
                                        viewModel.Initial(selectedNotification);
                                    }) as Page;
                                    Navigate(notificationDetailPage, false, pageName: "NotificationDetailPage");
                                });
                            }
                        }
                    }
                });
            }
        }

        private bool isCheckboxVisible;

        /// <summary>
        /// Bound to the item checkboxes; true while delete mode is active.
        /// </summary>
        public bool IsCheckboxVisible
        {
            get { return isCheckboxVisible; }
            set
            {
                SetProperty(ref isCheckboxVisible, value);
                OnPropertyChanged("IsCheckboxVisible");
            }
        }


        private bool isShowNavBar = true;
        public bool IsShowNavBar
        {
            get { return isShowNavBar; }
            set { SetProperty(ref isShowNavBar, value); }
        }

        /// <summary>
        /// Guard read and written by SelectNotification around one toggle.
        /// </summary>
        public bool IsDeleteExecuting { get; set; }

        private bool isSelectAll;
        /// <summary>
        /// The setter does nothing when the value is unchanged.
        /// </summary>
        public bool IsSelectAll
        {
            get { return isSelectAll; }
            set
            {
                if (isSelectAll != value)
                {
                    SetProperty(ref isSelectAll, value);
                    OnPropertyChanged("IsSelectAll");
                }
            }
        }
        /// <summary>
        /// The bar receives the command-producing methods themselves (method groups), not Command
        /// instances, for Cancel, Delete, the third toolbar item and Select.
        /// </summary>
        public NotificationPageViewModel()
        {
            SetNavBar();
            NavBarDetail.TxtCancel = TranslateLabel.Get("Cancel");
            NavBarDetail.TxtDelete = TranslateLabel.Get("Delete");
            NavBarDetail.CancelCommand = CancelCommand;
            NavBarDetail.DeleteCommand = DeleteCommand;
            NavBarDetail.ThirdToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.check.png");
            NavBarDetail.ThirdCommand = ShowSelect;
            NavBarDetail.SelectCommand = SelectAll;
            MessagingCenter.Subscribe(this, "BindingContextChanged.NotificationPageViewModel", (Page sender) =>
            {
                page = sender;
            });

            // The flag is set before the background load starts, so the load is not started again
            // while the flag stays set. The task is not awaited.
            if (!IsLoadConfigure)
            {
                IsLoadConfigure = true;
                Task.Run(async () =>
                {
                    await LoadConfiguration();
                });
            }

            // The list is filled on the main thread, as it is bound to the view; the constructor,
            // which may run on the main thread, does not wait for the request.
            Device.BeginInvokeOnMainThread(async () => { await GetData(); });
        }

        /// <summary>
        /// Shows the login page only when at least one notification has IsNeedLogin and an account
        /// object exists with an empty UserCode; a null App.UserAccount skips it. After login the
        /// redirect goes to a new NotificationPage bound to this same view model. IsNavigating is
        /// reset before Navigate is posted to the main thread.
        /// </summary>
        public void CheckLogin()
        {
            if (Notifications != null && Notifications.Count > 0)
            {
                if (Notifications.Count(x => x.IsNeedLogin) > 0)
                {
                    if (App.UserAccount != null && string.IsNullOrEmpty(App.UserAccount.UserCode))
                    {
                        var loginPage = ViewFactory.CreatePage<LoginPageViewModel, LoginPage>((vm, pg) =>
                        {
                            Page notificationPage = new NotificationPage
                            {
                                BindingContext = this
                            };
                            vm.SetRedirectPage(notificationPage);
                        }) as Page;

                        if (loginPage != null)
                        {
                            ViewModelBase.IsNavigating = false;
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Navigate(new NavigationPage(loginPage), true, pageName: "LoginPage");
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each run flips IsSelectAll, then sets every item's IsChecked to the new value while the
        /// items' IsSelectAll is raised, and clears it at the end. All with a lambda that returns
        /// true works as a foreach over every item. Example: starting from false, one tap checks
        /// every item and shows check.png; the next tap unchecks them all.
        /// </summary>
        public Command SelectAll()
        {
            return new Command(() =>
            {
                IsSelectAll = !IsSelectAll;
                Notifications.All(c => { c.IsSelectAll = true; return true; });
                Notifications.All(c =>
                {
                    c.IsChecked = IsSelectAll;
                    return true;
                });

                if (IsSelectAll)
                {
                    NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.check.png");
                }
                else
                {
                    NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");
                }
                Notifications.All(c => { c.IsSelectAll = false; return true; });
            });
        }

        /// <summary>
        /// Puts the bar back in normal list mode: select-all cleared with the unCheck icon, burger
        /// and third toolbar shown, select toolbar hidden. It does not change IsShowCancel or
        /// IsShowDelete; callers set those.
        /// </summary>
        public void SetNavBar()
        {
            IsSelectAll = false;
            NavBarDetail.SelectToolbarItemSource = ImageSource.FromResource("PELROBEX.Images.unCheck.png");
            NavBarDetail.Title = TranslateLabel.Get("Notification");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowBack = false;
            NavBarDetail.IsShowBurger = true;
            NavBarDetail.IsShowFirstToolbar = false;
            NavBarDetail.IsShowSecondToolbar = false;
            NavBarDetail.IsShowThirdToolbar = true;
            NavBarDetail.IsShowIcon = false;
            NavBarDetail.IsShowSelectToolbar = false;
            NavBarDetail.TxtSelectAll = TranslateLabel.Get("LblSelectAll");
        }

        /// <summary>
        /// Enters delete mode only when the list has items; with an empty list the command does
        /// nothing.
        /// </summary>
        public Command ShowSelect()
        {
            return new Command(() =>
            {
                if (Notifications.Count > 0)
                {
                    IsCheckboxVisible = true;
                    NavBarDetail.IsShowBurger = false;
                    NavBarDetail.IsShowThirdToolbar = false;
                    NavBarDetail.IsShowSelectToolbar = true;
                    NavBarDetail.IsShowCancel = true;
                    NavBarDetail.IsShowDelete = true;
                }
            });
        }

        /// <summary>
        /// Leaves selection mode and unchecks every item. Each item's IsSelectAll is raised for the
        /// bulk change and cleared after it, as SelectAll does, so the items can be opened again.
        /// </summary>
        public Command CancelCommand()
        {
            return new Command(() =>
            {
                NavBarDetail.IsShowDelete = false;
                NavBarDetail.IsShowCancel = false;
                IsCheckboxVisible = false;
                foreach (NotificationDTO n in Notifications)
                {
                    n.IsSelectAll = true;
                    if (n.IsChecked)
                    {
                        n.IsChecked = false;
                    }
                    n.IsSelectAll = false;
                }
                // Restores the burger and third toolbar after the cancel and delete items are
                // hidden above.
                SetNavBar();
            });
        }

        /// <summary>
        /// ConfigureAwait(true) keeps the continuation on the UI context, so the collection and the
        /// bar are changed there. With nothing checked, a warning toast is shown and no request is
        /// sent.
        /// </summary>
        public Command DeleteCommand()
        {
            return new Command(async () =>
            {
                if (await page.DisplayAlert("Confirm", TranslateLabel.Get("DeleteConfirmMessage"), TranslateLabel.Get("Yes"), TranslateLabel.Get("No")).ConfigureAwait(true))
                {
                    var list = Notifications.Where(x => x.IsChecked).ToList();
                    if (list != null && list.Count > 0)
                    {
                        await RemoveData(list).ConfigureAwait(true);
                        SetNavBar();
                        // Sent only after a delete attempt with at least one checked item;
                        // RemoveData shows its own toast on success or failure.
                        MessagingCenter.Send(this, "changeList");
                    }
                    else
                    {
                        ShowMessage(ToastNotificationType.Warning, TranslateLabel.Get("PleaseSelect"));
                    }
                }
            });
        }

        /// <summary>
        /// Toggles one item's check in delete mode, guarded by IsDeleteExecuting so a second tap
        /// waits until the first is done; outside delete mode it opens the item the same way as
        /// SelectedNotification.
        /// </summary>
        public Command SelectNotification
        {
            get
            {
                return new Command(async dto =>
                {
                    if (NavBarDetail.IsShowDelete)
                    {
                        // A tap that arrives while the flag is set is dropped.
                        if (!IsDeleteExecuting)
                        {
                            IsDeleteExecuting = true;
                            NotificationDTO selectedNotification = dto as NotificationDTO;
                            selectedNotification.IsSelectAll = false;
                            if(selectedNotification.IsChecked)
                            {
                                selectedNotification.IsChecked = false;
                            }
                            else
                            {
                                selectedNotification.IsChecked = true;
                            }
                            // ShowSelect re-applies the delete-mode bar only when the list is
                            // non-empty; the next lines set the checkbox, delete and cancel states
                            // either way.
                            ShowSelect().Execute(null);
                            IsCheckboxVisible = true;
                            NavBarDetail.IsShowDelete = true;
                            NavBarDetail.IsShowCancel = true;
                            IsDeleteExecuting = false;
                        }
                    }
                    else
                    {
                        NotificationDTO selectedNotification = dto as NotificationDTO;
                        if (selectedNotification != null
                        && !string.IsNullOrEmpty(selectedNotification.ItemCode))
                        {
                            Page itemPage;
                            using (Dialogs.Loading())
                            {
                                itemPage = await GetItemPage(selectedNotification).ConfigureAwait(false);
                            }
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Navigate(new NavigationPage(itemPage), false, pageName: "ProductDetailPage");
                            });
                        }
                        else if (selectedNotification != null)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                var notificationDetailPage = ViewFactory.CreatePage<NotificationDetailPageViewModel, NotificationDetailPage>((viewModel, detailPage) =>
                                {
                                    viewModel.Initial(selectedNotification);
                                }) as Page;
                                Navigate(notificationDetailPage, false, pageName: "NotificationDetailPage");
                            });
                        }
                    }

                });
            }
        }

        /// <summary>
        /// Joins the IDs with commas, so IDs 4 and 9 become "4,9", and posts them in Data with the
        /// device ID in the query string. The list holds the same instances taken from
        /// Notifications, so Remove finds them. On 200 the response body is shown as a success
        /// toast and delete mode is left. Any other status shows the body as a warning, and a
        /// missing response shows the generic error.
        /// </summary>
        private async Task RemoveData(List<NotificationDTO> notifications)
        {
            var client = HttpClientExtension.HttpClientInstance;
            string ids = string.Join(",", notifications.Select(x => x.NotificationID));
            var json = new ParameterValueDTO() { Data = ids };
            var response = await client.SendAsyncWithToken(API.BaseUrl + "Notification/PostRemoveNotification" + "?deviceID=" + Settings.GetUniqueID,
                HttpMethod.Post, json, Settings.CurrentUserLanguage).ConfigureAwait(true);

            if (response != null && response.Content != null)
            {
                string content;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    content = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    foreach (NotificationDTO noti in notifications)
                    {
                        Notifications.Remove(noti);
                    }
                    ShowMessage(ToastNotificationType.Success, content);
                    IsCheckboxVisible = false;
                    NavBarDetail.IsShowCancel = false;
                    NavBarDetail.IsShowDelete = false;
                }
                else
                {
                    content = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    ShowMessage(ToastNotificationType.Warning, content);
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Warning, TranslateLabel.Get("Error")).ConfigureAwait(false);
            }

        }

        /// <summary>
        /// Fetches notifications for this device; a null device ID becomes an empty, escaped query
        /// value. Started from the main thread with ConfigureAwait(true), so the items are added on
        /// the UI context. Items are appended and the collection is not cleared first.
        /// </summary>
        private async Task GetData()
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl
                + "Notification/GetNotification" + "?deviceID=" + Uri.EscapeDataString(Settings.GetUniqueID ?? ""), HttpMethod.Get).ConfigureAwait(true);
            string content;
            if (response != null && response.Content != null)
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    content = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    var notifications = JsonConvert.DeserializeObject<List<NotificationDTO>>(content);

                    foreach (NotificationDTO noti in notifications)
                    {
                        // Turns the two-character text backslash-n into a real line break.
                        // Example: "Line1\nLine2" as sent becomes two lines.
                        noti.Content = noti.Content.Replace("\\n", Environment.NewLine);
                        noti.TapCommand = SelectedNotification;
                        noti.IsSelectAll = false;
                        // A non-empty ImagePath becomes a URI image, falling back to the server
                        // placeholder URL through GetImageSourceOrDefault. An empty path uses the
                        // embedded placeholder resource.
                        if (!string.IsNullOrEmpty(noti.ImagePath))
                        {
                            if (!string.IsNullOrEmpty(noti.ImagePath))
                            {
                                noti.NotificationImageSource = ImageSource.FromUri(new Uri(noti.ImagePath.GetImageSourceOrDefault(API.Url + "Web/PlaceholderImage")));
                            }
                            else
                            {
                                noti.NotificationImageSource = ImageSource.FromUri(new Uri(API.Url + "Web/PlaceholderImage"));
                            }
                        }
                        else
                        {
                            noti.NotificationImageSource = ImageSource.FromResource("PELROBEX.Images.Placehold.png");
                        }
                        Notifications.Add(noti);
                    }
                }
                else
                {
                    content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    ShowMessage(ToastNotificationType.Warning, content);
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Warning, TranslateLabel.Get("Error")).ConfigureAwait(false);
            }
        }
    }
}
