using System;

namespace PELROBEX.DTO.DTOs
{
    public class AuctionSiteDescDTO
    {
        public string AuctionSiteDesc { get; set; }
        public int AuctionLaneNo { get; set; }
        public int CountItem { get; set; }
        public DateTime AuctionEventDate { get; set; }
        /// <summary>
        /// Catalogue page reached so far; above 0 when the catalogue is rebuilt on going back.
        /// </summary>
        public int PageNum { get; set; }
        public bool IsBack { get; set; }
    }
}
