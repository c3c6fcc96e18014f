/*
 * Holds one product's live bidding state. It derives from ObservableProperty so that AuctionPrice
 * and IsLeader notify bound views when set, while the other properties are plain. Setting
 * StepPrice also fills the ShowStepPrice display text.
 */
using SS.Xamarin.Controls;
using Xamarin.Forms;

namespace PELROBEX.DTOs
{
    public class LiveBidDTO : ObservableProperty
    {
        public LiveBidDTO()
        {

        }

        public string ProductID { get; set; }
        public string ProductName { get; set; }

        public string Color { get; set; }
        public string Year { get; set; }
        public string ColorAndYear
        {
            get { return Color + " " + Year; }
        }
        public string LicensePlateNo { get; set; }
        public string Mile { get; set; }
        public string LocationName { get; set; }
        private decimal auctionPrice = 0;
        public decimal AuctionPrice
        {
            get { return auctionPrice; }
            set { 
                auctionPrice = value;
                // The name passed must match the property name exactly, or bindings to
                // AuctionPrice will not refresh.
                this.OnPropertyChanged("AuctionPrice");
            }
        }
        decimal stepPrice { get; set; }
        /// <summary>
        /// Neither this setter nor ShowStepPrice calls OnPropertyChanged, unlike AuctionPrice and
        /// IsLeader.
        /// </summary>
        public decimal StepPrice
        {
            get { return stepPrice; }
            set 
            { 
                stepPrice = value;
                // For example, 500 gives "+ 500". The number is formatted with the current
                // culture, so the decimal separator follows the device settings.
                ShowStepPrice = "+ " + value.ToString();
            }
        }
        /// <summary>
        /// The setter is public, so a direct assignment can leave this text out of step with
        /// StepPrice.
        /// </summary>
        public string ShowStepPrice { get;  set; }

        public string ProductTypeName { get; set; }
        public string Lane { get; set; }
        public ImageSource ProductImageSource { get; set; }

        public string ProductGrade { get; set; }

        public string LotNo { get; set; }

        private bool isMyFavorite = false;
        public bool IsMyFavorite
        {
            get { return isMyFavorite; }
            set { isMyFavorite = value;}
        }

        private bool isMyProxyBid = false;
        public bool IsMyProxyBid
        {
            get { return isMyProxyBid; }
            set { isMyProxyBid = value;}
        }

        private bool isProxyBid = false;
        public bool IsProxyBid
        {
            get { return isProxyBid; }
            set { isProxyBid = value; }
        }

        private bool isLeader = false;
        public bool IsLeader{
            get { return isLeader; }
            set { 
                isLeader = value;
                // Notifies on every set, even when the value is unchanged.
                this.OnPropertyChanged("IsLeader");
            }
        }
       
    }
}
