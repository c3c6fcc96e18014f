/*
 * Holds the display data for one catalog entry, with favorite and bid flags kept in plain backing
 * fields, and pairs two entries so one row can show them side by side.
 */
using Xamarin.Forms;

namespace PELROBEX.DTOs
{
    public class CatalogItem
    {
        public CatalogItem()
        {
        }

        public string ProductName { get; set; }
        public string ItemCode { get; set; }
        public string Color { get; set; }
        public string Year { get; set; }
        /// <summary>
        /// Rebuilt on every read, e.g. Color "Red" and Year "2019" give "Red 2019"; a null part
        /// becomes empty, so a null Color gives " 2019".
        /// </summary>
        public string ColorAndYear
        {
            get { return Color + " " + Year; }
        }
        public string LicensePlateNo { get; set; }
        public string Mile { get; set; }
        public ImageSource ProductImageSource { get; set; }

        public string ProductGrade { get; set; }

        public string LotNo { get; set; }

        private bool isMyFavorite = false;
        /// <summary>
        /// The flag setters raise no change notification, so a view bound to them does not hear
        /// about later changes.
        /// </summary>
        public bool IsMyFavorite
        {
            get { return isMyFavorite; }
            set { isMyFavorite = value; }
        }

        private bool isMyProxyBid = false;
        public bool IsMyProxyBid
        {
            get { return isMyProxyBid; }
            set { isMyProxyBid = value; }
        }

        private bool isLiveBid = false;
        public bool IsLiveBid
        {
            get { return isLiveBid; }
            set { isLiveBid = value; }
        }

        private bool isProxyBid = false;
        public bool IsProxyBid
        {
            get { return isProxyBid; }
            set { isProxyBid = value; }
        }
    }

    /// <summary>
    /// Groups two items into one row; nothing here requires both columns to be set.
    /// </summary>
    public class CatalogItemCols
    {
        public CatalogItem LeftCol { get; set; }
        public CatalogItem RightCol { get; set; }
    }
}
