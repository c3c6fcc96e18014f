using System.Collections.Generic;

namespace PELROBEX.DTO
{
    /// <summary>
    /// Texts the server sends with the configuration (the SharePolicy keys), by key.
    /// </summary>
    public static class LanguageLabel
    {
        public static IDictionary<string, string> Labels { get; } = new Dictionary<string, string>();
    }
}
