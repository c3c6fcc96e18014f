// Phone stand-in (stubs/Host): the device services a phone's platform project gives the app (toasts, culture,
// version, push topics, files, share, camera, loading dialogs, the LiveBid adapter), registered where the app
// fetches them: the XLabs Resolver or Xamarin.Forms' DependencyService.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using CYNENOR.LiveBid.Mobile.Adapter;
using Plugin.FilePicker.Abstractions;
using Plugin.FilePicker.Services;
using Plugin.Share;
using SS.Xamarin;
using SS.Xamarin.Services;
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services.Media;

namespace PELROBEX.Host
{
    /// <summary>
    /// The phone's device services: what they show is printed, the file picker and the camera ask for an answer.
    /// </summary>
    public class Phone : IToastNotificator, ILocalize, IVersionService, IScreenOrientation, IEventTracker, IRegisterService,
        IDocumentViewer, IResizeImageService, IAndroidExternalStorageWriter, IFilePickerService, IShare, IDevice, IMediaPicker, IUserDialogs
    {
        private readonly Action<string> print;
        private readonly Action<Action<string>> ask;

        /// <param name="ask">Hands a callback the user's next answer (the file picker's or the camera's path).</param>
        public Phone(Action<string> print, Action<Action<string>> ask)
        {
            this.print = print;
            this.ask = ask;
        }

        /// <summary>
        /// The push topics the app subscribed to.
        /// </summary>
        public ISet<string> Topics { get; } = new HashSet<string>();

        public void Register()
        {
            Resolver.SetResolver(new SimpleContainer()
                .Register<ILocalize>(this)
                .Register<IEventTracker>(this)
                .Register<ILiveBidPageFactory>(new LiveBidPageFactory(() => App.UserAccount?.UserName))
                .Register<ILiveBidInitialService>(new LiveBidInitialService())
                .Register<IRegisterService>(this)
                .Register<IResizeImageService>(this)
                .Register<IFilePickerService>(this)
                .Register<IAndroidExternalStorageWriter>(this)
                .Register<IDocumentViewer>(this)
                .Register<IScreenOrientation>(this)
                .Register<IDevice>(this)
                .GetResolver());
            DependencyService.RegisterSingleton<IVersionService>(this);
            DependencyService.RegisterSingleton<IToastNotificator>(this);
            DependencyService.RegisterSingleton<IMediaPicker>(this);
            UserDialogs.Instance = this;
            CrossShare.Current = this;
        }

        public Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration)
        {
            print($"[toast {type}] {description}");
            return Task.FromResult(true);
        }

        public void HideAll() { }

        public void SetCulture(CultureInfo ci)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = ci;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = ci;
        }

        // An Android phone above Lollipop.
        public bool IsOver7iOS => false;
        public bool IsLolipop => false;
        public bool IsOverLolipop => true;
        public string GetBuildNumber => "1";

        public void SetScreenOrientation() { }

        public void SendEvent(string eventName, string paramName, string paramValue) { }

        public void Subscribe(string topic)
        {
            lock (Topics) Topics.Add(topic);
        }

        public void Unsubscribe(string topic)
        {
            lock (Topics) Topics.Remove(topic);
        }

        public void ShowDocumentFile(string filePath, string contentType) => print($"[open] {filePath} ({contentType})");

        /// <summary>
        /// No image codec here: the bytes stay as they are.
        /// </summary>
        public byte[] ResizeImage(byte[] imageData) => imageData;

        public string CreateFile(string filename, byte[] bytes)
        {
            var folder = Path.Combine(Path.GetTempPath(), "PELROBEX-host");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, filename);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// Whether the answer names a file: an empty answer, "no" or a missing file does not.
        /// </summary>
        private static bool Answered(string path) => !string.IsNullOrEmpty(path) && path != "no" && File.Exists(path);

        /// <summary>
        /// The file whose path the user answers; an empty answer, "no" or a missing file picks nothing.
        /// </summary>
        public Task<FileData> PickFile()
        {
            var picked = new TaskCompletionSource<FileData>();
            print("[pick file]");
            ask(path => picked.SetResult(Answered(path)
                ? new FileData { DataArray = File.ReadAllBytes(path), FileName = Path.GetFileName(path), FilePath = path } : null));
            return picked.Task;
        }

        public Task<bool> ShareLink(string url, string message = null, string title = null)
        {
            print($"[share] {string.Join(" ", new[] { message, url }).Trim()}");
            return Task.FromResult(true);
        }

        public IMediaPicker MediaPicker => this;
        public bool IsCameraAvailable => true;
        public bool IsPhotosSupported => true;

        /// <summary>
        /// The camera takes the picture file whose path the user answers; "no" or a missing file cancels, as a user
        /// leaving the camera does.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options)
        {
            var taken = new TaskCompletionSource<MediaFile>();
            print("[camera]");
            ask(path =>
            {
                if (Answered(path)) taken.SetResult(new MediaFile(new MemoryStream(File.ReadAllBytes(path))));
                else taken.SetCanceled();
            });
            return taken.Task;
        }

        // Loading dialogs show nothing here.
        public IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null) => new Closed();
        public void ShowLoading(string title = null, MaskType? maskType = null) { }
        public void HideLoading() { }

        private class Closed : IDisposable
        {
            public void Dispose() { }
        }
    }
}
