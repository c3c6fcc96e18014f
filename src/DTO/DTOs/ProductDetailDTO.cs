using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// One vehicle with the signed-in user's favourite and proxy-bid state. The bid and favourite
    /// fields notify, since the page changes them while it is shown.
    /// </summary>
    public class ProductDetailDTO : INotifyPropertyChanged
    {
        private string userProxyPrice;
        private decimal? proxyPrice;
        private bool isFavorite;
        private bool isMyProxyBidItem;

        public event PropertyChangedEventHandler PropertyChanged;

        public string CompanyCode { get; set; }
        public string ItemCode { get; set; }
        public int AuctionItemID { get; set; }
        public string DisplayProductName { get; set; }
        public string DisplayLicensePlateNo { get; set; }
        public string LotNo { get; set; }
        public string Color { get; set; }
        public string Year { get; set; }
        public string Mile { get; set; }
        public string ProductGrade { get; set; }
        /// <summary>
        /// "03" when the catalogue is closed; the item can then not be made a favourite.
        /// </summary>
        public string CatalogStatus { get; set; }
        public bool IsAuction { get; set; }
        public DateTime TimeServer { get; set; }
        /// <summary>
        /// Proxy bids can be placed or cancelled only before this time.
        /// </summary>
        public DateTime LimitTimeAution { get; set; }
        public int FavouriteItemID { get; set; }
        public int ProxyItemID { get; set; }

        /// <summary>
        /// The user's proxy price as typed or saved, e.g. "25,000"; empty when there is none.
        /// Setting it also sets ProxyPrice.
        /// </summary>
        public string UserProxyPrice
        {
            get { return userProxyPrice; }
            set
            {
                userProxyPrice = value;
                ProxyPrice = decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var price) ? price : (decimal?)null;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// UserProxyPrice as a number; null when it is empty or not a number.
        /// </summary>
        public decimal? ProxyPrice { get { return proxyPrice; } set { proxyPrice = value; OnPropertyChanged(); } }

        public bool IsFavorite { get { return isFavorite; } set { isFavorite = value; OnPropertyChanged(); } }

        public bool IsMyProxyBidItem { get { return isMyProxyBidItem; } set { isMyProxyBidItem = value; OnPropertyChanged(); } }

        /// <summary>
        /// Image sequence numbers hidden when the item is not in an auction.
        /// </summary>
        public List<int> SeqNotShow { get; set; }
        public List<ProductImageDTO> Images { get; set; }

        /// <summary>
        /// The photos to show, built from Images by the page.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<ProductDetailImageDTO> ProductDetailImages { get; } = new ObservableCollection<ProductDetailImageDTO>();

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
