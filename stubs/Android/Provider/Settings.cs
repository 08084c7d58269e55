// Stand-in for Android.Provider.Settings (Mono.Android): the settings screens' intent actions and
// Settings.Secure's ANDROID_ID, the phone's 64-bit id made on its first boot.
using Android.Content;
using Android.StandIn;

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
        public const string ActionSecuritySettings = "android.settings.SECURITY_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(ContentResolver resolver, string name)
            {
                return Phone.GetSetting(name);
            }
        }
    }
}
