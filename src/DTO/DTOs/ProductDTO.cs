using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// One vehicle row of the catalogue, search, favourite, proxy-bid and history lists. Selection
    /// changes notify the bound row.
    /// </summary>
    public class ProductDTO : INotifyPropertyChanged
    {
        private bool isShowSelect;
        private Command tapCommand;

        public event PropertyChangedEventHandler PropertyChanged;

        public string CompanyCode { get; set; }
        public string ItemCode { get; set; }
        public string LotNo { get; set; }
        public string ProductName { get; set; }
        public string LicensePlateNo { get; set; }
        public string Color { get; set; }
        public string Year { get; set; }
        public string Mile { get; set; }
        public string ProductGrade { get; set; }
        /// <summary>
        /// 0 when the item is not the user's favourite.
        /// </summary>
        public int FavouriteItemID { get; set; }
        /// <summary>
        /// 0 when the user has no proxy bid on the item.
        /// </summary>
        public int ProxyItemID { get; set; }
        public bool IsFavorite { get; set; }
        public bool IsMyProxyBidItem { get; set; }

        /// <summary>
        /// Notifies, since some lists set it after their rows are bound.
        /// </summary>
        [JsonIgnore]
        public Command TapCommand { get { return tapCommand; } set { tapCommand = value; OnPropertyChanged(); } }

        public bool IsShowSelect
        {
            get { return isShowSelect; }
            set { isShowSelect = value; OnPropertyChanged(); }
        }

        public bool IsSelected { get; private set; }

        /// <summary>
        /// Write-only: ticks or unticks the row and notifies IsSelected.
        /// </summary>
        public bool SetSelected
        {
            set { IsSelected = value; OnPropertyChanged(nameof(IsSelected)); }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
