// Stands in for Xamarin.Essentials MainThread: the main thread is Xamarin.Forms' own (the stand-in
// device's UI thread, behind Device.PlatformServices).
using System;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
        }
    }
}
