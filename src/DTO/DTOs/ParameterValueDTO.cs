/*
 * Wraps one string value under the property name Data.
 */
namespace PELROBEX.DTO.DTOs
{
    public class ParameterValueDTO
    {
        public string Data { get; set; }
    }
}
