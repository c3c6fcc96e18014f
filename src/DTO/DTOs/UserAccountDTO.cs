using System.Collections.Generic;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// The signed-in user (an empty UserCode means a guest) and the rights MyInformation/GetMyAccount reports.
    /// </summary>
    public class UserAccountDTO
    {
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string CompanyCode { get; set; }
        public string CurrentLanguage { get; set; }
        public string BuyerCode { get; set; }
        public string SellerCode { get; set; }
        public List<string> ProfileCode { get; set; }
        public bool IsMainAccount { get; set; }
        public bool IsForceChangePassword { get; set; }
        public bool HaveProxyPermission { get; set; }
        public bool IsBuyer { get; set; }
        public bool IsVisitor { get; set; }
    }
}
