// Stands in for Xamarin.Essentials Launcher, Browser, BrowserLaunchMode and PhoneDialer: the
// stand-in device has no other apps, so what the app opens is reported through
// DeviceStandIn.Opened for the screen to show.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            DeviceStandIn.RaiseOpened(uri.ToString());
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            return OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            DeviceStandIn.RaiseOpened(uri);
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            DeviceStandIn.RaiseOpened("tel:" + number);
        }
    }
}
