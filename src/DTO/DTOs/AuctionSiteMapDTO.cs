namespace PELROBEX.DTO.DTOs
{
    public class AuctionSiteMapDTO
    {
        public string AuctionSiteDesc { get; set; }
        /// <summary>
        /// 0 in either coordinate means the site has no map position.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
