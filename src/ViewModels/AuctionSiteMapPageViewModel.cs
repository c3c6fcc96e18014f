/*
 * Loads auction site locations from a web API into a bindable list and opens the device's maps app
 * for the site the user picks. The constructor schedules GetData on the main thread. GetData
 * fetches and deserializes the list, replaces ListDatas, and then sizes ListHeight from the row
 * count and RowHeight. Picking an item with non-zero coordinates opens an Apple Maps link on iOS
 * or a geo URI on Android.
 */
using Acr.UserDialogs;
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using Newtonsoft.Json;
using SS.Xamarin.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PELROBEX.ViewModels
{
    public class AuctionSiteMapPageViewModel: ViewModelBase
    {
        private ObservableCollection<AuctionSiteMapDTO> listDatas;


        /// <summary>
        /// The getter creates an empty collection on first read, so bindings never see null.
        /// GetData replaces the whole collection rather than adding to it.
        /// </summary>
        public ObservableCollection<AuctionSiteMapDTO> ListDatas
        {
            get
            {
                if (listDatas == null)
                {
                    listDatas = new ObservableCollection<AuctionSiteMapDTO>();
                }
                return listDatas;
            }
            set
            {
                SetProperty(ref listDatas, value);
                OnPropertyChanged(nameof(ListDatas));
            }
        }

        private int listHeight;

        public int ListHeight
        {
            get { return listHeight; }
            set
            {
                SetProperty(ref listHeight, value);
                OnPropertyChanged(nameof(ListHeight));
            }
        }

        /// <summary>
        /// Height of one list row, used by GetData to work out ListHeight; it starts at 65.
        /// </summary>
        private int rowHeight = 65;


        public int RowHeight
        {
            get { return rowHeight; }
            set
            {
                SetProperty(ref rowHeight, value);
                OnPropertyChanged(nameof(RowHeight));
            }
        }

        private AuctionSiteMapDTO selectedSiteMap;

        public AuctionSiteMapDTO SelectedSiteMap
        {
            get { return selectedSiteMap; }
            set
            {
                // A null item, or one with either coordinate equal to zero, is not stored, so
                // SelectedSiteMap keeps its previous value and no map opens.
                if (value != null && value.Latitude != 0 && value.Longitude != 0)
                {
                    selectedSiteMap = value;
                    // On platforms other than iOS and Android, the selection is stored but nothing
                    // is opened.
                    switch (Xamarin.Forms.Device.OS)
                    {
                        case TargetPlatform.iOS:
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                            {
                                Device.OpenUri(new Uri($"http://maps.apple.com/?ll={selectedSiteMap.Latitude},{selectedSiteMap.Longitude}"));
                            });
                            break;
                        case TargetPlatform.Android:
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                            {
                                // The geo URI repeats the coordinates in the query and appends the
                                // escaped site description in parentheses as the pin label. A null
                                // description gives an empty label.
                                Device.OpenUri(new Uri($"geo:{selectedSiteMap.Latitude},{selectedSiteMap.Longitude}?q={selectedSiteMap.Latitude},{selectedSiteMap.Longitude}({Uri.EscapeDataString(selectedSiteMap.AuctionSiteDesc ?? "")})"));
                            });
                            break;
                    }
                }
            }
        }

        public AuctionSiteMapPageViewModel()
        {
            NavBarDetail.Title = TranslateLabel.Get("AuctionLocation");

            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;
            NavBarDetail.IsShowBack = false;
            NavBarDetail.IsShowBurger = true;

            // The call is not awaited, so the constructor returns before the data arrives and the
            // list starts out empty. It runs on the main thread, as the list is bound to the page
            // and the side menu builds this view model on a worker thread.
            Device.BeginInvokeOnMainThread(() => GetData());
        }

        public async Task GetData()
        {
            HttpClient httpClient = HttpClientExtension.HttpClientInstance;
            // The loading overlay stays up until the using block ends, so it covers both the
            // request and the list update. It is also disposed if an exception is thrown.
            using (Dialogs.Loading("", null, null, true, MaskType.Black))
            {
                await Task.Delay(300);
                HttpResponseMessage response = await httpClient.SendAsyncWithToken($"{API.BaseUrl}AuctionSiteMap/GetAuctionSiteMap/?companyCode=001", HttpMethod.Get,
                    null, Settings.CurrentUserLanguage, "application/json").ConfigureAwait(true);
                string responseContent = string.Empty;
                // A missing response or any status other than 200 leaves the current list and
                // height unchanged.
                if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
                {
                    responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    List<AuctionSiteMapDTO> dt = JsonConvert.DeserializeObject<List<AuctionSiteMapDTO>>(responseContent);
                    ListDatas = new ObservableCollection<AuctionSiteMapDTO>(dt);
                    // For example, 10 rows at 65 plus 20 gives 670. If the page is 800 high, the
                    // next step raises ListHeight to 800, so the list is never shorter than the
                    // page.
                    ListHeight = ListDatas.Count * RowHeight + 20;
                    if (ListHeight <= App.Current.MainPage.Height)
                    {
                        // The page height is a double, so the cast drops any fractional part.
                        ListHeight = (int)(float)App.Current.MainPage.Height;
                    }
                }
            }

        }

    }
}
