namespace PELROBEX.DTO.Entities.IN
{
    /// <summary>
    /// A product category a buyer may register for, with its membership fee.
    /// </summary>
    public class InProductCategory
    {
        public string CompanyCode { get; set; }
        public string ProductCategoryCode { get; set; }
        public string ProductCategoryName { get; set; }
        public decimal MemberFee { get; set; }
        public decimal BuyerFee { get; set; }
        public int MembershipFeeID { get; set; }
        /// <summary>
        /// Absolute icon URL.
        /// </summary>
        public string ImageIcon { get; set; }
        /// <summary>
        /// True when the buyer already holds the category.
        /// </summary>
        public bool Checks { get; set; }
    }
}
