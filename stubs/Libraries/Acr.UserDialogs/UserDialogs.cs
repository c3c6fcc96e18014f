// Stand-in for Acr.UserDialogs: the loading-dialog service; the phone stand-in sets UserDialogs.Instance.
using System;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Clear,
        Gradient,
        None
    }

    /// <summary>
    /// Only the loading members are here; the library's interface also has alerts and toasts.
    /// </summary>
    public interface IUserDialogs
    {
        IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }
    }
}
