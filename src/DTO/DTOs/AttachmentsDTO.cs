using Newtonsoft.Json;
using SS.Xamarin.Utilities;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// A visitor's five documents (slot 5 is the transfer slip), as base64 bytes with their extensions.
    /// Setting a slot's bytes calls OnCascade with the slot's property name.
    /// </summary>
    public class AttachmentsDTO
    {
        private byte[] upload1;
        private byte[] upload2;
        private byte[] upload3;
        private byte[] upload4;
        private byte[] upload5;

        [JsonIgnore]
        public NotifyCascadeChange OnCascade { get; set; }

        public bool IsPersonal { get; set; }
        public bool IsCorporation { get; set; }

        /// <summary>
        /// Null when the slot is empty, or to delete it.
        /// </summary>
        public byte[] Upload1 { get { return upload1; } set { upload1 = value; OnCascade?.Invoke(nameof(Upload1)); } }
        public byte[] Upload2 { get { return upload2; } set { upload2 = value; OnCascade?.Invoke(nameof(Upload2)); } }
        public byte[] Upload3 { get { return upload3; } set { upload3 = value; OnCascade?.Invoke(nameof(Upload3)); } }
        public byte[] Upload4 { get { return upload4; } set { upload4 = value; OnCascade?.Invoke(nameof(Upload4)); } }
        public byte[] Upload5 { get { return upload5; } set { upload5 = value; OnCascade?.Invoke(nameof(Upload5)); } }

        /// <summary>
        /// With the dot, e.g. ".jpg".
        /// </summary>
        public string Upload1Extension { get; set; }
        public string Upload2Extension { get; set; }
        public string Upload3Extension { get; set; }
        public string Upload4Extension { get; set; }
        public string Upload5Extension { get; set; }

        /// <summary>
        /// True once the server holds the slot as it is.
        /// </summary>
        public bool IsConfirmUpload1 { get; set; }
        public bool IsConfirmUpload2 { get; set; }
        public bool IsConfirmUpload3 { get; set; }
        public bool IsConfirmUpload4 { get; set; }
        public bool IsConfirmUpload5 { get; set; }

        /// <summary>
        /// True when the slot was changed on the device and still has to be sent.
        /// </summary>
        public bool IsChageUpload1 { get; set; }
        public bool IsChageUpload2 { get; set; }
        public bool IsChageUpload3 { get; set; }
        public bool IsChageUpload4 { get; set; }
        public bool IsChageUpload5 { get; set; }
    }
}
