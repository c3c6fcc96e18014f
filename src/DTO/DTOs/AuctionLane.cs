/*
 * Holds one calendar lane's identifiers, site name, lane label and start time, plus a car image
 * and three colours for the row, which Json.NET never reads or writes.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// A calendar lane row built from AuctionEventLaneDTO.
    /// </summary>
    public class AuctionLane
    {
        public string CompanyCode { get; set; }
        public int auctionEventLaneID { get; set; }
        public int AuctionCatalogID { get; set; }
        public bool CanViewOnWebPortal { get; set; }
        public string LocationName { get; set; }
        public string Lane { get; set; }
        /// <summary>
        /// Shown through the format property below: 9 h 30 min 20 s reads "09:30", which drops the
        /// seconds and any whole days.
        /// </summary>
        public TimeSpan AuctionTime { get; set; }
        /// <summary>
        /// AuctionTime as hours and minutes, e.g. "09:30".
        /// </summary>
        public string AuctionEventLaneTimeFormat => AuctionTime.ToString(@"hh\:mm");
        [JsonIgnore]
        public ImageSource CarImageSource { get; set; }
        [JsonIgnore]
        public Color LaneNameColor { get; set; }
        [JsonIgnore]
        public Color LaneColor { get; set; }
        [JsonIgnore]
        public Color TimeColor { get; set; }
    }
}
