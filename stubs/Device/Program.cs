// Stand-in for an Android phone starting the app (the launcher of the stand-in device):
//   dotnet run --project stubs/Device -- [--data DIR] [--link URL] [--no-screen-lock] [--battery-optimized]
// DIR is the app's data folder, kept between runs (else a fresh one in the temp folder): its files
// folder is the app's personal folder (HOME and XDG_DOCUMENTS_DIR point there), shared_prefs/ and
// databases/ are beside it. The phone installs the app (AndroidManifest.xml), creates its
// MainLauncher activity (with a VIEW intent for URL, if given) and runs it; the screen is printed
// on standard output and commands are read from standard input (see stubs/Android/StandIn).
// --no-screen-lock and --battery-optimized set up a new phone without a screen lock, or with the
// app under battery optimization.
using System;
using System.IO;
using System.Text;
using Android.StandIn;
using Xamarin.Essentials;

string dataFolder = null;
string link = null;
bool noScreenLock = false;
bool batteryOptimized = false;
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--data" when i + 1 < args.Length:
            dataFolder = args[++i];
            break;
        case "--link" when i + 1 < args.Length:
            link = args[++i];
            break;
        case "--no-screen-lock":
            noScreenLock = true;
            break;
        case "--battery-optimized":
            batteryOptimized = true;
            break;
        default:
            Console.Error.WriteLine("usage: Device [--data DIR] [--link URL] [--no-screen-lock] [--battery-optimized]");
            return 2;
    }
}

dataFolder = Path.GetFullPath(dataFolder ?? Path.Combine(Path.GetTempPath(), "mydosecoach-device-" + Guid.NewGuid().ToString("N")));
bool newPhone = !Directory.Exists(Path.Combine(dataFolder, "system"));
string files = Path.Combine(dataFolder, "files");
Directory.CreateDirectory(files);
// The app's personal folder (Environment.SpecialFolder.Personal / MyDocuments) is its files folder.
Environment.SetEnvironmentVariable("HOME", files);
Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", files);

var output = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
Phone.Boot(dataFolder, output, noScreenLock);
Phone.Install(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"), typeof(MyDoseCoach.Droid.MainActivity).Assembly, newPhone && batteryOptimized);
DeviceStandIn.PackageName = Phone.PackageName;
DeviceStandIn.VersionString = Phone.VersionName;
DeviceStandIn.BuildString = Phone.VersionCode;
DeviceStandIn.Opened += what => Phone.Report("opened " + what);

Phone.Report("device data folder " + dataFolder);
Phone.Launch(link);
Phone.RunCommands(new StreamReader(Console.OpenStandardInput(), new UTF8Encoding(false)));
return 0;
