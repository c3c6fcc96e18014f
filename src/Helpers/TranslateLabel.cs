/*
 * Looks up a label by key in the LabelMessage resources for the user's saved culture. Unlike
 * TranslateExtension, it returns null when the key is missing, so callers must handle null.
 */
using SS.Xamarin.Services;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;

namespace PELROBEX.Helpers
{
    public class TranslateLabel : ITranslate
    {
        public string Get(string text)
        {
            var temp_user_culture = SS.Xamarin.Helpers.Settings.CurrentUserCulture;
            ResourceManager rm = new ResourceManager("PELROBEX.LabelMessage", typeof(LabelMessage).GetTypeInfo().Assembly);

            var translatedString = rm.GetString(text, new CultureInfo(temp_user_culture));
            return translatedString;
        }
    }
}
