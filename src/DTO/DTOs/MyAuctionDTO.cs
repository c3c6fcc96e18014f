namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// A buyer's auction summary for one year.
    /// </summary>
    public class MyAuctionDTO
    {
        public int Year { get; set; }
        public string UserCode { get; set; }
        public string BuyerCode { get; set; }
        public int NoOfItems { get; set; }
        public int? Ranking { get; set; }
    }
}
