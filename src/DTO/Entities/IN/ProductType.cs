using System.ComponentModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace PELROBEX.DTO.Entities.IN
{
    /// <summary>
    /// A category row of the auction-rights list; Checks notifies the bound row.
    /// </summary>
    public class ProductType : INotifyPropertyChanged
    {
        private bool checks;

        public event PropertyChangedEventHandler PropertyChanged;

        public string CompanyCode { get; set; }
        public string ProductCategoryCode { get; set; }
        public string ProductCategoryName { get; set; }
        public int MembershipFeeID { get; set; }
        /// <summary>
        /// Formatted with group separators, e.g. "1,500".
        /// </summary>
        public string MemberFee { get; set; }
        public decimal BuyerFee { get; set; }
        public string Currency { get; set; }
        [JsonIgnore]
        public ImageSource ImageIcon { get; set; }

        public bool Checks
        {
            get { return checks; }
            set { checks = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Checks))); }
        }

        /// <summary>
        /// Checks as loaded from the server, to tell whether the user changed it.
        /// </summary>
        public bool ChecksTemp { get; set; }
    }
}
