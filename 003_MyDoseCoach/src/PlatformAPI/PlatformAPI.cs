using Xamarin.Forms;

namespace MyDoseCoach.PlatformAPI
{
    /// <summary>
    /// Static access to the platform's IPlatformAPI.
    /// </summary>
    public static class PlatformAPI
    {
        public static Thickness GetSafeArea()
        {
            return DependencyService.Get<IPlatformAPI>().GetSafeArea();
        }
    }
}
