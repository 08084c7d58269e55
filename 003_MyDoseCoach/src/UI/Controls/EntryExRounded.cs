using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    /// <summary>
    /// Behaves exactly as Entry; only the type itself differs, for styling the rounded form fields.
    /// </summary>
    public class EntryExRounded : Entry
    {
        public EntryExRounded()
        {
        }
    }
}
