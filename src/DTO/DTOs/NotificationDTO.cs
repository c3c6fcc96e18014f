using System.ComponentModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// A notification sent to the device. IsChecked notifies the bound row.
    /// </summary>
    public class NotificationDTO : INotifyPropertyChanged
    {
        private bool isChecked;

        public event PropertyChangedEventHandler PropertyChanged;

        public int NotificationID { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Line breaks arrive as the two characters backslash and n.
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// Absolute image URL, or empty.
        /// </summary>
        public string ImagePath { get; set; }
        /// <summary>
        /// Set when the notification is about a vehicle; opening it then shows that vehicle.
        /// </summary>
        public string ItemCode { get; set; }
        public string ItemCompanyCode { get; set; }
        public bool IsNeedLogin { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked))); }
        }

        /// <summary>
        /// True while a bulk change runs; a row tap then does nothing.
        /// </summary>
        public bool IsSelectAll { get; set; }

        [JsonIgnore]
        public Command TapCommand { get; set; }
        [JsonIgnore]
        public ImageSource NotificationImageSource { get; set; }
    }
}
