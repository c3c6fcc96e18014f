using System.Collections.Generic;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// What a catalogue page hands to the detail page so going back can rebuild it.
    /// </summary>
    public class CatalogInitialDataDTO
    {
        public List<ProductDTO> ProductList { get; set; }
        public AuctionSiteDescDTO SiteDescription { get; set; }
        public AuctionLane Lane { get; set; }
        public bool IsShowList { get; set; }
    }
}
