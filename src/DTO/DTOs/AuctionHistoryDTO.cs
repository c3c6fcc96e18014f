using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// One auction date of a buyer's history, shown as an accordion row whose state changes notify.
    /// </summary>
    public class AuctionHistoryDTO : INotifyPropertyChanged
    {
        private bool isSelected;
        private ObservableCollection<ProductDTO> productList;
        private Color activeColor;
        private Color txtColor;
        private int detailHeight;
        private int detailListHeight;

        public event PropertyChangedEventHandler PropertyChanged;

        public string UserCode { get; set; }
        public DateTime AuctionEventDate { get; set; }

        [JsonIgnore]
        public Command SelectCommand { get; set; }

        /// <summary>
        /// True while the date is open.
        /// </summary>
        public bool IsSelected { get { return isSelected; } set { isSelected = value; OnPropertyChanged(); } }

        /// <summary>
        /// Items of the date; empty while it is closed.
        /// </summary>
        public ObservableCollection<ProductDTO> ProductList { get { return productList; } set { productList = value; OnPropertyChanged(); } }

        [JsonIgnore]
        public Color ActiveColor { get { return activeColor; } set { activeColor = value; OnPropertyChanged(); } }

        [JsonIgnore]
        public Color TxtColor { get { return txtColor; } set { txtColor = value; OnPropertyChanged(); } }

        public int DetailHeight { get { return detailHeight; } set { detailHeight = value; OnPropertyChanged(); } }

        public int DetailListHeight { get { return detailListHeight; } set { detailListHeight = value; OnPropertyChanged(); } }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
