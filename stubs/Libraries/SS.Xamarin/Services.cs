// Stand-in for the vendor library SS.Xamarin (SS.Xamarin.Services): the device services the app resolves or implements.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace SS.Xamarin.Services
{
    public interface IToastNotificator
    {
        Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration);
        void HideAll();
    }

    public interface ITranslate
    {
        string Get(string text);
    }

    public interface INavigationService
    {
        void RedirectToLogin(bool isFromUnauthorized = true);
    }

    public interface IVersionService
    {
        bool IsOver7iOS { get; }
        bool IsLolipop { get; }
        bool IsOverLolipop { get; }
        string GetBuildNumber { get; }
    }

    public interface IEventTracker
    {
        void SendEvent(string eventName, string paramName, string paramValue);
    }

    public interface IRegisterService
    {
        void Subscribe(string topic);
        void Unsubscribe(string topic);
    }

    public interface ILocalize
    {
        void SetCulture(CultureInfo ci);
    }

    public interface IDocumentViewer
    {
        void ShowDocumentFile(string filePath, string contentType);
    }

    public interface IScreenOrientation
    {
        void SetScreenOrientation();
    }

    public interface IResizeImageService
    {
        byte[] ResizeImage(byte[] imageData);
    }

    public interface IAndroidExternalStorageWriter
    {
        string CreateFile(string filename, byte[] bytes);
    }
}
