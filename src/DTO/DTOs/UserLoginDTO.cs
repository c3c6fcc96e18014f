using System.Collections.Generic;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// The token request (sent as form fields) and the server's answer to it.
    /// </summary>
    public class UserLoginDTO
    {
        public string grant_type { get; set; }
        public string UserCode { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// 1 signed in; 5 or 6 the password must be changed first.
        /// </summary>
        public int ReturnStatus { get; set; }
        public string access_token { get; set; }
        public string error { get; set; }
        public string Email { get; set; }
        public string Message { get; set; }
        public string BuyerCode { get; set; }
        public string SellerCode { get; set; }
        public string CompanyCode { get; set; }
        /// <summary>
        /// Comma-separated profile codes, e.g. "90,91" (90 visitor, 91 buyer).
        /// </summary>
        public string profileCodeString { get; set; }
        public List<string> ProfileCode { get; set; }
        public bool HasAuctionPermission { get; set; }
        public bool IsMainAccount { get; set; }
    }
}
