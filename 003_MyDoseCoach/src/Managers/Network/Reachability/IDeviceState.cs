/*
 * Platform queries for device conditions, plus two calls that open the battery-optimization and
 * passcode settings.
 */
using Xamarin.Forms;

namespace MyDoseCoach.Managers.Network.Reachability
{
    public interface IDeviceState
    {
        bool IsDeviceSizeSupported();
        bool IsBatteryOptimizationDisabled();
        bool IsWebViewDetected();
        bool IsLockScreenDisabled();
        bool CheckPlayServices();
        void StartBatteryOptimizationSettings();
        void StartPassCodeSettings();
    } 
}
