// Stand-in for the auction backend (stubs/Server): the records of its in-memory store, as seed.json spells them.
using PELROBEX.DTO.DTOs;
using PELROBEX.DTOs;

namespace PELROBEX.Server
{
    /// <summary>
    /// A user account. ProfileCode "91" is a buyer, "90" a visitor.
    /// </summary>
    public class User
    {
        public string UserCode { get; set; }
        public string Password { get; set; }
        public string ProfileCode { get; set; }
        public string BuyerCode { get; set; }
        public string SellerCode { get; set; }
        public bool HasAuctionPermission { get; set; }
        public bool HaveProxyPermission { get; set; }
        public bool IsMainAccount { get; set; }
        /// <summary>
        /// Login answers ReturnStatus 5 until the password is changed.
        /// </summary>
        public bool MustChangePassword { get; set; }
        /// <summary>
        /// Auction categories the buyer holds, and the membership fee paid for them.
        /// </summary>
        public List<string> Categories { get; set; } = new();
        public decimal PaidFee { get; set; }
        public ByRegisterUserDTO Profile { get; set; } = new();
        /// <summary>
        /// The five documents (index 0 is slot 1); null bytes mean an empty slot.
        /// </summary>
        public byte[][] Files { get; set; } = new byte[5][];
        public string[] FileExtensions { get; set; } = new string[5];

        public bool IsBuyer => ProfileCode == "91";
        public string UserName => Profile.IsCorporation ? Profile.FirstName : $"{Profile.FirstName} {Profile.LastName}".Trim();
    }

    /// <summary>
    /// An auction lane on day Day (offset from today) at Time; CatalogId 0 means it has no catalogue.
    /// </summary>
    public class Lane
    {
        public int Id { get; set; }
        public int Day { get; set; }
        public TimeSpan Time { get; set; }
        public int Site { get; set; }
        public int LaneNo { get; set; }
        public string Category { get; set; }
        public int CatalogId { get; set; }
        public bool Viewable { get; set; }
        public DateTime Date => DateTime.Today.AddDays(Day);
        /// <summary>
        /// Not yet over: its vehicles are up for auction and take proxy bids until the day ends.
        /// </summary>
        public bool IsOpen => Day >= 0;
    }

    public class Site : AuctionSiteMapDTO
    {
        public int Id { get; set; }
    }

    /// <summary>
    /// A vehicle; Lane 0 means it is in no catalogue (sold stock).
    /// </summary>
    public class Vehicle
    {
        public string ItemCode { get; set; }
        public string LotNo { get; set; }
        public int Lane { get; set; }
        public string Category { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public string SubModel { get; set; }
        public string Gear { get; set; }
        public string Cc { get; set; }
        public int Year { get; set; }
        public string Name { get; set; }
        public string Plate { get; set; }
        public string Color { get; set; }
        public string Mile { get; set; }
        public string Grade { get; set; }
        public decimal Price { get; set; }
        public int Photos { get; set; }
        public List<int> SeqNotShow { get; set; } = new();
        public int AuctionItemID { get; set; }
    }

    /// <summary>
    /// A picker entry; Parent is the code it belongs to (category of a brand, brand of a model, country of a province...).
    /// </summary>
    public class Lookup
    {
        public string Value { get; set; }
        public string Text { get; set; }
        public string Parent { get; set; }
    }

    public class Category
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Fee { get; set; }
        public decimal BuyerFee { get; set; }
        public int FeeId { get; set; }
    }

    /// <summary>
    /// A side-menu entry; For is "guest", "user" (signed in) or "all".
    /// </summary>
    public class MenuEntry : MasterMenuItem
    {
        public string For { get; set; }
    }

    /// <summary>
    /// A notification for one device or user code, or for every device ("*").
    /// </summary>
    public class Notice : NotificationDTO
    {
        public string Device { get; set; }
    }

    public class Favourite
    {
        public int Id { get; set; }
        public string UserCode { get; set; }
        public string ItemCode { get; set; }
    }

    public class ProxyBid
    {
        public int Id { get; set; }
        public string UserCode { get; set; }
        public string ItemCode { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>
    /// A vehicle the user won, YearsAgo years and DaysAgo days back (kept within that year).
    /// </summary>
    public class Purchase
    {
        public string UserCode { get; set; }
        public string ItemCode { get; set; }
        public int YearsAgo { get; set; }
        public int DaysAgo { get; set; }
        public decimal Price { get; set; }
        public bool Paid { get; set; }
        public DateTime Date
        {
            get
            {
                var date = DateTime.Today.AddYears(-YearsAgo).AddDays(-DaysAgo);
                return date.Year == DateTime.Today.Year - YearsAgo ? date : new DateTime(DateTime.Today.Year - YearsAgo, 1, 1);
            }
        }
    }

    public class PasswordPolicy
    {
        public List<string> Messages { get; set; }
        public string Pattern { get; set; }
    }
}
