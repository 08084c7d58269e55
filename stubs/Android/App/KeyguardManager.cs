// Stand-in for Android.App.KeyguardManager (Mono.Android): whether the phone has a secure screen
// lock (PIN), from the phone's settings (the security settings screen sets one).
using Android.StandIn;

namespace Android.App
{
    public class KeyguardManager
    {
        internal KeyguardManager()
        {
        }

        public bool IsDeviceSecure => Phone.GetSetting("screen_lock") == "pin";
    }
}
