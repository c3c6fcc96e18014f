using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using PELROBEX.ViewModels;
using SS.Xamarin.Controls;
using SS.Xamarin.DTOs;
using Xamarin.Forms;

namespace PELROBEX.Views
{
    public partial class SearchPage : BaseContentPage
    {
        public SearchPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each pick, and each list the view model reloads (brand after category, model after
        /// brand), re-runs the view model's required-field check that enables Search.
        /// </summary>
        void OnRequiredPickerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Picker.SelectedItem) || e.PropertyName == nameof(Picker.ItemsSource))
            {
                (BindingContext as SearchPageViewModel)?.RequiredFieldsUnFocusCommand.Execute(false);
            }
        }
    }

    /// <summary>
    /// Lets a Picker of ListItem stand for the Value string a view model keeps. The
    /// ConverterParameter is the Picker itself, whose ItemsSource holds the item for a value.
    /// </summary>
    public class ListItemValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var items = (parameter as Picker)?.ItemsSource as IEnumerable<ListItem>;
            return items?.FirstOrDefault(i => i.Value == value as string);
        }

        /// <summary>
        /// A picker left without a selection (e.g. while its list is replaced) changes nothing.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ListItem item ? item.Value : Binding.DoNothing;
        }
    }
}
