using System;

namespace PELROBEX.DTO
{
    /// <summary>
    /// Addresses of the auction backend. Url is a setting: the environment variable PELROBEX_API_URL,
    /// else this machine.
    /// </summary>
    public static class API
    {
        public static string Url { get; set; } = Environment.GetEnvironmentVariable("PELROBEX_API_URL") ?? "http://localhost:5080/";

        public static string BaseUrl => Url + "api/";

        public static string BaseUrlToken => Url + "token";
    }
}
