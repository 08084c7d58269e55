// Stand-in for Android.Content.Context (Mono.Android): the members the app calls, over the stand-in
// phone (Android.StandIn.Phone): its package, shared preferences under the data folder, system
// services, activities and settings screens.
using System;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.StandIn;

namespace Android.Content
{
    public abstract class Context
    {
        public const string AlarmService = "alarm";
        public const string KeyguardService = "keyguard";
        public const string NotificationService = "notification";
        public const string PowerService = "power";

        static AlarmManager alarmManager;
        static NotificationManager notificationManager;

        public string PackageName => Phone.PackageName;

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public PackageManager PackageManager { get; } = new PackageManager();

        public Resources Resources { get; } = new Resources();

        /// <summary>The preferences file DataFolder/shared_prefs/NAME.xml.</summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return new SharedPreferences(name);
        }

        public object GetSystemService(string name)
        {
            switch (name)
            {
                case AlarmService:
                    return alarmManager ?? (alarmManager = new AlarmManager());
                case NotificationService:
                    return notificationManager ?? (notificationManager = new NotificationManager());
                case KeyguardService:
                    return new KeyguardManager();
                case PowerService:
                    return new PowerManager();
                default:
                    return null;
            }
        }

        /// <summary>
        /// An activity of the app (by its class, or a VIEW intent one of its intent filters takes),
        /// a settings screen of the phone, or anything else (shown on the screen as opened).
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Phone.Looper.Post(() =>
            {
                if (intent.Component != null)
                    Phone.StartActivity(intent.Component, intent);
                else if (intent.Action == Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations)
                    Phone.Screen.ShowBatteryOptimizationRequest(intent.Data?.SchemeSpecificPart);
                else if (intent.Action == Android.Provider.Settings.ActionSecuritySettings)
                    Phone.Screen.ShowSecuritySettings();
                else if (intent.Action == Intent.ActionView && intent.Data != null)
                    Phone.OpenLink(intent.Data.ToString());
                else
                    Phone.Report("opened " + intent.Action + (intent.Data != null ? " " + intent.Data : ""));
            });
        }
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    /// <summary>Stand-in for Android.Content.ContentResolver: only passed to Settings.Secure.</summary>
    public class ContentResolver
    {
    }
}
