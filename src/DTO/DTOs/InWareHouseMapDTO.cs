namespace PELROBEX.DTO.DTOs
{
    public class InWareHouseMapDTO
    {
        public string WareHouseName { get; set; }
        /// <summary>
        /// 0 in either coordinate means the warehouse has no map position.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
