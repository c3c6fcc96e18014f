/*
 * A plain record of an id, a text and a description.
 */
namespace PELROBEX.Models
{
    // Dummy Data
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
