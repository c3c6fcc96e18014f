namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// A photo of a vehicle as ProductDetailDTO.Images lists it.
    /// </summary>
    public class ProductImageDTO
    {
        public string FilePath { get; set; }
        public int ImageSeq { get; set; }
    }
}
