namespace PELROBEX.DTO.DTOs
{
    public class ByBuyerDTO
    {
        /// <summary>
        /// Membership fee the buyer has already paid.
        /// </summary>
        public decimal TotalNetAmount { get; set; }
    }
}
