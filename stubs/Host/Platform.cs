// Phone stand-in (stubs/Host): the platform part of a phone's Xamarin.Forms backend: the main (UI) thread with its
// queue and SynchronizationContext, Device.PlatformServices, the device info, the animation ticker, and a count of
// the HTTP requests in flight.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PELROBEX.Host
{
    /// <summary>
    /// The phone's UI thread: runs posted actions one at a time and notes when it was last busy.
    /// </summary>
    public class MainThread : IDisposable
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread thread;
        private readonly Action<Exception> crashed;
        private int pending;
        private long lastBusy = Environment.TickCount64;

        public MainThread(Action<Exception> crashed)
        {
            this.crashed = crashed;
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public bool IsIdle => Volatile.Read(ref pending) == 0;

        public long LastBusy => Interlocked.Read(ref lastBusy);

        public void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            Interlocked.Exchange(ref lastBusy, Environment.TickCount64);
            if (!queue.TryAdd(action)) Interlocked.Decrement(ref pending);
        }

        /// <summary>
        /// Runs the function on the main thread and waits for its result.
        /// </summary>
        public T Invoke<T>(Func<T> function)
        {
            if (IsCurrent) return function();
            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = function(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new Context(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { crashed(e); }
                finally
                {
                    Interlocked.Exchange(ref lastBusy, Environment.TickCount64);
                    Interlocked.Decrement(ref pending);
                }
            }
        }

        public void Dispose()
        {
            queue.CompleteAdding();
        }

        private class Context : SynchronizationContext
        {
            private readonly MainThread main;

            public Context(MainThread main)
            {
                this.main = main;
            }

            public override void Post(SendOrPostCallback d, object state) => main.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => main.Invoke(() => { d(state); return 0; });

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>
    /// Device.PlatformServices of an Android phone whose UI thread is the main thread.
    /// </summary>
    public class PlatformServices : IPlatformServices
    {
        private readonly MainThread main;
        private readonly Action<string> print;

        public PlatformServices(MainThread main, Action<string> print)
        {
            this.main = main;
            this.print = print;
        }

        /// <summary>
        /// Sets up Xamarin.Forms' platform statics for a phone; needed before any page or Application is made.
        /// </summary>
        public static void Install(MainThread main, Action<string> print)
        {
            Device.PlatformServices = new PlatformServices(main, print);
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(new PhoneTicker(main));
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
        }

        public bool IsInvokeRequired => !main.IsCurrent;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// The theme is always Light here; on Android the platform reads the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => main.Post(action);

        public Ticker CreateTicker() => new PhoneTicker(main);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        /// <summary>
        /// Every NamedSize gives the same 14 here, unlike Android, where Micro, Small, Medium,
        /// Large and the others get different sizes.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Every view measures as zero here, whereas Android measures the native control under the
        /// given constraints.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        /// <summary>
        /// Images are never loaded, so there is no stream to give.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);

        public IIsolatedStorageFile GetUserStoreForApplication() => new Storage();

        /// <summary>
        /// The address is only printed here; Android starts an activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => print($"[open] {uri}");

        public void QuitApplication() => print("[quit]");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => main.Post(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        private class PhoneInfo : DeviceInfo
        {
            public PhoneInfo()
            {
                CurrentOrientation = DeviceOrientation.Portrait;
            }

            /// <summary>
            /// The screen is a fixed 1080 by 1920 pixels at scale 3, where Android reads the real
            /// display's metrics.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 3;
        }

        /// <summary>
        /// The app's private storage: a folder under the temp directory (Xamarin.Forms keeps its image cache there).
        /// </summary>
        private class Storage : IIsolatedStorageFile
        {
            private static readonly string root = Path.Combine(Path.GetTempPath(), "PELROBEX-host", "store");

            private static string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(Full(path)));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }

        private class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// This dictionary is empty, unlike Android's provider, which fills in the
            /// Device.Styles entries such as TitleStyle and BodyStyle.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>
        /// Animation frames every 16 ms on the main thread while an animation runs.
        /// </summary>
        private class PhoneTicker : Ticker
        {
            private readonly MainThread main;
            private Timer timer;

            public PhoneTicker(MainThread main)
            {
                this.main = main;
            }

            /// <summary>
            /// Frames come from a thread-pool timer every 16 ms, where Android drives them from a
            /// ValueAnimator tied to the display.
            /// </summary>
            protected override void EnableTimer() => timer = new Timer(_ => main.Post(() => SendSignals()), null, 0, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }
    }

    /// <summary>
    /// Counts the app's HTTP requests in flight, from the events of the HTTP handlers' diagnostic listener.
    /// </summary>
    public class HttpRequests : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>, IDisposable
    {
        private readonly List<IDisposable> subscriptions = new List<IDisposable>();
        private int inFlight;
        private long lastDone = Environment.TickCount64;

        public HttpRequests()
        {
            subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(this));
        }

        public int InFlight => Volatile.Read(ref inFlight);

        public long LastDone => Interlocked.Read(ref lastDone);

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                lock (subscriptions) subscriptions.Add(listener.Subscribe(this, (Predicate<string>)(_ => true)));
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref inFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Exchange(ref lastDone, Environment.TickCount64);
                Interlocked.Decrement(ref inFlight);
            }
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }

        public void Dispose()
        {
            lock (subscriptions) subscriptions.ForEach(s => s.Dispose());
        }
    }
}
