/*
 * A XAML markup extension that turns a resource key into text in the user's saved culture, read
 * from this assembly's LabelMessage resources.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Resources;
using System.Reflection;
using System.Globalization;

namespace PELROBEX.Extensions
{
    /// <summary>
    /// Lets XAML give the key as the element's content instead of naming Text.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        const string ResourceId = "PELROBEX.LabelMessage";

        public TranslateExtension()
        {
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                // An unset key yields an empty string rather than the key.
                return "";
            }

            var temp_user_culture = SS.Xamarin.Helpers.Settings.CurrentUserCulture;
            // A new ResourceManager is built on every call.
            ResourceManager rm = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);

            // An unrecognized culture name makes the CultureInfo constructor throw.
            var translatedString = rm.GetString(Text, new CultureInfo(temp_user_culture));
            if (translatedString == null)
                translatedString = Text; // returns the key, which GETS DISPLAYED TO THE USER

            return translatedString;

        }
    }
}
