/*
 * Loads warehouse locations from the server, shows them in a bound list and opens the device's
 * maps app when a warehouse is selected. The constructor queues GetData on the main thread.
 * GetData shows a loading dialog, fetches and deserializes the JSON, then replaces ListDatas and
 * sets ListHeight from the item count and RowHeight. Setting SelectedHWMap to an entry with
 * nonzero coordinates opens a map URI on iOS or Android.
 */
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using PELROBEX.ViewModels;
using Newtonsoft.Json;
using PELROBEX;
using System.Net.Http;
using CYNENOR.LiveBid.Mobile.Adapter;

namespace PELROBEX.ViewModels
{
    public class WarehouseMapPageViewModel : ViewModelBase
    {
        private ObservableCollection<InWareHouseMapDTO> listDatas;
        public ObservableCollection<InWareHouseMapDTO> ListDatas
        {
            get
            {
                // Creating the collection on first read means bindings get an empty list rather
                // than null before GetData has filled it.
                if (listDatas == null)
                {
                    listDatas = new ObservableCollection<InWareHouseMapDTO>();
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
            get
            {
                return listHeight;
            }
            set
            {
                SetProperty(ref listHeight, value);
                OnPropertyChanged(nameof(ListHeight));
            }
        }

        /// <summary>
        /// This default row height of 65 is the per-item size used by GetData when it works out
        /// ListHeight.
        /// </summary>
        private int rowHeight = 65;
        public int RowHeight
        {
            get
            {
                return rowHeight;
            }
            set
            {
                SetProperty(ref rowHeight, value);
                OnPropertyChanged(nameof(RowHeight));
            }
        }

        private InWareHouseMapDTO selectedWHMap;

        public InWareHouseMapDTO SelectedHWMap
        {
            get 
            { 
                return selectedWHMap; 
            }
            set
            {
                // A null selection, or one whose latitude or longitude is exactly 0, is ignored
                // and leaves the stored selection unchanged. This setter never raises a change
                // notification.
                if (value != null && value.Latitude != 0 && value.Longitude != 0)
                {
                    selectedWHMap = value;

                    // On any platform other than iOS and Android the selection is stored but no
                    // map is opened.
                    switch (Device.OS)
                    {
                        case TargetPlatform.iOS:
                            Device.BeginInvokeOnMainThread(
                                () => Device.OpenUri(new Uri(string.Format("http://maps.apple.com/?ll={0},{1}", selectedWHMap.Latitude, selectedWHMap.Longitude))));
                                break;
                        case TargetPlatform.Android:
                            // The geo URI centers the map on the coordinates and drops a pin at
                            // the same point, labelled with WareHouseName.
                            Device.BeginInvokeOnMainThread(
                                () => Device.OpenUri(new Uri(string.Format("geo:{0},{1}?q={2},{3}({4})", selectedWHMap.Latitude, selectedWHMap.Longitude, selectedWHMap.Latitude,selectedWHMap.Longitude, selectedWHMap.WareHouseName))));
                            break;
                    }
                }
            }
        }
        public WarehouseMapPageViewModel()
        {
            this.NavBarDetail.Title = TranslateLabel.Get("WarehouseLocation");
            NavBarDetail.IsShowNavbarTitle = false;
            NavBarDetail.IsShowNavbarSubTitle = false;
            NavBarDetail.IsShowTitle = true;

            NavBarDetail.IsShowBack = false;
            NavBarDetail.IsShowBurger = true;
            // The call is not awaited, so the constructor returns before the data arrives. It runs on
            // the main thread, as the list is bound to the page and the side menu builds this view
            // model on a worker thread.
            Device.BeginInvokeOnMainThread(() => GetData());
        }

        public async Task GetData()
        {
           var client = HttpClientExtension.HttpClientInstance;
            using (Dialogs.Loading())
            {
                await Task.Delay(300);

                  // The company code is fixed in the query string, so every call requests the same
                  // company's warehouses.
                  var url = $"{API.BaseUrl}" + $"AuctionSiteMap/GetWareHouseMap/?companyCode=001";

                    // The code after this point stays on the main thread that GetData runs on.
                    HttpResponseMessage response = await client.SendAsyncWithToken(url, HttpMethod.Get, null, SS.Xamarin.Helpers.Settings.CurrentUserLanguage).ConfigureAwait(true);
                var result = string.Empty;
                // A missing response or any status other than OK leaves ListDatas and ListHeight
                // unchanged. The loading dialog still closes when the using block ends.
                if (response != null && response.Content != null && response.StatusCode == HttpStatusCode.OK)
                {
                    result = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    ListDatas = new ObservableCollection<InWareHouseMapDTO>(JsonConvert.DeserializeObject<List<InWareHouseMapDTO>>(result));
                    // For example, 10 items give 10 * 65 + 20 = 670.
                    ListHeight = ListDatas.Count * RowHeight + 20;
                    // If that total is at most the page height, for example 800, ListHeight
                    // becomes 800. The list is therefore never shorter than the page.
                    if(ListHeight <= Application.Current.MainPage.Height)
                        ListHeight = (int)(float)Application.Current.MainPage.Height;

                }
            }
        }
    }
}
