// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init, without a device: it registers the renderers that
// the loaded assemblies export and sets the platform services (a main thread of its own that runs what is posted
// to it, timers, a ticker for animations, an application store in a folder, the device's theme as the host or a
// test sets it), the device info of a phone screen and the system resources that Xamarin.Forms needs before an
// Application is created.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static partial class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            // The renderers and cell renderers that the loaded assemblies export, for the platform to make.
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute) });
        }

        static OSAppTheme theme = OSAppTheme.Light;

        /// <summary>
        /// The host or a test changes the device's theme; the app hears of it as from Android's configuration change,
        /// on the main thread (the call returns once it has).
        /// </summary>
        public static void ChangeTheme(OSAppTheme theme)
        {
            Forms.theme = theme;
            Device.InvokeOnMainThreadAsync(() => Application.Current?.TriggerThemeChanged(new AppThemeChangedEventArgs(theme))).Wait();
        }

        class PlatformServices : IPlatformServices
        {
            static readonly BlockingCollection<Action> mainThreadQueue = new BlockingCollection<Action>();
            static readonly Thread mainThread = StartMainThread();
            static readonly HttpClient http = new HttpClient();

            static Thread StartMainThread()
            {
                var thread = new Thread(() => { foreach (var action in mainThreadQueue.GetConsumingEnumerable()) action(); }) { IsBackground = true, Name = "main" };
                thread.Start();
                return thread;
            }

            public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

            public string RuntimePlatform => Device.Android;

            public OSAppTheme RequestedTheme => theme;

            public void BeginInvokeOnMainThread(Action action) => mainThreadQueue.Add(action);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => BeginInvokeOnMainThread(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
            }

            public Ticker CreateTicker() => new TimerTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => BitConverter.ToString(MD5.HashData(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();

            public Color GetNamedColor(string name) => Color.Default;

            // Material text sizes in scaled pixels, as Android gives them.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16, NamedSize.Caption => 12,
                NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16, _ => 14
            };

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore();

            public void OpenUriAction(Uri uri) => Console.WriteLine($"Open {uri}");

            public void QuitApplication()
            {
            }
        }

        class TimerTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer() => timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 0, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }

        class FolderStore : IIsolatedStorageFile
        {
            static readonly string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Forms");

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(root, path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(root, path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(root, path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(root, path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
                => Task.FromResult<Stream>(new FileStream(Path.Combine(root, path), mode, access, share));
        }

        class PhoneInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);

            public override double ScalingFactor => 2.625;
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
