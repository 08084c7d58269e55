using MyDoseCoach.Models;
using MyDoseCoach.Utils;

namespace MyDoseCoach.Managers
{
    /// <summary>
    /// Decides which entries the home screen may add or edit: a fasting reading only inside
    /// today's reading window, a dose only inside today's dose window.
    /// </summary>
    public class AllowableActionsManager
    {
        /// <summary>
        /// Three hours either side of the care plan's daily reading time.
        /// </summary>
        public static Interval GetFbgReadingAllowedTimeWindow()
        {
            return CarePlanManager.GetDailyReadingTimeInterval(App.Now);
        }

        public static bool CanAddFBGEntry()
        {
            return GetFbgReadingAllowedTimeWindow().Contains(App.Now);
        }

        /// <summary>
        /// A reading stays editable while the window it was taken in is still open.
        /// </summary>
        public static bool CanEditFbgEntry(TitrationEntry fbg)
        {
            var window = GetFbgReadingAllowedTimeWindow();
            return window.Contains(App.Now) && window.Contains(fbg.DateSpecifiedByUser);
        }

        /// <summary>
        /// Adding today's dose and editing it both need the dose window to be open now.
        /// </summary>
        public static bool CanEditOrAddInsulinDoseEntry(bool hasDoseToday)
        {
            return CarePlanManager.GetDailyDoseTimeInterval(App.Now).Contains(App.Now);
        }
    }
}
