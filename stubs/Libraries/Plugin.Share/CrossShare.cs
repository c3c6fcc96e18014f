// Stand-in for Plugin.Share: the share service; the phone stand-in sets CrossShare.Current.
using System.Threading.Tasks;

namespace Plugin.Share
{
    public interface IShare
    {
        Task<bool> ShareLink(string url, string message = null, string title = null);
    }

    public static class CrossShare
    {
        public static IShare Current { get; set; }
    }
}
