using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;

using MyDoseCoach.Managers.Network.Reachability;

namespace MyDoseCoach.Droid.Services
{
    /// <summary>
    /// The device checks the app runs before it starts, and the settings screens that fix them.
    /// </summary>
    public class DeviceState : IDeviceState
    {
        // The smallest width, in dp, of the phones the layouts were made for (Android's "normal"
        // screen size starts here).
        const int MinimumSmallestWidthDp = 320;

        const string PlayServicesPackage = "com.google.android.gms";

        readonly Context context = Application.Context;

        public bool IsDeviceSizeSupported()
        {
            var metrics = context.Resources.DisplayMetrics;
            var smallestWidthDp = Math.Min(metrics.WidthPixels, metrics.HeightPixels) / metrics.Density;
            return smallestWidthDp >= MinimumSmallestWidthDp;
        }

        /// <summary>
        /// True when the app is exempt from battery optimization, so its reminders are not held
        /// back.
        /// </summary>
        public bool IsBatteryOptimizationDisabled()
        {
            var powerManager = (PowerManager)context.GetSystemService(Context.PowerService);
            return powerManager.IsIgnoringBatteryOptimizations(context.PackageName);
        }

        public bool IsWebViewDetected()
        {
            return Android.Webkit.WebView.CurrentWebViewPackage != null;
        }

        /// <summary>
        /// True when the device has no secure lock (PIN, pattern, password or biometrics).
        /// </summary>
        public bool IsLockScreenDisabled()
        {
            var keyguardManager = (KeyguardManager)context.GetSystemService(Context.KeyguardService);
            return !keyguardManager.IsDeviceSecure;
        }

        public bool CheckPlayServices()
        {
            try
            {
                context.PackageManager.GetPackageInfo(PlayServicesPackage, 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the user to exempt the app; the app is checked again when it resumes.
        /// </summary>
        public void StartBatteryOptimizationSettings()
        {
            var intent = new Intent(Settings.ActionRequestIgnoreBatteryOptimizations);
            intent.SetData(Android.Net.Uri.Parse("package:" + context.PackageName));
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }

        public void StartPassCodeSettings()
        {
            var intent = new Intent(Settings.ActionSecuritySettings);
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }
    }
}
