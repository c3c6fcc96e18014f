using System;
using PELROBEX.ViewModels;
using SS.Xamarin.Controls;
using SS.Xamarin.DTOs;
using Xamarin.Forms;

namespace PELROBEX.Views
{
    public partial class RegisterProfilePage : BaseContentPage
    {
        public RegisterProfilePage()
        {
            InitializeComponent();

            // RegistrationData keeps the Value of each picked entry; its setters start the
            // country -> province -> district cascade.
            OnPicked(PersonalPrefix, value => RegistrationData.PersonalPrefixID = value);
            OnPicked(CorporationPrefix, value => RegistrationData.CorporationPrefixID = value);
            OnPicked(Country, value => RegistrationData.CountryCode = value);
            OnPicked(Province, value => RegistrationData.ProvinceID = value);
            OnPicked(District, value => RegistrationData.DistrictID = value);
        }

        DTOs.RegisterDTO RegistrationData => ((RegisterProfilePageViewModel)BindingContext).RegistrationData;

        /// <summary>
        /// A new list resets the picker to no selection, which leaves the stored value as it is.
        /// </summary>
        static void OnPicked(Picker picker, Action<string> setValue)
        {
            picker.SelectedIndexChanged += (sender, e) =>
            {
                if (picker.SelectedItem is ListItem item)
                {
                    setValue(item.Value);
                }
            };
        }
    }
}
