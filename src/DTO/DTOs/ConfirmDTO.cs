/*
 * Pairs a confirmation's ID with the reference code of its one-time password.
 */
namespace PELROBEX.DTO.DTOs
{
    public class ConfirmDTO
    {
        public int ConfirmationID { get; set; }
        public string OTPReferenceCode { get; set; }
    }
}
