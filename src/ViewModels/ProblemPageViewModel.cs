/*
 * Backs a problem report form. The constructor fills name and email from the signed-in account,
 * sets the navigation bar, then blocks until two requests finish: one for the request type list
 * and one for the registered user. The request type list gets a prompt entry with an empty value
 * at index 0. Receiving user data copies Mobile1 into the form's telephone. SubmitCommand posts
 * ProblemDTO when IsValid holds, then shows the server text on 400, or a success toast and cleared
 * fields on 200.
 */
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using Newtonsoft.Json;
using SS.Xamarin;
using SS.Xamarin.DTOs;
using SS.Xamarin.Helpers;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PELROBEX.ViewModels
{
    public class ProblemPageViewModel : ViewModelBase
    {
        private ProblemDTO problemDTO;
        private ByRegisterUserDTO byRegisterUserDTO;

        public ProblemDTO ProblemDTO
        {
            get { return problemDTO; }
            set
            {
                SetProperty(ref problemDTO, value);
                OnPropertyChanged("ProblemDTO");
                // EnableButton is notified with every ProblemDTO replacement; only in-place field
                // changes go unreported here.
                OnPropertyChanged("EnableButton");
            }
        }

        public ByRegisterUserDTO ByRegisterUserDTO
        {
            get
            {
                return byRegisterUserDTO;
            }
            set
            {

                // The phone is copied into the current ProblemDTO before storing; a ProblemDTO
                // assigned later does not get it.
                if (value != null && ProblemDTO != null)
                {
                    ProblemDTO.Telephone = value.Mobile1;
                }
                SetProperty(ref byRegisterUserDTO, value);
            }
        }

        private List<ListItem> requestTypeList;
        public List<ListItem> RequestTypeList
        {
            get
            {
                if (requestTypeList == null)
                {
                    requestTypeList = new List<ListItem>();
                }
                return requestTypeList;
            }
            set
            {
                SetProperty(ref requestTypeList, value);
                OnPropertyChanged("RequestTypeList");
            }
        }

        public ProblemPageViewModel()
        {
            ProblemDTO = new ProblemDTO();
            // App.UserAccount is dereferenced directly, so it must be non-null when this view
            // model is created.
            if (!string.IsNullOrEmpty(App.UserAccount.UserCode))
            {
                ProblemDTO.Name = App.UserAccount.UserName;
                ProblemDTO.Email = App.UserAccount.Email;
            }

            NavBarDetail.Title = TranslateLabel.Get("LblProblem");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowBack = false;
            NavBarDetail.IsShowBurger = true;

            // GetRequestTypeList awaits the list request and then the user request in order.
            // WaitAll makes the constructor return only after both have finished or failed.
            Task GetRequestTypeListTask = GetRequestTypeList();

            Task.WaitAll(new Task[] { GetRequestTypeListTask });
        }

        protected async Task GetRequestTypeList()
        {
            await GetListItem("Problem/GetRequestTypeListItem/").ConfigureAwait(false);
            await GetUserData("Problem/GetRegisterUser/").ConfigureAwait(false);
        }

        public async Task GetListItem(string api)
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + api + "", HttpMethod.Get).ConfigureAwait(false);
            string content = string.Empty;
            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var items = JsonConvert.DeserializeObject<List<ListItem>>(content);
                if (items != null)
                {
                    // The prompt entry has an empty Value, so choosing it leaves RequestTypeID
                    // empty. A null deserialization leaves the previous list in place.
                    items.Insert(0, new ListItem() { Text = TranslateLabel.Get("LblProblemType"), Value = string.Empty });
                    RequestTypeList = items;
                }
            }
            else
            {
                // A missing response or any non-200 status shows the generic error, not the server
                // text.
                ShowMessage(ToastNotificationType.Warning, TranslateLabel.Get("Error")).ConfigureAwait(false);
            }
        }

        public async Task GetUserData(string api)
        {
            var response = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + api + "", HttpMethod.Get).ConfigureAwait(false);
            string content = string.Empty;
            if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
            {
                content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var item = JsonConvert.DeserializeObject<ByRegisterUserDTO>(content);
                if (item != null)
                {
                    ByRegisterUserDTO = item;
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Warning, TranslateLabel.Get("Error")).ConfigureAwait(false);
            }
        }

        public Command SubmitCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (ProblemDTO.IsValid)
                    {
                        var client = HttpClientExtension.HttpClientInstance;
                        HttpResponseMessage response = null;
                        using (Dialogs.Loading())
                        {
                            await Task.Delay(100);
                            response = await client.SendAsyncWithToken(API.BaseUrl + "Problem/PostProblem", HttpMethod.Post, ProblemDTO, Settings.CurrentUserLanguage).ConfigureAwait(true);
                        }
                        if (response != null && response.Content != null)
                        {
                            // Statuses other than 400 and 200 show nothing.
                            if (response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                string content = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                ShowMessage(ToastNotificationType.Warning, content).ConfigureAwait(false);
                            }
                            else if (response.StatusCode == HttpStatusCode.OK)
                            {
                                ShowMessage(ToastNotificationType.Success, TranslateLabel.Get("Successfully")).ConfigureAwait(false);
                                ClearText();
                            }
                        }
                        else
                        {
                            ShowMessage(ToastNotificationType.Warning, TranslateLabel.Get("Error")).ConfigureAwait(false);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Clears the text fields but keeps RequestTypeID, so the chosen type stays selected.
        /// </summary>
        public void ClearText()
        {
            ProblemDTO.Name = "";
            ProblemDTO.Email = "";
            ProblemDTO.Telephone = "";
            ProblemDTO.Description = "";
            ProblemDTO.Subject = "";
        }

        /// <summary>
        /// Returns false at the first empty required field among request type, name, email,
        /// telephone, subject and description. A null problemDTO returns true.
        /// </summary>
        private bool CheckSubmit()
        {
            if (problemDTO != null)
            {
                if (string.IsNullOrEmpty(problemDTO.RequestTypeID))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(problemDTO.Name))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(problemDTO.Email))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(problemDTO.Telephone))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(problemDTO.Subject))
                {
                    return false;
                }
                if (string.IsNullOrEmpty(problemDTO.Description))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
