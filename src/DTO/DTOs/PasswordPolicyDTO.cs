using System.Collections.Generic;

namespace PELROBEX.DTO.DTOs
{
    public class PasswordPolicyDTO
    {
        /// <summary>
        /// One line per rule, shown in order.
        /// </summary>
        public List<string> PolicyMessage { get; set; }
    }
}
