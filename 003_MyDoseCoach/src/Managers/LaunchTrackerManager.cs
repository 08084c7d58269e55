/*
 * Decides whether the care plan's expires-soon dialog should appear and builds its localized text.
 * The decision compares today with the plan's expiration date and with the last display date that
 * SaveTimeDosePlanExpiresSoonDialogWasShown writes to preferences. That save must therefore follow
 * each display, or the timing checks see no earlier showing.
 */
using System;
using MyDoseCoach.Models;
using MyDoseCoach.Utils;
using Xamarin.Essentials;

namespace MyDoseCoach.Managers
{
    public class LaunchTrackerManager
    {
        public static bool ShouldShowDosePlanExpiresSoonDialog(CarePlanEntity cp)
        {
            var today = App.Now;
            var expiresOn = cp.ExpirationDate;

            int daysBetweenTodayAndDosePlanExpiration = GetDaysBetween(today, expiresOn);
            var lastTimeDialogWasPresented = GetLastTimeDosePlanExpiresSoonDialogWasShown();

            // Only plans expiring within the next seven days qualify, and -1 from GetDaysBetween
            // marks an expiration that has already passed.
            if (daysBetweenTodayAndDosePlanExpiration > 7 || daysBetweenTodayAndDosePlanExpiration < 0)
            {
                return false;
            }

            // An unset preference reads as year 1, so the first showing passes here; after that
            // the dialog reappears every third day.
            if (GetDaysBetween(lastTimeDialogWasPresented, today) >= 3)
            {
                return true;
            }

            // In the last two days it may show daily: with 2 days left and a showing yesterday,
            // this returns true.
            if (GetDaysBetween(lastTimeDialogWasPresented, today) >= 1 &&
                daysBetweenTodayAndDosePlanExpiration <= 2)
            {
                return true;
            }

            return false;
        }

        public static int GetDaysTillExpiration()
        {
            var DosePlanActive = CarePlanManager.GetActiveCP();
            var today = App.Now;
            var expiresOn = DosePlanActive.ExpirationDate;
            return GetDaysBetween(today, expiresOn);
        }

        public static string GetDosePlanExpiresSoonDialogMessage()
        {
            var baseMessage = Resources.Localization.Strings.launch_tracker_message;
            string dayMessage;
            int daysRemaining = GetDaysTillExpiration();
            // A plan whose expiration has passed yields -1 here, so it also gets the "today"
            // wording.
            if (daysRemaining <= 0)
            {
                dayMessage = Resources.Localization.Strings.launch_tracker_today;
            }
            else if (daysRemaining == 1)
            {
                dayMessage = Resources.Localization.Strings.launch_tracker_tomorrow;
            }
            else
            {
                dayMessage = Resources.Localization.Strings.launch_tracker_days;
                dayMessage = dayMessage.Replace("@Days", daysRemaining.ToString());
            }
            // The day phrase, with its own @Days already filled by the count, is substituted into
            // the @Days marker of the base message.
            return baseMessage.Replace("@Days", dayMessage);
        }

        private static DateTime GetLastTimeDosePlanExpiresSoonDialogWasShown()
        {
            var lastTimeDialogWasPresentedPreference = Preferences.Get("Shared_Preference_Last_Time", 0L);
            return new DateTime(lastTimeDialogWasPresentedPreference);
        }

        public static void SaveTimeDosePlanExpiresSoonDialogWasShown()
        {
            // Stored as midnight ticks, so later comparisons count whole days from the start of
            // the day it was shown.
            Preferences.Set("Shared_Preference_Last_Time", App.Now.Date.Ticks);
        }

        private static int GetDaysBetween(DateTime earlier, DateTime later)
        {
            var result = later - earlier;
            // Truncates toward zero, so 2.6 days gives 2, and a negative span becomes -1.
            return result.TotalDays >= 0 ? (int)result.TotalDays : -1;
        }
    }
}
