using MyDoseCoach.PlatformAPI;

using Xamarin.Forms;

namespace MyDoseCoach.Droid.Services
{
    /// <summary>
    /// On Android the app is laid out inside the area the status and navigation bars leave, so
    /// nothing of it lies under them.
    /// </summary>
    public class PlatformAPIImplementation : IPlatformAPI
    {
        public Thickness GetSafeArea()
        {
            return new Thickness(0);
        }
    }
}
