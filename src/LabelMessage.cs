using PELROBEX.Helpers;

namespace PELROBEX
{
    /// <summary>
    /// Texts of LabelMessage.resx named in code.
    /// </summary>
    public class LabelMessage
    {
        public static string DeleteConfirmMessage => new TranslateLabel().Get(nameof(DeleteConfirmMessage));
        public static string Yes => new TranslateLabel().Get(nameof(Yes));
        public static string No => new TranslateLabel().Get(nameof(No));
    }
}
