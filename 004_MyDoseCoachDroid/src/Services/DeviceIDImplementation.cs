using Android.App;
using Android.Provider;

using MyDoseCoach.Managers.AnalyticsInterface;

namespace MyDoseCoach.Droid.Services
{
    /// <summary>
    /// The device's Android id: 64 bits in hex, kept until the device is reset.
    /// </summary>
    public class DeviceIDImplementation : IDeviceIDInterface
    {
        public string GetDeviceID()
        {
            return Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);
        }
    }
}
