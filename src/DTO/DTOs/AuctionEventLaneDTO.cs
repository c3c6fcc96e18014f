using System;

namespace PELROBEX.DTO.DTOs
{
    public class AuctionEventLaneDTO
    {
        public string CompanyCode { get; set; }
        public int AuctionEventLaneID { get; set; }
        /// <summary>
        /// 0 when the lane has no catalogue; such a lane, or one not viewable on the web portal, cannot be opened.
        /// </summary>
        public int AuctionCatalogID { get; set; }
        public bool CanViewOnWebPortal { get; set; }
        /// <summary>
        /// "CR" car, "MT" motorcycle or "OT" other.
        /// </summary>
        public string ProductCategoryCode { get; set; }
        public string AuctionSiteDesc { get; set; }
        public int AuctionLaneNo { get; set; }
        public TimeSpan AuctionEventLaneTime { get; set; }
    }
}
