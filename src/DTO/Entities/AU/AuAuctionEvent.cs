using System;

namespace PELROBEX.DTO.Entities.AU
{
    /// <summary>
    /// A day with an auction, marked on the calendar.
    /// </summary>
    public class AuAuctionEvent
    {
        public DateTime AuctionEventDate { get; set; }
    }
}
