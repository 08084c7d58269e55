// Stand-in only (no such class in the Xamarin.Essentials package): the hooks the stand-in device's
// launcher and screen use to play the phone that Xamarin.Essentials reports on.
using System;

namespace Xamarin.Essentials
{
    public static class DeviceStandIn
    {
        /// <summary>The app's package name, from the Android manifest (AppInfo.PackageName).</summary>
        public static string PackageName { get; set; }

        /// <summary>The app's version name, from the Android manifest (AppInfo.VersionString, VersionTracking.CurrentVersion).</summary>
        public static string VersionString { get; set; }

        /// <summary>The app's version code, from the Android manifest (AppInfo.BuildString).</summary>
        public static string BuildString { get; set; }

        /// <summary>
        /// Raised with what the app asked the device to open: the URI for Launcher and Browser,
        /// "tel:" and the number for PhoneDialer.
        /// </summary>
        public static event Action<string> Opened;

        internal static void RaiseOpened(string what)
        {
            Opened?.Invoke(what);
        }

        /// <summary>
        /// Changes the device's network; when it differs from the current one,
        /// Connectivity.ConnectivityChanged is raised.
        /// </summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            Connectivity.SetNetworkAccess(access);
        }
    }
}
