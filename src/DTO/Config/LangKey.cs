namespace PELROBEX.DTO.Config
{
    /// <summary>
    /// LabelMessage keys named in code.
    /// </summary>
    public enum LangKey
    {
        Lane,
        LblItem,
        Error
    }
}
