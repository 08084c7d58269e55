/*
 * A Label subclass that adds no behavior of its own.
 */
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    public class LabelEx : Label
    {
        public LabelEx()
        {
        }
    }
}
