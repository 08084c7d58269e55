using System;
using System.Linq;
using MyDoseCoach.Models;
using MyDoseCoach.Utils;
using Xamarin.Essentials;

namespace MyDoseCoach.Managers
{
    /// <summary>
    /// Tells the home screen when the last dose window closed without a dose or without the
    /// fasting reading of that day. Each closed window is told about once: the end of the last
    /// window shown is kept in the preferences.
    /// </summary>
    public class AdherenceMessageManager
    {
        public static bool ShouldShowFbgAdherenceMessage(CarePlanEntity cp)
        {
            var window = LastUnreportedDoseWindow(cp);
            if (window == null)
            {
                return false;
            }
            // The reading window of the day whose dose time sits in the middle of the dose window.
            var readingWindow = CarePlanManager.GetDailyReadingTimeInterval(window.Start + TimeSpan.FromTicks((window.End - window.Start).Ticks / 2));
            return !App.MDCDatabase.TitrationEntries(cp.Id).Any(x => x.DataType == (int)Utils.Enums.TitrationEntryDataTypeEnum.BLOOD_GLUCOSE_VALUE && x.BgFasting && readingWindow.Contains(x.DateSpecifiedByUser));
        }

        public static bool ShouldShowDoseAdherenceMessage(CarePlanEntity cp)
        {
            var window = LastUnreportedDoseWindow(cp);
            if (window == null)
            {
                return false;
            }
            return !App.MDCDatabase.TitrationEntries(cp.Id).Any(x => x.DataType == (int)Utils.Enums.TitrationEntryDataTypeEnum.INSULIN_DOSE && window.Contains(x.DateSpecifiedByUser));
        }

        public static void SaveLastInsulinDoseWindowEndTimeToSharedPrefs()
        {
            Preferences.Set(Constants.SHARED_PREFERENCES_LAST_DOSE_WINDOWS_CLOSE_TIME_FOR_ADHERENCE_MESSAGES, CarePlanManager.MostRecentEndedUDTWindow(App.Now).End);
        }

        /// <summary>
        /// The most recent closed dose window, unless it opened before the plan was activated or
        /// its message was already shown.
        /// </summary>
        static Interval LastUnreportedDoseWindow(CarePlanEntity cp)
        {
            var window = CarePlanManager.MostRecentEndedUDTWindow(App.Now);
            var lastShown = Preferences.Get(Constants.SHARED_PREFERENCES_LAST_DOSE_WINDOWS_CLOSE_TIME_FOR_ADHERENCE_MESSAGES, DateTime.MinValue);
            if (cp?.ActivationDate == null || window.Start < cp.ActivationDate.Value || window.End <= lastShown)
            {
                return null;
            }
            return window;
        }
    }
}
