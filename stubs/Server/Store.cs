// Stand-in for the auction backend (stubs/Server): its in-memory store, seeded from seed.json, and the rules that change it.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using PELROBEX.DTO.DTOs;
using PELROBEX.DTO.Entities.IN;
using PELROBEX.DTOs;
using SS.Xamarin.DTOs;

namespace PELROBEX.Server
{
    /// <summary>
    /// Everything the backend knows, for the server's lifetime. The seeded collections carry
    /// seed.json's key names; the rest is filled while the server runs. Callers lock the store
    /// around each use.
    /// </summary>
    public class Store
    {
        public string CompanyCode { get; set; }
        /// <summary>
        /// Page size used when a caller asks for page size 0 or 1.
        /// </summary>
        public int PageSize { get; set; }
        public Dictionary<string, string> Configuration { get; set; }
        public PasswordPolicy PasswordPolicy { get; set; }
        public string MemberPolicy { get; set; }
        public double EmailExpiryMinutes { get; set; }
        public string ShareMessage { get; set; }
        public string WebPortalLink { get; set; }
        public string FileExtensions { get; set; }
        public int AttachmentMaxBytes { get; set; }

        public List<User> Users { get; set; }
        public List<Site> Sites { get; set; }
        public List<InWareHouseMapDTO> Warehouses { get; set; }
        public List<Lane> Lanes { get; set; }
        public List<Vehicle> Vehicles { get; set; }
        public List<Category> Categories { get; set; }
        public List<Lookup> Brands { get; set; }
        public List<Lookup> Models { get; set; }
        public List<Lookup> SubModels { get; set; }
        public List<Lookup> Gears { get; set; }
        public List<Lookup> Ccs { get; set; }
        public List<Lookup> Countries { get; set; }
        public List<Lookup> Provinces { get; set; }
        public List<Lookup> Districts { get; set; }
        public List<Lookup> Prefixes { get; set; }
        public Dictionary<string, CountryDefaultDTO> MobileDefaults { get; set; }
        public List<MenuEntry> Menu { get; set; }
        public List<ListItem> Languages { get; set; }
        public Dictionary<string, List<ListItem>> YearFormats { get; set; }
        public Dictionary<string, List<ListItem>> TimeFormats { get; set; }
        public List<ListItem> RequestTypes { get; set; }
        public List<Notice> Notifications { get; set; }
        public List<Favourite> Favourites { get; set; }
        public List<ProxyBid> ProxyBids { get; set; }
        public List<Purchase> Purchases { get; set; }

        /// <summary>
        /// Access token to user code.
        /// </summary>
        public Dictionary<string, string> Tokens { get; } = new();
        /// <summary>
        /// Device id to the notification ids removed on that device.
        /// </summary>
        public Dictionary<string, HashSet<int>> RemovedNotifications { get; } = new();
        public List<ProblemDTO> Problems { get; } = new();
        /// <summary>
        /// User codes that asked for the documents e-mail, in order.
        /// </summary>
        public List<string> AttachmentMails { get; } = new();
        public List<string> DeviceIds { get; } = new();
        public List<string> Logs { get; } = new();
        /// <summary>
        /// Printed documents (plain text) by key.
        /// </summary>
        public Dictionary<string, string> Documents { get; } = new();

        private int lastId = 1000;

        public static Store Load(string path)
        {
            var store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path));
            foreach (var vehicle in store.Vehicles) vehicle.AuctionItemID = store.NextId();
            foreach (var favourite in store.Favourites) favourite.Id = store.NextId();
            foreach (var bid in store.ProxyBids) bid.Id = store.NextId();
            return store;
        }

        public int NextId() => ++lastId;

        public User FindUser(string userCode) => Users.FirstOrDefault(u => string.Equals(u.UserCode, userCode, StringComparison.OrdinalIgnoreCase));

        public User UserOfToken(string token) => token != null && Tokens.TryGetValue(token, out var code) ? FindUser(code) : null;

        public Vehicle FindVehicle(string itemCode) => Vehicles.FirstOrDefault(v => string.Equals(v.ItemCode, itemCode, StringComparison.OrdinalIgnoreCase));

        public Lane LaneOf(Vehicle vehicle) => Lanes.FirstOrDefault(l => l.Id == vehicle.Lane);

        /// <summary>
        /// Proxy bids are taken until the end of the lane's auction day; sold stock is closed.
        /// </summary>
        public DateTime Deadline(Vehicle vehicle) => LaneOf(vehicle)?.Date.AddDays(1).AddSeconds(-1) ?? DateTime.Today.AddDays(-1);

        public bool IsUpForAuction(Vehicle vehicle) => LaneOf(vehicle)?.IsOpen == true;

        /// <summary>
        /// Page 1 is the first; a page size of 0 or 1 means PageSize.
        /// </summary>
        public IEnumerable<T> Page<T>(IEnumerable<T> items, int pageSize, int pageNum)
        {
            var size = pageSize <= 1 ? PageSize : pageSize;
            return items.Skip((Math.Max(pageNum, 1) - 1) * size).Take(size);
        }

        public string Keep(string document)
        {
            var key = Guid.NewGuid().ToString("N");
            Documents[key] = document;
            return key;
        }

        #region Accounts

        /// <summary>
        /// Signs in: a new token for the user, or null when the code or password is wrong.
        /// </summary>
        public string Login(string userCode, string password, out User user)
        {
            user = FindUser(userCode);
            if (user == null || user.Password != password)
            {
                user = null;
                return null;
            }
            var token = Guid.NewGuid().ToString("N");
            Tokens[token] = user.UserCode;
            return token;
        }

        public bool IsPasswordFormatValid(string password) => !string.IsNullOrEmpty(password) && Regex.IsMatch(password, PasswordPolicy.Pattern);

        public string PasswordPolicyText => string.Join(" ", PasswordPolicy.Messages);

        /// <summary>
        /// The first problem with new credentials, or null when they may be registered.
        /// </summary>
        public string CheckCredentials(string userCode, string password, string confirmPassword, string profileCode)
        {
            if (string.IsNullOrWhiteSpace(userCode)) return "Please enter a user code.";
            if (FindUser(userCode) != null) return $"The user code {userCode} is already taken.";
            if (profileCode != "90" && profileCode != "91") return "Please choose buyer or visitor.";
            if (!IsPasswordFormatValid(password)) return "The password does not meet the policy: " + PasswordPolicyText;
            if (password != confirmPassword) return "The passwords do not match.";
            return null;
        }

        /// <summary>
        /// Creates the user the registration describes; the first problem, or null when it was created.
        /// </summary>
        public string Register(RegisterDTO data)
        {
            var error = CheckCredentials(data.UserCode, data.Password, data.ConfirmPassword, data.ProfileCode) ?? CheckProfile(data);
            if (error != null) return error;
            var user = new User { UserCode = data.UserCode, Password = data.Password, ProfileCode = data.ProfileCode, IsMainAccount = true };
            user.Categories = data.ProfileCode == "91" ? ChosenCategories(data) : new List<string>();
            UpdateProfile(user, data);
            Users.Add(user);
            return null;
        }

        /// <summary>
        /// The first missing profile field; with contact, also the e-mail or mobile phone the confirmation method needs.
        /// </summary>
        public string CheckProfile(RegisterDTO data, bool contact = true)
        {
            if (data.IsPersonal ? string.IsNullOrEmpty(data.PersonalName) || string.IsNullOrEmpty(data.SurName) || string.IsNullOrEmpty(data.PersonalPrefixID)
                                : string.IsNullOrEmpty(data.CorporationName) || string.IsNullOrEmpty(data.CorporationPrefixID))
                return "Please enter the name and title.";
            if (string.IsNullOrEmpty(data.Address) || string.IsNullOrEmpty(data.CountryCode) || string.IsNullOrEmpty(data.ProvinceID) || string.IsNullOrEmpty(data.DistrictID))
                return "Please enter the address.";
            if (contact && data.ConfirmMethod == 1 && string.IsNullOrEmpty(data.Email)) return "Please enter an e-mail address.";
            if (contact && data.ConfirmMethod == 0 && string.IsNullOrEmpty(data.MobilePhone)) return "Please enter a mobile phone number.";
            return null;
        }

        public List<string> ChosenCategories(RegisterDTO data) =>
            (data.ProductTypeList ?? new()).Where(p => p.Checks).Select(p => p.ProductCategoryCode).Distinct().ToList();

        public void UpdateProfile(User user, RegisterDTO data)
        {
            var p = user.Profile;
            p.IsPersonal = data.IsPersonal;
            p.IsCorporation = !data.IsPersonal;
            p.PrefixID = int.TryParse(data.IsPersonal ? data.PersonalPrefixID : data.CorporationPrefixID, out var prefix) ? prefix : 0;
            p.FirstName = data.IsPersonal ? data.PersonalName : data.CorporationName;
            p.LastName = data.IsPersonal ? data.SurName : null;
            p.Address = data.Address;
            p.CountryCode = data.CountryCode;
            p.ProvinceID = int.TryParse(data.ProvinceID, out var province) ? province : 0;
            p.DistrictID = int.TryParse(data.DistrictID, out var district) ? district : 0;
            p.PostalCode = data.PostCode;
            p.PhoneNo = data.Telephone;
            p.Mobile1 = data.MobilePhone;
            p.Email = data.Email;
            p.CanEdit = true;
        }

        public ByRegisterUserDTO ProfileOf(User user)
        {
            var p = JsonConvert.DeserializeObject<ByRegisterUserDTO>(JsonConvert.SerializeObject(user.Profile));
            p.RegisterUserCode = user.UserCode;
            p.RegisterMembers = user.IsBuyer;
            return p;
        }

        /// <summary>
        /// The first problem, or null when the password was changed.
        /// </summary>
        public string ChangePassword(User user, string oldPassword, string password, string confirmPassword)
        {
            if (user.Password != oldPassword) return "The current password is incorrect.";
            if (!IsPasswordFormatValid(password)) return "The new password does not meet the policy: " + PasswordPolicyText;
            if (password != confirmPassword) return "The passwords do not match.";
            user.Password = password;
            user.MustChangePassword = false;
            return null;
        }

        public List<InProductCategory> CategoriesFor(User user, string baseUrl) => Categories.Select(c => new InProductCategory
        {
            CompanyCode = CompanyCode, ProductCategoryCode = c.Code, ProductCategoryName = c.Name, MemberFee = c.Fee, BuyerFee = c.BuyerFee,
            MembershipFeeID = c.FeeId, ImageIcon = $"{baseUrl}Web/PlaceholderImage?category={c.Code}", Checks = user != null && user.Categories.Contains(c.Code)
        }).ToList();

        #endregion

        #region Vehicles

        public ProductDTO ToProduct(Vehicle v, User user) => new ProductDTO
        {
            CompanyCode = CompanyCode, ItemCode = v.ItemCode, LotNo = v.LotNo, ProductName = v.Name, LicensePlateNo = v.Plate,
            Color = v.Color, Year = v.Year.ToString(), Mile = v.Mile, ProductGrade = v.Grade,
            FavouriteItemID = FavouriteOf(user, v)?.Id ?? 0, IsFavorite = FavouriteOf(user, v) != null,
            ProxyItemID = ProxyBidOf(user, v)?.Id ?? 0, IsMyProxyBidItem = ProxyBidOf(user, v) != null
        };

        public ProductDetailDTO ToDetail(Vehicle v, User user, string baseUrl)
        {
            var bid = ProxyBidOf(user, v);
            return new ProductDetailDTO
            {
                CompanyCode = CompanyCode, ItemCode = v.ItemCode, AuctionItemID = v.AuctionItemID, LotNo = v.LotNo,
                DisplayProductName = v.Name, DisplayLicensePlateNo = v.Plate, Color = v.Color, Year = v.Year.ToString(), Mile = v.Mile,
                ProductGrade = v.Grade, CatalogStatus = IsUpForAuction(v) ? "01" : "03", IsAuction = IsUpForAuction(v),
                TimeServer = DateTime.Now, LimitTimeAution = Deadline(v),
                FavouriteItemID = FavouriteOf(user, v)?.Id ?? 0, IsFavorite = FavouriteOf(user, v) != null,
                ProxyItemID = bid?.Id ?? 0, IsMyProxyBidItem = bid != null, UserProxyPrice = bid?.Price.ToString("#,0", CultureInfo.InvariantCulture),
                SeqNotShow = v.SeqNotShow,
                Images = Enumerable.Range(1, v.Photos).Select(i => new ProductImageDTO { ImageSeq = i, FilePath = $"{baseUrl}Web/PlaceholderImage?item={v.ItemCode}&seq={i}" }).ToList()
            };
        }

        public Favourite FavouriteOf(User user, Vehicle v) => user == null ? null : Favourites.FirstOrDefault(f => f.UserCode == user.UserCode && f.ItemCode == v.ItemCode);

        public ProxyBid ProxyBidOf(User user, Vehicle v) => user == null ? null : ProxyBids.FirstOrDefault(b => b.UserCode == user.UserCode && b.ItemCode == v.ItemCode);

        /// <summary>
        /// Adds or removes the favourite; the new favourite's id, or 0 once removed.
        /// </summary>
        public int SaveFavourite(User user, Vehicle v, bool isFavorite)
        {
            var favourite = FavouriteOf(user, v);
            if (!isFavorite)
            {
                Favourites.Remove(favourite);
                return 0;
            }
            if (favourite == null) Favourites.Add(favourite = new Favourite { Id = NextId(), UserCode = user.UserCode, ItemCode = v.ItemCode });
            return favourite.Id;
        }

        /// <summary>
        /// The first problem, or null when the bid was saved; price is the accepted price, e.g. "260,000".
        /// </summary>
        public string SaveProxy(User user, Vehicle v, string proxyPrice, out string price)
        {
            price = null;
            if (!user.HaveProxyPermission) return "You have no permission to place proxy bids.";
            if (DateTime.Now > Deadline(v)) return "Proxy bidding on this vehicle has closed.";
            if (!decimal.TryParse(proxyPrice, NumberStyles.Number, CultureInfo.InvariantCulture, out var amount) || amount <= 0 || amount != decimal.Truncate(amount))
                return "Please enter the proxy price in whole baht.";
            if (amount < v.Price) return $"The proxy price must be at least {v.Price.ToString("#,0", CultureInfo.InvariantCulture)}.";
            var bid = ProxyBidOf(user, v);
            if (bid == null) ProxyBids.Add(bid = new ProxyBid { Id = NextId(), UserCode = user.UserCode, ItemCode = v.ItemCode });
            bid.Price = amount;
            price = amount.ToString("#,0", CultureInfo.InvariantCulture);
            return null;
        }

        public string CancelProxy(User user, Vehicle v)
        {
            var bid = ProxyBidOf(user, v);
            if (bid == null) return "You have no proxy bid on this vehicle.";
            if (DateTime.Now > Deadline(v)) return "Proxy bidding on this vehicle has closed.";
            ProxyBids.Remove(bid);
            return null;
        }

        public string CatalogDocument(Lane lane)
        {
            var text = new StringBuilder();
            text.AppendLine($"Auction catalogue: {Sites.FirstOrDefault(s => s.Id == lane.Site)?.AuctionSiteDesc}, lane {lane.LaneNo}");
            text.AppendLine($"{lane.Date:d MMM yyyy} {lane.Time:hh\\:mm}");
            foreach (var v in Vehicles.Where(v => v.Lane == lane.Id).OrderBy(v => v.LotNo))
                text.AppendLine($"{v.LotNo}  {v.Name}  {v.Plate}  {v.Year}  {v.Color}  {v.Mile} km  grade {v.Grade}  from {v.Price:#,0}");
            return text.ToString();
        }

        public string ReceiptDocument(User user, List<Vehicle> vehicles)
        {
            var text = new StringBuilder();
            text.AppendLine($"Receipt for {user?.UserName ?? "guest"} ({user?.UserCode})");
            foreach (var v in vehicles)
            {
                var purchase = Purchases.FirstOrDefault(p => p.UserCode == user?.UserCode && p.ItemCode == v.ItemCode);
                text.AppendLine($"{v.LotNo}  {v.Name}  {v.Plate}  {(purchase?.Price ?? v.Price):#,0}  {(purchase == null ? "" : purchase.Paid ? "paid" : "owed")}");
            }
            return text.ToString();
        }

        #endregion
    }
}
