/*
 * An empty Picker subclass, giving the iOS renderer a distinct type to target.
 */
using Xamarin.Forms;

namespace MyDoseCoach
{
    public class CustomPicker : Picker
    {
    }
}
