namespace PELROBEX
{
    /// <summary>
    /// The type of LabelMessage.resx: TranslateLabel reads the texts from its assembly.
    /// </summary>
    public class LabelMessage
    {
    }
}
