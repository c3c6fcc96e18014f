namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// A registered user's profile. For a corporation FirstName holds the company name and PrefixID the company type.
    /// </summary>
    public class ByRegisterUserDTO
    {
        public string RegisterUserCode { get; set; }
        public bool IsPersonal { get; set; }
        public bool IsCorporation { get; set; }
        public int PrefixID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address { get; set; }
        public string CountryCode { get; set; }
        public int ProvinceID { get; set; }
        public int DistrictID { get; set; }
        public string PostalCode { get; set; }
        public string PhoneNo { get; set; }
        public string Mobile1 { get; set; }
        public string Mobile2 { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// True for a buyer (profile 91), false for a visitor (90).
        /// </summary>
        public bool RegisterMembers { get; set; }
        public bool CanEdit { get; set; }
    }
}
