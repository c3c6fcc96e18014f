// Stand-in for the auction backend (stubs/Server): every call the app makes (see shared notes/api.md), with the
// statuses and body shapes its callers read: plain text for raw bodies, quoted JSON for strings, bare scalars, JSON objects.
using System.Globalization;
using PELROBEX.DTO.DTOs;
using PELROBEX.DTO.Entities.AU;
using PELROBEX.DTOs;
using SS.Xamarin.DTOs;
using static PELROBEX.Server.Call;

namespace PELROBEX.Server
{
    public static class Routes
    {
        /// <summary>
        /// "METHOD path" (lower case, no leading or trailing '/') to its handler.
        /// </summary>
        public static readonly Dictionary<string, (bool NeedsUser, Func<Call, IResult> Handle)> Table = new();

        private static void Get(string path, Func<Call, IResult> handle, bool needsUser = false) => Table["GET " + path.ToLowerInvariant()] = (needsUser, handle);
        private static void Post(string path, Func<Call, IResult> handle, bool needsUser = false) => Table["POST " + path.ToLowerInvariant()] = (needsUser, handle);

        private static List<ListItem> Items(IEnumerable<Lookup> lookups) => lookups.Select(l => new ListItem { Text = l.Text, Value = l.Value }).ToList();
        private static string Absolute(Call c, string url) => string.IsNullOrEmpty(url) || url.Contains("://") ? url : c.BaseUrl + url;
        private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        private static IEnumerable<Purchase> PurchasesOf(Call c, string status) =>
            c.Store.Purchases.Where(p => p.UserCode == c.User.UserCode && (status == "C" ? p.Paid : status == "P" ? !p.Paid : true));
        private static PasswordPolicyDTO Policy(Call c) => new PasswordPolicyDTO { PolicyMessage = c.Store.PasswordPolicy.Messages };
        private static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw==");

        static Routes()
        {
            Post("token", c =>
            {
                var code = c.Form["UserCode"].ToString();
                var token = c.Store.Login(code == "" ? c.Form["UserName"].ToString() : code, c.Form["Password"], out var user);
                if (token == null) return Json(new UserLoginDTO { error = "The user code or password is incorrect." }, 400);
                return Json(new UserLoginDTO
                {
                    access_token = token, UserCode = user.UserCode, UserName = user.UserName, Email = user.Profile.Email, BuyerCode = user.BuyerCode,
                    SellerCode = user.SellerCode, profileCodeString = user.ProfileCode, HasAuctionPermission = user.HasAuctionPermission,
                    IsMainAccount = user.IsMainAccount, ReturnStatus = user.MustChangePassword ? 5 : 1,
                    Message = user.MustChangePassword ? "Your password has expired. Please choose a new one." : null
                });
            });

            Post("api/Account/PostUniqueID", c =>
            {
                var id = c.Read<ParameterValueDTO>()?.Data;
                if (!string.IsNullOrEmpty(id) && !c.Store.DeviceIds.Contains(id)) c.Store.DeviceIds.Add(id);
                return Text("");
            });
            // Sign-out ends the token it is sent with.
            Get("api/Account/GetLogout", c => { if (c.Token != null) c.Store.Tokens.Remove(c.Token); return Text(""); });
            Post("api/Log/PostLog", c => { c.Store.Logs.Add(c.Read<ParameterValueDTO>()?.Data); return Text(""); });

            Get("api/Parameter/GetConfiguration", c => Json(c.Store.Configuration));
            Get("api/Parameter/GetEmailExpiryDateMinutes", c => Json(c.Store.EmailExpiryMinutes));
            Get("api/Parameter/GetMessageShareLink", c => Json(c.Store.ShareMessage));
            Get("api/Parameter/GetWebPortalLink", c => Json(c.Store.WebPortalLink));
            Get("api/Parameter/GetNoticeImage", c => Json(new[] { "", "" }));

            // The logout entry (empty ProgramPath) and other "user" entries only for a known user code.
            Get("api/Menu/GetMenuByProfileCode", c =>
            {
                var audience = c.Store.FindUser(c.Q("userCode")) != null ? "user" : "guest";
                return Json(c.Store.Menu.Where(m => m.For == "all" || m.For == audience).Select(m => new MasterMenuItem
                {
                    MenuCode = m.MenuCode, MenuName = m.MenuName, LangCode = m.LangCode, ProgramCode = m.ProgramCode,
                    ProgramName = m.ProgramName, ProgramPath = m.ProgramPath, MenuSequence = m.MenuSequence, IconPath = Absolute(c, m.IconPath)
                }).OrderBy(m => m.MenuSequence));
            });

            Get("api/Settings/GetLangListItem", c => Json(c.Store.Languages));
            Get("api/Settings/GetYearListItem", c => Json(c.Store.YearFormats.GetValueOrDefault(c.Q("lang").ToUpperInvariant()) ?? c.Store.YearFormats["EN"]));
            Get("api/Settings/GetTimeListItem", c => Json(c.Store.TimeFormats.GetValueOrDefault(c.Q("lang").ToUpperInvariant()) ?? c.Store.TimeFormats["EN"]));

            Get("api/AuctionEvent/GetAuctionEventList", c => Json(c.Store.Lanes.Select(l => l.Date).Distinct().OrderBy(d => d).Select(d => new AuAuctionEvent { AuctionEventDate = d })));
            Get("api/AuctionEvent/GetAuctionEventSite", c =>
            {
                var lane = c.Store.Lanes.FirstOrDefault(l => l.Id == c.QInt("auctionEventLaneID"));
                if (lane == null) return Results.NotFound();
                return Json(new AuctionSiteDescDTO
                {
                    AuctionSiteDesc = c.Store.Sites.FirstOrDefault(s => s.Id == lane.Site)?.AuctionSiteDesc, AuctionLaneNo = lane.LaneNo,
                    CountItem = c.Store.Vehicles.Count(v => v.Lane == lane.Id), AuctionEventDate = lane.Date + lane.Time
                });
            });

            Get("api/AuAuctionEventLane/GetAuAuctionEventLaneList", c =>
            {
                if (!DateTime.TryParseExact($"{c.Q("year")}-{c.Q("month")}-{c.Q("day")}", "yyyy-M-d", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                    return Bad("Please choose a valid date.");
                return Json(c.Store.Lanes.Where(l => l.Date == date).OrderBy(l => l.Time).Select(l => new AuctionEventLaneDTO
                {
                    CompanyCode = c.Store.CompanyCode, AuctionEventLaneID = l.Id, AuctionCatalogID = l.CatalogId, CanViewOnWebPortal = l.Viewable,
                    ProductCategoryCode = l.Category, AuctionSiteDesc = c.Store.Sites.FirstOrDefault(s => s.Id == l.Site)?.AuctionSiteDesc,
                    AuctionLaneNo = l.LaneNo, AuctionEventLaneTime = l.Time
                }));
            });
            Get("api/AuAuctionEventLane/GetCatalogPrinting", c =>
            {
                var lane = c.Store.Lanes.FirstOrDefault(l => l.Id == c.QInt("auctionEventLaneID"));
                if (lane == null) return Bad("The lane was not found.");
                if (lane.CatalogId == 0) return Bad("This lane has no catalogue.");
                return Text(c.Store.Keep(c.Store.CatalogDocument(lane)));
            });
            Get("api/AuAuctionEventLane/GetFile", c => c.Store.Documents.TryGetValue(c.Q("key"), out var doc) ? Text(doc) : Text("No such document.", 404));

            // GD<category>=0 leaves that category out.
            Get("api/AuAuctionItem/GetAuAuctionItemList", c => Json(c.Store.Page(
                c.Store.Vehicles.Where(v => v.Lane == c.QInt("auctionEventLaneID") && c.Q("GD" + v.Category) != "0").OrderBy(v => v.LotNo),
                c.QInt("PageSize"), c.QInt("PageNum")).Select(v => c.Store.ToProduct(v, c.User))));

            Get("api/AuctionSiteMap/GetAuctionSiteMap", c => Json(c.Store.Sites));
            Get("api/AuctionSiteMap/GetWareHouseMap", c => Json(c.Store.Warehouses));

            Get("api/Search/GetProductCategoryItemList", c => Json(c.Store.Categories.Select(k => new ListItem { Text = k.Name, Value = k.Code })));
            Get("api/Search/GetBrandItemList", c => Json(Items(c.Store.Brands.Where(b => Same(b.Parent, c.Q("productCategoryCode"))))));
            Get("api/Search/GetModelItemList", c => Json(Items(c.Store.Models.Where(m => Same(m.Parent, c.Q("brandCode"))))));
            Get("api/Search/GetSubModelItemList", c => Json(Items(c.Store.SubModels.Where(m => Same(m.Parent, c.Q("modelCode"))))));
            Get("api/Search/GetGearItemList", c => Json(Items(c.Store.Gears)));
            Get("api/Search/GetCcItemList", c => Json(Items(c.Store.Ccs.Where(m => Same(m.Parent, c.Q("productCategoryCode"))))));
            Get("api/Search/GetManufacturerYears", c => Json(c.Store.Vehicles.Select(v => v.Year).Distinct().OrderByDescending(y => y)
                .Select(y => new ListItem { Text = y.ToString(), Value = y.ToString() })));
            // An empty criterion matches everything; StatusGroupCode "AU" keeps the vehicles still up for auction.
            Get("api/Search/GetSearchResultList", c =>
            {
                bool Match(string key, string value) => c.Q(key) == "" || Same(c.Q(key), value);
                var found = c.Store.Vehicles.Where(v => Match("CompanyCode", c.Store.CompanyCode) && Match("ProductCategoryCode", v.Category)
                    && Match("BrandCode", v.Brand) && Match("ModelCode", v.Model) && Match("SubModelCode", v.SubModel) && Match("GearCode", v.Gear)
                    && Match("CcID", v.Cc) && (c.QInt("Year") == 0 || c.QInt("Year") == v.Year) && (!Same(c.Q("StatusGroupCode"), "AU") || c.Store.IsUpForAuction(v)));
                return Json(c.Store.Page(found.OrderBy(v => c.Store.LaneOf(v)?.Date).ThenBy(v => v.LotNo), c.QInt("PageSize"), c.QInt("PageNum"))
                    .Select(v => c.Store.ToProduct(v, c.User)));
            });

            Get("api/ProductDetail/GetProductDetailByItem", c =>
            {
                var v = c.Store.FindVehicle(c.Q("itemCode"));
                return v == null ? Bad("The vehicle was not found.") : Json(c.Store.ToDetail(v, c.User, c.BaseUrl));
            });
            Get("api/ProductDetail/GetSaveFavoritesItem", c =>
            {
                var v = c.Store.FindVehicle(c.Q("itemCode"));
                return v == null ? Bad("The vehicle was not found.") : Json(c.Store.SaveFavourite(c.User, v, Same(c.Q("isFavorite"), "true")));
            }, true);
            Get("api/ProductDetail/GetSaveProxy", c =>
            {
                var v = c.Store.FindVehicle(c.Q("itemCode"));
                if (v == null) return Bad("The vehicle was not found.");
                return JsonOrBad(c.Store.SaveProxy(c.User, v, c.Q("proxyPrice"), out var price), price);
            }, true);
            Get("api/ProductDetail/GetCancelProxy", c =>
            {
                var v = c.Store.FindVehicle(c.Q("itemCode"));
                return v == null ? Bad("The vehicle was not found.") : JsonOrBad(c.Store.CancelProxy(c.User, v), "");
            }, true);
            Get("api/ProductDetail/GetReceiptPrinting", c =>
            {
                var vehicles = c.Http.Request.Query["itemCodes"].Select(c.Store.FindVehicle).Where(v => v != null).ToList();
                return vehicles.Count == 0 ? Bad("No vehicle to print.") : Text(c.Store.Keep(c.Store.ReceiptDocument(c.User, vehicles)));
            });
            Get("api/ProductDetail/GetFile", Table["GET api/auauctioneventlane/getfile"].Handle);

            Get("api/Favorite/GetMyFavoriteItems", c => Json(c.Store.Favourites.Where(f => f.UserCode == c.User.UserCode)
                .Select(f => c.Store.FindVehicle(f.ItemCode)).Where(v => v != null).Select(v => c.Store.ToProduct(v, c.User))), true);
            Post("api/Favorite/PostDeleteFavorite", c =>
            {
                var ids = c.Read<int[]>() ?? new int[0];
                var removed = c.Store.Favourites.RemoveAll(f => f.UserCode == c.User.UserCode && ids.Contains(f.Id));
                return removed == 0 ? Bad("No favourite was selected.") : Text("");
            }, true);

            Get("api/Proxy/GetMyProxyBid", c => Json(c.Store.ProxyBids.Where(b => b.UserCode == c.User.UserCode)
                .Select(b => c.Store.FindVehicle(b.ItemCode)).Where(v => v != null).Select(v => c.Store.ToProduct(v, c.User))), true);
            // Nothing is cancelled when one of the bids has closed.
            Post("api/Proxy/PostDeleteProxy", c =>
            {
                var ids = c.Read<int[]>() ?? new int[0];
                var bids = c.Store.ProxyBids.Where(b => b.UserCode == c.User.UserCode && ids.Contains(b.Id)).ToList();
                if (bids.Count == 0) return Bad("No proxy bid was selected.");
                var closed = bids.Select(b => c.Store.FindVehicle(b.ItemCode)).Where(v => v != null && DateTime.Now > c.Store.Deadline(v)).Select(v => v.LotNo).ToList();
                if (closed.Count > 0) return Bad("Proxy bidding has closed for lot " + string.Join(", ", closed) + ".");
                c.Store.ProxyBids.RemoveAll(bids.Contains);
                return Text("");
            }, true);

            // Ranking is the place among all users by number of vehicles won that year.
            Get("api/User/GetMyAuction", c => Json(PurchasesOf(c, "A").GroupBy(p => p.Date.Year).OrderByDescending(g => g.Key).Select(g => new MyAuctionDTO
            {
                Year = g.Key, UserCode = c.User.UserCode, BuyerCode = c.User.BuyerCode, NoOfItems = g.Count(),
                Ranking = 1 + c.Store.Purchases.Where(p => p.Date.Year == g.Key).GroupBy(p => p.UserCode).Count(u => u.Count() > g.Count())
            })), true);
            Get("api/User/GetMyAuctionHistory", c => Json(PurchasesOf(c, c.Q("status")).Where(p => p.Date.Year == c.QInt("year"))
                .Select(p => p.Date).Distinct().OrderByDescending(d => d).Select(d => new AuctionHistoryDTO { UserCode = c.User.UserCode, AuctionEventDate = d })), true);
            Get("api/User/GetAuctionHistoryByDateItems", c => Json(PurchasesOf(c, c.Q("Status")).Where(p => p.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture) == c.Q("AuctionEventDate"))
                .Select(p => c.Store.FindVehicle(p.ItemCode)).Where(v => v != null).Select(v => c.Store.ToProduct(v, c.User))), true);

            Get("api/MyInformation/GetMyAccount", c => Json(new UserAccountDTO
            {
                UserCode = c.User.UserCode, UserName = c.User.UserName, Email = c.User.Profile.Email, CompanyCode = c.Store.CompanyCode,
                BuyerCode = c.User.BuyerCode, SellerCode = c.User.SellerCode, ProfileCode = c.User.ProfileCode.Split(',').ToList(),
                IsMainAccount = c.User.IsMainAccount, IsForceChangePassword = c.User.MustChangePassword, HaveProxyPermission = c.User.HaveProxyPermission,
                IsBuyer = c.User.IsBuyer, IsVisitor = c.User.ProfileCode == "90"
            }), true);
            Get("api/MyInformation/GetCheckRoleBuyerUser", c => Json(c.User.IsBuyer), true);
            Get("api/MyInformation/GetMyInformation", c => Json(c.Store.ProfileOf(c.User)), true);
            Get("api/MyInformation/GetChangePassword", c => TextOrBad(c.Store.ChangePassword(c.User, c.Q("oldPassword"), c.Q("password"), c.Q("confirmPassword")),
                "Your password has been changed."), true);
            Get("api/MyInformation/GetCheckOldPassword", c => Json(c.User.Password == c.Q("oldPassword")), true);
            Get("api/MyInformation/GetCheckFormatPassword", c => Json(c.Store.IsPasswordFormatValid(c.Q("password"))), true);
            Get("api/MyInformation/GetPasswordPolicyByUserCode", c => Json(Policy(c)), true);
            Get("api/MyInformation/GetProductCategoryBuyer", c => Json(c.Store.CategoriesFor(c.User, c.BaseUrl)), true);
            Get("api/MyInformation/GetBuyer", c => Json(new ByBuyerDTO { TotalNetAmount = c.User.PaidFee }), true);
            Post("api/MyInformation/PostUpdateUserProductCategory", c =>
            {
                var categories = c.Store.ChosenCategories(c.Read<RegisterDTO>());
                if (categories.Count == 0) return Bad("Please choose at least one category.");
                if (!c.User.IsMainAccount && !string.IsNullOrEmpty(c.User.BuyerCode)) return Bad("Only the main account can change the categories.");
                c.User.Categories = categories;
                return Text("");
            }, true);
            Post("api/MyInformation/PostUpdateUser", c =>
            {
                var data = c.Read<RegisterDTO>();
                var error = c.Store.CheckProfile(data, false);
                if (error == null) c.Store.UpdateProfile(c.User, data);
                return JsonOrBad(error, new UserLoginDTO { Email = c.User.Profile.Email, UserName = c.User.UserName });
            }, true);

            Get("api/Register/GetPolicyMember", c => Json(c.Store.MemberPolicy));
            Post("api/Register/PostCheckValidationRegister", c => { var r = c.Read<RegisterDTO>(); return JsonOrBad(c.Store.CheckCredentials(r.UserCode, r.Password, r.ConfirmPassword, r.ProfileCode), true); });
            Get("api/Register/GetPasswordPolicy", c => Json(Policy(c)));
            // true when the code is still free.
            Get("api/Register/GetCheckDuplicateUserCode", c => c.Q("userCode").Trim() == "" ? Bad("Please enter a user code.") : Json(c.Store.FindUser(c.Q("userCode")) == null));
            Post("api/Register/PostCheckFormatPassword", c => Json(c.Store.IsPasswordFormatValid(c.Read<RegisterDTO>().Password)));
            Get("api/Register/GetPrefix", c => Json(Items(c.Store.Prefixes.Where(p => p.Parent == c.Q("prefixType")))));
            Get("api/Register/GetCountry", c => Json(Items(c.Store.Countries)));
            Get("api/Register/GetProvince", c => Json(Items(c.Store.Provinces.Where(p => p.Parent == c.Q("countryCode")))));
            Get("api/Register/GetDistrict", c => Json(Items(c.Store.Districts.Where(d => d.Parent == c.Q("provinceID")))));
            Get("api/Register/GetProductCategory", c => Json(c.Store.CategoriesFor(null, c.BaseUrl)));
            Get("api/Register/GetDefaultMobileByCountry", c => c.Store.MobileDefaults.TryGetValue(c.Q("countryCode"), out var d) ? Json(d) : Bad("The country was not found."));
            Post("api/Register/PostRegisterUser", c => TextOrBad(c.Store.Register(c.Read<RegisterDTO>())));
            // A new registration confirmed by SMS is created here; an edit stores the profile with its new mobile phone.
            Post("api/Register/PostGetOTP", c =>
            {
                var data = c.Read<RegisterDTO>();
                string error;
                if (!data.IsInfoEdit) error = c.Store.Register(data);
                else if (c.User == null) return Results.Unauthorized();
                else if (string.IsNullOrEmpty(data.MobilePhone)) error = "Please enter a mobile phone number.";
                else if ((error = c.Store.CheckProfile(data, false)) == null) c.Store.UpdateProfile(c.User, data);
                return JsonOrBad(error, new ConfirmDTO { ConfirmationID = c.Store.NextId(), OTPReferenceCode = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpperInvariant() });
            });

            Get("api/Notification/GetNotification", c =>
            {
                var device = c.Q("deviceID");
                var removed = c.Store.RemovedNotifications.GetValueOrDefault(device) ?? new HashSet<int>();
                return Json(c.Store.Notifications.Where(n => (n.Device == "*" || Same(n.Device, device)) && !removed.Contains(n.NotificationID)).Select(n => new NotificationDTO
                {
                    NotificationID = n.NotificationID, Title = n.Title, Content = n.Content, ImagePath = Absolute(c, n.ImagePath) ?? "",
                    ItemCode = n.ItemCode, ItemCompanyCode = n.ItemCompanyCode, IsNeedLogin = n.IsNeedLogin
                }));
            });
            Post("api/Notification/PostRemoveNotification", c =>
            {
                var ids = (c.Read<ParameterValueDTO>()?.Data ?? "").Split(',').Select(s => int.TryParse(s, out var id) ? id : 0).Where(id => id > 0).ToList();
                if (ids.Count == 0) return Bad("No notification was selected.");
                var device = c.Q("deviceID");
                if (!c.Store.RemovedNotifications.ContainsKey(device)) c.Store.RemovedNotifications[device] = new HashSet<int>();
                c.Store.RemovedNotifications[device].UnionWith(ids);
                return Text("The notifications were deleted.");
            });

            Get("api/Problem/GetRequestTypeListItem", c => Json(c.Store.RequestTypes));
            Get("api/Problem/GetRegisterUser", c => Json(c.User == null ? new ByRegisterUserDTO() : c.Store.ProfileOf(c.User)));
            Post("api/Problem/PostProblem", c =>
            {
                var problem = c.Read<ProblemDTO>();
                if (problem == null || !problem.IsValid) return Bad("Please fill in every field.");
                c.Store.Problems.Add(problem);
                return Text("");
            });

            Get("api/Attachment/GetFileUpload", c =>
            {
                var dto = new AttachmentsDTO { IsPersonal = c.User.Profile.IsPersonal, IsCorporation = c.User.Profile.IsCorporation };
                for (var n = 1; n <= 5; n++)
                {
                    Slot(dto, n, "Upload{0}", c.User.Files[n - 1]);
                    Slot(dto, n, "Upload{0}Extension", c.User.FileExtensions[n - 1]);
                    Slot(dto, n, "IsConfirmUpload{0}", c.User.Files[n - 1] != null);
                }
                return Json(dto);
            }, true);
            Get("api/Attachment/GetFileExtension", c => Json(c.Store.FileExtensions));
            Get("api/Attachment/GetAttachmentFileSize", c => Json(c.Store.AttachmentMaxBytes));
            // The one slot marked IsChageUpload<n> is stored, or emptied when its bytes are null.
            Post("api/Attachment/PostUploadAttachments", c =>
            {
                var dto = c.Read<AttachmentsDTO>();
                var n = Enumerable.Range(1, 5).FirstOrDefault(i => (bool)Slot(dto, i, "IsChageUpload{0}"));
                if (n == 0) return Bad("No document was sent.");
                var bytes = (byte[])Slot(dto, n, "Upload{0}");
                var extension = (string)Slot(dto, n, "Upload{0}Extension") ?? "";
                if (bytes != null && !c.Store.FileExtensions.Split(',').Any(e => Same("." + e, extension)))
                    return Bad($"Document {n}: files of type {extension} are not accepted.");
                if (bytes != null && bytes.Length > c.Store.AttachmentMaxBytes)
                    return Bad($"Document {n}: the file is larger than {c.Store.AttachmentMaxBytes / 1048576m:0.##} MB.");
                c.User.Files[n - 1] = bytes;
                c.User.FileExtensions[n - 1] = bytes == null ? null : extension;
                return Text("");
            }, true);
            Post("api/Attachment/PostSendEmailAttachments", c => { c.Store.AttachmentMails.Add(c.User.UserCode); return Text(""); }, true);

            Get("Web/PlaceholderImage", c => Results.Bytes(Gif, "image/gif"));
            Get("Web/GetPayInSlipFormUrl", c => Text("Pay-in slip for the membership fee\nPay the fee at any bank counter and attach the slip as document 5 in My information > Documents."));
        }

        /// <summary>
        /// Reads (value omitted) or writes slot n's property, e.g. "Upload{0}Extension" of slot 2 is Upload2Extension.
        /// </summary>
        private static object Slot(AttachmentsDTO dto, int n, string name, object value = null)
        {
            var property = typeof(AttachmentsDTO).GetProperty(string.Format(name, n));
            if (value != null) property.SetValue(dto, value);
            return property.GetValue(dto);
        }
    }
}
