using System.ComponentModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// A photo shown in the detail carousel and the gallery. SelectCommand is set after the gallery
    /// is shown, so it notifies.
    /// </summary>
    public class ProductDetailImageDTO : INotifyPropertyChanged
    {
        private Command selectCommand;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonIgnore]
        public ImageSource ProductImage { get; set; }

        [JsonIgnore]
        public Command SelectCommand
        {
            get { return selectCommand; }
            set { selectCommand = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectCommand))); }
        }
    }
}
