// Stand-in for Android.OS.PowerManager (Mono.Android): whether the phone's battery optimization
// leaves a package alone, from the phone's settings (the exemption screen changes it).
using Android.StandIn;

namespace Android.OS
{
    public class PowerManager
    {
        internal PowerManager()
        {
        }

        public bool IsIgnoringBatteryOptimizations(string packageName)
        {
            return !Phone.IsBatteryOptimized(packageName);
        }
    }
}
