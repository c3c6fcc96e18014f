namespace PELROBEX.DTO.DTOs
{
    public class CountryDefaultDTO
    {
        /// <summary>
        /// Country calling code without "+", e.g. "66".
        /// </summary>
        public string CountryPhoneCode { get; set; }
        /// <summary>
        /// Thai prefix with "+", e.g. "+66", compared with the first three characters of a number.
        /// </summary>
        public string ThailandPhoneCode { get; set; }
        public int MaxThaiPhoneDigit { get; set; }
        public int MaxForeignPhoneDigit { get; set; }
    }
}
