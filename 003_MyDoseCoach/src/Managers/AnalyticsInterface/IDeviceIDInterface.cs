/*
 * Platform source of the identifier sent as device_id.
 */
namespace MyDoseCoach.Managers.AnalyticsInterface
{
    public interface IDeviceIDInterface
    {
        string GetDeviceID();
    }
}
