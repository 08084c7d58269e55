// Stand-in only (no such class in Mono.Android): the stand-in phone itself. It holds the device's
// data folder (the app's data directory: files/, shared_prefs/, databases/; its own settings in
// system/settings.xml), the installed app (its AndroidManifest.xml and the activities its assembly
// declares with [Activity]/[IntentFilter]), the running activity, the main thread and the screen.
// The launcher (stubs/Device) boots it; the Android API stand-ins read from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.StandIn
{
    public static class Phone
    {
        const string AndroidXmlns = "http://schemas.android.com/apk/res/android";

        static readonly object outputGate = new object();
        static TextWriter output = Console.Out;
        static Dictionary<string, string> settings;
        static Activity running;
        static bool inBackground;
        static readonly List<Type> activities = new List<Type>();

        /// <summary>The app's data directory; its files directory is DataFolder/files.</summary>
        public static string DataFolder { get; private set; }

        public static string PackageName { get; private set; }

        public static string VersionName { get; private set; }

        public static string VersionCode { get; private set; }

        internal static MainLooper Looper { get; private set; }

        internal static Screen Screen { get; private set; }

        internal static Assembly AppAssembly { get; private set; }

        internal static Android.App.Application AppContext { get; private set; }

        internal static Activity RunningActivity => running;

        /// <summary>
        /// Packages installed besides the app: the system WebView and Google Play services.
        /// </summary>
        internal static readonly string[] SystemPackages = { "com.google.android.webview", "com.google.android.gms" };

        /// <summary>Screen size in pixels and density (a 6.3" 1080 x 2340 phone, 2.625 px per dp).</summary>
        internal const int ScreenWidthPixels = 1080;
        internal const int ScreenHeightPixels = 2340;
        internal const float ScreenDensity = 2.625f;

        /// <summary>
        /// Starts the phone on the data folder (made if missing): its settings, its main thread and
        /// its screen, which prints on <paramref name="screenOutput"/>. A first boot gives the phone
        /// its Android id and a PIN screen lock, unless <paramref name="noScreenLock"/>.
        /// </summary>
        public static void Boot(string dataFolder, TextWriter screenOutput, bool noScreenLock = false)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(Path.Combine(DataFolder, "files"));
            output = screenOutput;
            LoadSettings();
            if (!settings.ContainsKey("android_id"))
            {
                var id = new byte[8];
                using (var random = RandomNumberGenerator.Create())
                    random.GetBytes(id);
                SetSetting("android_id", string.Concat(id.Select(b => b.ToString("x2"))));
                SetSetting("screen_lock", noScreenLock ? "none" : "pin");
            }
            Looper = new MainLooper();
            Screen = new Screen(Looper);
        }

        /// <summary>
        /// Installs the app: its manifest (package, versionName, versionCode) and the activities
        /// its assembly declares. <paramref name="batteryOptimized"/> leaves the app under the
        /// phone's battery optimization (else the phone exempts it).
        /// </summary>
        public static void Install(string manifestPath, Assembly appAssembly, bool batteryOptimized = false)
        {
            var manifest = XDocument.Load(manifestPath).Root;
            XNamespace android = AndroidXmlns;
            PackageName = (string)manifest.Attribute("package");
            VersionName = (string)manifest.Attribute(android + "versionName");
            VersionCode = (string)manifest.Attribute(android + "versionCode");
            AppAssembly = appAssembly;
            activities.Clear();
            activities.AddRange(appAssembly.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>() != null));
            if (batteryOptimized)
                SetBatteryOptimized(PackageName, true);
            AppContext = new Android.App.Application();
        }

        /// <summary>
        /// Starts the app as the launcher icon would, or, with a link, as a VIEW intent for it
        /// would: the activity is created and sent OnCreate, OnStart and OnResume on the main thread.
        /// </summary>
        public static void Launch(string link)
        {
            Looper.Send(() =>
            {
                Intent intent;
                Type type = null;
                if (link != null)
                {
                    intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(link));
                    type = FindActivity(intent);
                    if (type == null)
                        Report("no app on this phone opens " + link);
                }
                else
                {
                    intent = new Intent(Intent.ActionMain);
                }
                if (type == null)
                {
                    type = activities.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>().MainLauncher);
                    if (link != null)
                        intent = new Intent(Intent.ActionMain);
                }
                if (type == null)
                    throw new InvalidOperationException("The app declares no MainLauncher activity.");
                StartActivity(type, intent);
            });
        }

        /// <summary>Sends a VIEW intent for the link, as tapping it in another app would.</summary>
        internal static void OpenLink(string link)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(link));
            var type = FindActivity(intent);
            if (type == null)
            {
                // Another app's link (a web page, a phone number): the phone has no such app.
                Report("opened " + link);
                return;
            }
            StartActivity(type, intent);
        }

        /// <summary>Main thread: starts or brings forward the activity with the intent.</summary>
        internal static void StartActivity(Type type, Intent intent)
        {
            if (running != null && running.GetType() == type)
            {
                // SingleTask/SingleTop: the running activity gets the intent.
                if (inBackground)
                {
                    running.PerformRestart();
                    inBackground = false;
                }
                running.PerformNewIntent(intent);
                running.PerformResume();
                return;
            }
            if (running != null && !inBackground)
            {
                running.PerformPause();
                running.PerformStop();
            }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            running = activity;
            inBackground = false;
            activity.PerformCreate();
            activity.PerformStart();
            activity.PerformResume();
        }

        /// <summary>Main thread: the app leaves the screen (home button, another app's screen).</summary>
        internal static void SendToBackground()
        {
            if (running == null || inBackground)
                return;
            running.PerformPause();
            running.PerformStop();
            inBackground = true;
        }

        /// <summary>Main thread: the app comes back to the screen.</summary>
        internal static void BringToFront()
        {
            if (running == null || !inBackground)
                return;
            inBackground = false;
            running.PerformRestart();
            running.PerformResume();
        }

        internal static bool InBackground => inBackground;

        static Type FindActivity(Intent intent)
        {
            string scheme = intent.Data?.Scheme;
            return activities.FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
                f.Actions.Contains(intent.Action) && (f.DataScheme == null || string.Equals(f.DataScheme, scheme, StringComparison.OrdinalIgnoreCase))));
        }

        /// <summary>Reads commands until "quit" or the end of input; each runs on the main thread.</summary>
        public static void RunCommands(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                if (line == "quit")
                    break;
                string command = line;
                Looper.Post(() => Screen.Run(command));
            }
            Looper.Send(() => Screen.Stop());
        }

        /// <summary>Prints a line outside the screen block ("&gt;&gt; " first).</summary>
        public static void Report(string line)
        {
            lock (outputGate)
            {
                output.WriteLine(">> " + line);
                output.Flush();
            }
        }

        internal static void Print(string text)
        {
            lock (outputGate)
            {
                output.Write(text);
                output.Flush();
            }
        }

        // Device settings, kept in DataFolder/system/settings.xml.

        internal static string GetSetting(string name)
        {
            lock (outputGate)
                return settings.TryGetValue(name, out var value) ? value : null;
        }

        internal static void SetSetting(string name, string value)
        {
            lock (outputGate)
            {
                settings[name] = value;
                string path = Path.Combine(DataFolder, "system", "settings.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                new XElement("settings", settings.Select(s => new XElement("setting", new XAttribute("name", s.Key), new XAttribute("value", s.Value)))).Save(path);
            }
        }

        internal static bool IsBatteryOptimized(string package)
        {
            return (GetSetting("battery_optimized") ?? "").Split(',').Contains(package);
        }

        internal static void SetBatteryOptimized(string package, bool optimized)
        {
            var packages = (GetSetting("battery_optimized") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Where(p => p != package).ToList();
            if (optimized)
                packages.Add(package);
            SetSetting("battery_optimized", string.Join(",", packages));
        }

        static void LoadSettings()
        {
            settings = new Dictionary<string, string>();
            string path = Path.Combine(DataFolder, "system", "settings.xml");
            if (!File.Exists(path))
                return;
            foreach (var setting in XDocument.Load(path).Root.Elements("setting"))
                settings[(string)setting.Attribute("name")] = (string)setting.Attribute("value");
        }
    }
}
