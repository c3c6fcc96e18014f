/*
 * Carries the current password and the new one typed twice.
 */
namespace PELROBEX.DTO.DTOs
{
    public class ChangePasswordDTO
    {
        public string OldPassword { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
