// Stand-in for the vendor library SS.Xamarin (SS.Xamarin.Helpers): the user's settings store and the image URL fallback.
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace SS.Xamarin.Helpers
{
    /// <summary>
    /// Key/value settings kept in memory for the process's lifetime; an unset key reads as its default.
    /// </summary>
    public static class Settings
    {
        private static readonly ConcurrentDictionary<string, object> values = new ConcurrentDictionary<string, object>();

        private static T Get<T>(T defaultValue, [CallerMemberName] string key = null)
        {
            return values.TryGetValue(key, out var value) ? (T)value : defaultValue;
        }

        private static void Set<T>(T value, [CallerMemberName] string key = null)
        {
            values[key] = value;
        }

        public static string CurrentUserLanguage { get { return Get("EN"); } set { Set(value); } }
        public static string CurrentUserCulture { get { return Get("en-US"); } set { Set(value); } }
        public static string CurrentUserLayout { get { return Get("List"); } set { Set(value); } }
        public static bool CurrentUserConfirmAuction { get { return Get(true); } set { Set(value); } }
        public static bool CurrentUserNotify { get { return Get(true); } set { Set(value); } }
        public static string CurrentUserYearFormat { get { return Get("AD"); } set { Set(value); } }
        public static string CurrentUserTimeFormat { get { return Get("24"); } set { Set(value); } }
        public static string CurrentSubScripting { get { return Get(""); } set { Set(value); } }
        public static string GetUniqueID { get { return Get(""); } set { Set(value); } }
        public static string CurrentErrorLog { get { return Get(""); } set { Set(value); } }
    }

    public static class CheckImageAvailableExtension
    {
        /// <summary>
        /// The path when it is an absolute URI, otherwise the default URL.
        /// </summary>
        public static string GetImageSourceOrDefault(this string path, string defaultUrl)
        {
            return !string.IsNullOrEmpty(path) && Uri.IsWellFormedUriString(path, UriKind.Absolute) ? path : defaultUrl;
        }
    }
}
