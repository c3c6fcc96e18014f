using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using PELROBEX.DTO.Entities.IN;
using SS.Xamarin.Utilities;

namespace PELROBEX.DTOs
{
    /// <summary>
    /// A registration or profile edit as the sign-up pages fill it in. The form fields notify, and
    /// the fields other fields depend on (country, province, titles, email, mobile phone) also call
    /// OnCascade with their name.
    /// </summary>
    public class RegisterDTO : INotifyPropertyChanged
    {
        private string userCode;
        private bool isPersonal = true;
        private bool isCorporation;
        private bool isPersonalVisible;
        private bool isCorporationVisible;
        private string personalPrefixID;
        private string corporationPrefixID;
        private string personalName;
        private string surName;
        private string corporationName;
        private string address;
        private string countryCode;
        private string provinceID;
        private string districtID;
        private string postCode;
        private string telephone;
        private string mobilePhone;
        private string email;
        private bool appceptPolicy;
        private int confirmMethod;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonIgnore]
        public NotifyCascadeChange OnCascade { get; set; }

        /// <summary>
        /// "91" buyer, "90" visitor.
        /// </summary>
        public string ProfileCode { get; set; }
        public string UserCode { get { return userCode; } set { Set(ref userCode, value); } }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }

        /// <summary>
        /// A new registration starts as a person.
        /// </summary>
        public bool IsPersonal { get { return isPersonal; } set { Set(ref isPersonal, value); } }
        public bool IsCorporation { get { return isCorporation; } set { Set(ref isCorporation, value); } }
        public bool IsPersonalVisible { get { return isPersonalVisible; } set { Set(ref isPersonalVisible, value); } }
        public bool IsCorporationVisible { get { return isCorporationVisible; } set { Set(ref isCorporationVisible, value); } }
        public string PersonalPrefixID { get { return personalPrefixID; } set { Set(ref personalPrefixID, value); OnCascade?.Invoke(nameof(PersonalPrefixID)); } }
        public string CorporationPrefixID { get { return corporationPrefixID; } set { Set(ref corporationPrefixID, value); OnCascade?.Invoke(nameof(CorporationPrefixID)); } }
        public string PersonalName { get { return personalName; } set { Set(ref personalName, value); } }
        public string SurName { get { return surName; } set { Set(ref surName, value); } }
        public string CorporationName { get { return corporationName; } set { Set(ref corporationName, value); } }
        public string Address { get { return address; } set { Set(ref address, value); } }

        /// <summary>
        /// Cascades under the name "ContryCode", the spelling the profile page's handler expects.
        /// </summary>
        public string CountryCode { get { return countryCode; } set { Set(ref countryCode, value); OnCascade?.Invoke("ContryCode"); } }
        public string ProvinceID { get { return provinceID; } set { Set(ref provinceID, value); OnCascade?.Invoke(nameof(ProvinceID)); } }
        public string DistrictID { get { return districtID; } set { Set(ref districtID, value); } }
        public string PostCode { get { return postCode; } set { Set(ref postCode, value); } }
        public string Telephone { get { return telephone; } set { Set(ref telephone, value); } }
        public string MobilePhone { get { return mobilePhone; } set { Set(ref mobilePhone, value); OnCascade?.Invoke(nameof(MobilePhone)); } }
        public string Email { get { return email; } set { Set(ref email, value); OnCascade?.Invoke(nameof(Email)); } }

        /// <summary>
        /// Mobile phone and email as loaded for an edit, to tell whether they changed.
        /// </summary>
        public string MobilePhoneTempEdit { get; set; }
        public string EmailTempEdit { get; set; }
        public bool IsChangeMobilePhone { get; set; }
        public bool IsChangeEmail { get; set; }
        public bool IsInfoEdit { get; set; }

        public bool AppceptPolicy { get { return appceptPolicy; } set { Set(ref appceptPolicy, value); } }
        public bool IsConsent { get; set; }

        /// <summary>
        /// 0 confirm by SMS (OTP), 1 confirm by email.
        /// </summary>
        public int ConfirmMethod { get { return confirmMethod; } set { Set(ref confirmMethod, value); } }
        public int ConfirmationID { get; set; }
        public string OTPReferenceCode { get; set; }

        /// <summary>
        /// The auction categories a buyer chose.
        /// </summary>
        public List<ProductType> ProductTypeList { get; set; }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
