/*
 * Platform hook reporting the screen's safe-area insets as a Thickness.
 */
using Xamarin.Forms;

namespace MyDoseCoach.PlatformAPI
{
    public interface IPlatformAPI
    {
        Thickness GetSafeArea();
    }
}
