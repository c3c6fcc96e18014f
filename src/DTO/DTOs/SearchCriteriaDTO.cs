namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// Query values of the search, favourite, proxy and history lists; Year 0 means any year.
    /// </summary>
    public class SearchCriteriaDTO
    {
        public string CompanyCode { get; set; }
        public string ProductCategoryCode { get; set; }
        public string BrandCode { get; set; }
        public string ModelCode { get; set; }
        public string SubModelCode { get; set; }
        public string GearCode { get; set; }
        public string CcID { get; set; }
        public int Year { get; set; }
        public string StatusGroupCode { get; set; }
        public string LangCode { get; set; }
        public string UserCode { get; set; }
        /// <summary>
        /// yyyyMMdd.
        /// </summary>
        public string AuctionEventDate { get; set; }
        public string Status { get; set; }
        public int PageSize { get; set; }
        public int PageNum { get; set; }
        public bool IsBack { get; set; }
    }
}
