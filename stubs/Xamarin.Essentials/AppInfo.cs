// Stands in for Xamarin.Essentials AppInfo and VersionTracking: the app identity the stand-in
// device's launcher set in DeviceStandIn (read from the Android manifest).
namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName => DeviceStandIn.PackageName;

        public static string VersionString => DeviceStandIn.VersionString;

        public static string BuildString => DeviceStandIn.BuildString;
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => DeviceStandIn.VersionString;
    }
}
