using System.Collections.Generic;
using System.Threading.Tasks;

using MyDoseCoach.Extensions;
using MyDoseCoach.Models;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.UI.Controls;
using MyDoseCoach.Utils;

using Xamarin.Forms;

namespace MyDoseCoach.UI.Pages.ViewModels
{
    /// <summary>
    /// Texts and items of the onboarding steps and of the instructions tab, read from the care
    /// plan. Times are the plan's seconds from midnight shown in the culture's short time pattern.
    /// </summary>
    public class WizardViewModel
    {
        /// <summary>
        /// Reading time, dose time, the window text (a format taking the window start and end) and
        /// the window of three hours either side of the dose time.
        /// </summary>
        public (string DosingReadingTime, string DosingDoseTime, string DosingTitrationWindow, string DosingWindowStart, string DosingWindowEnd) SetDosingRoutineView(CarePlanEntity cp)
        {
            var doseTime = TimeUtils.FromSecondsToDateTime(cp.DailyDoseTime);
            var window = TitrationWindow.GetIntervals(doseTime);

            return (GetTimeText(cp.DailyReadingTime), GetTimeText(cp.DailyDoseTime), Strings.onboarding_tutorial_00_insulin5,
                ToTimeText(window.Start), ToTimeText(window.End));
        }

        /// <summary>
        /// One row per day of the titration interval, the last one saying the dose may change.
        /// When the dose comes before the reading in the day, the dose is listed first and the
        /// change falls on the day after the last reading, so one more day is shown and the first
        /// day has no dose of this interval.
        /// </summary>
        public List<View> SetDosingRecommendationView(CarePlanEntity cp)
        {
            var items = new List<View>();
            bool doseFirst = cp.DailyDoseTime < cp.DailyReadingTime;
            int days = doseFirst ? cp.TitrationDays + 1 : cp.TitrationDays;

            for (int day = 1; day <= days; day++)
            {
                var item = new DayDoseRecommendation { DayNumber = day, ReverseOrder = doseFirst };

                if (doseFirst && day == 1)
                    item.TopItemVisibility = false;

                if (day == days)
                    item.LastItem = true;

                items.Add(item);
            }

            return items;
        }

        public (string dailyReadingTime, string dailyDoseTime, string verbageInstructions, int? startingDose, string bgInstructions) SetInstructionView(CarePlanEntity cp)
        {
            return (GetTimeText(cp.DailyReadingTime), GetTimeText(cp.DailyDoseTime), cp.OtherInstructions, cp.StartingDose,
                Strings.onboarding_tutorial_04_low_bg_instructions);
        }

        /// <summary>
        /// Reading time, dose time, and the times of the reading and dose reminders, which
        /// NotificationsCreatorManager schedules at the plan's reading and dose times.
        /// </summary>
        public (string, string, string, string) SetNotificationView(CarePlanEntity cp)
        {
            var readingTime = GetTimeText(cp.DailyReadingTime);
            var doseTime = GetTimeText(cp.DailyDoseTime);

            return (readingTime, doseTime, readingTime, doseTime);
        }

        /// <summary>
        /// Asks the user to confirm the reminders; true when confirmed.
        /// </summary>
        public Task<bool> ShowAlertForReminders()
        {
            return App.DisplayAlert(Strings.onboarding_tutorial_02_enable, Strings.onboarding_tutorial_02_part1, Strings.popup_button_confirm, Strings.popup_button_cancel);
        }

        private static string GetTimeText(int secondsOfDay)
        {
            return ToTimeText(TimeUtils.FromSecondsToDateTime(secondsOfDay));
        }

        private static string ToTimeText(System.DateTime time)
        {
            return time.ToShortTimeString().ToStringCulture();
        }
    }
}
