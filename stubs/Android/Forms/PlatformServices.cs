// Stand-in for the platform services of Xamarin.Forms.Platform.Android (its IPlatformServices,
// Ticker, DeviceInfo, ISystemResourcesProvider and isolated storage), over the stand-in phone: the
// main thread, timers on it, the screen's size, HTTP, and the app's files folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.StandIn;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public AndroidPlatformServices(Context context)
        {
        }

        public bool IsInvokeRequired => !Phone.Looper.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// This is always Light here, whereas the Android platform service reads night mode from
        /// the system's UI mode configuration.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Phone.Looper.Post(action);

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        // Android's text sizes in sp for each named size.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Title:
                    return 24;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                return null;
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppFilesStore();

        /// <summary>
        /// This only reports the URI, whereas the Android platform service starts an ACTION_VIEW
        /// activity for it. Context.StartActivity in these stubs would hand such a VIEW intent to
        /// Phone.OpenLink instead.
        /// </summary>
        public void OpenUriAction(Uri uri) => Phone.Report("opened " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            // Ticks fire on a fixed period from a pool thread and are each posted to the main
            // thread. The Android platform service instead posts the next run through a Handler
            // only after the callback has returned true.
            timer = new Timer(_ => Phone.Looper.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication() => Phone.Looper.Post(() => Phone.Screen.Stop());

        // The text screen lays nothing out: a view's native size is its text at its font size
        // (half an em per character, one line), enough for layout code that asks.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? string.Empty;
            double fontSize = (view as Label)?.FontSize ?? (view as Button)?.FontSize ?? (view as Entry)?.FontSize ?? 14;
            var size = new Size(Math.Min(widthConstraint, text.Length * fontSize / 2), fontSize * 1.5);
            return new SizeRequest(size, size);
        }
    }

    class AndroidTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer()
        {
            // This is a fixed 16 ms timer posted to the main thread, whereas the Android ticker
            // follows the display's frames through a ValueAnimator.
            timer = new Timer(_ => Phone.Looper.Post(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(Phone.ScreenWidthPixels, Phone.ScreenHeightPixels);

        public override Size ScaledScreenSize => new Size(Phone.ScreenWidthPixels / Phone.ScreenDensity, Phone.ScreenHeightPixels / Phone.ScreenDensity);

        public override double ScalingFactor => Phone.ScreenDensity;
    }

    class AndroidSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = LabelStyle(24);
            resources[Device.Styles.SubtitleStyleKey] = LabelStyle(16);
            resources[Device.Styles.BodyStyleKey] = LabelStyle(16);
            resources[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return resources;
        }

        static Style LabelStyle(double fontSize)
        {
            return new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
        }
    }

    // Forms' store for the application: files under the app's files folder.
    class AppFilesStore : IIsolatedStorageFile
    {
        static string Root => Path.Combine(Phone.DataFolder, "files");

        static string Full(string path) => Path.Combine(Root, path.TrimStart('/'));

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
