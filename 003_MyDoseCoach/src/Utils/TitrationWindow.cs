using System;
using MyDoseCoach.Models;

namespace MyDoseCoach.Utils
{
	public class TitrationWindow
	{
        /// <summary>
        /// Constants
        /// </summary>
        private const long SECONDS_PER_HOUR = 3600; // (60 seconds * 60 minutes)
        private const long UDT_WINDOW_DEVIATION_IN_HOURS = 3;
        /// <summary>
        /// Three hours in seconds, 3 * 3600 = 10800, used to test whether the window around the
        /// dose crosses midnight.
        /// </summary>
        private const long UDT_WINDOW_LENGTH_IN_SECONDS = UDT_WINDOW_DEVIATION_IN_HOURS * SECONDS_PER_HOUR; // 3 hours
        private const long MIDNIGHT_SECONDS = 24 * SECONDS_PER_HOUR;

        /// <summary>
        /// Description: Determines whether or not the specified date is in the current titration window.
        /// </summary>
        /// <returns><c>true</c>, if in titration windows, <c>false</c> otherwise.</returns>
        /// <param name="cp">Cp.</param>
        /// <param name="date">Date.</param>
        /// <param name="isFbg">If set to <c>true</c> is fbg.</param>
        public static bool IsInTitrationWindows(CarePlanEntity cp, DateTime date, bool isFbg = false)
        {
            // The isFbg flag has no effect on the result; only the care plan dose time and the
            // date decide it.
            return GetIntervals(GetDailyDoseTime(cp, date)).Contains(date);
        }

        /// <summary>
        /// Gets the intervals.
        /// </summary>
        /// <returns>The intervals.</returns>
        /// <param name="doseTime">Dose time.</param>
        public static Interval GetIntervals(DateTime doseTime)
        {
            // The window spans three hours either side of the dose, so six hours in all, e.g. a
            // 08:00 dose gives 05:00 to 11:00.
            DateTime begin = doseTime.AddHours(-UDT_WINDOW_DEVIATION_IN_HOURS);
            DateTime end = doseTime.AddHours(UDT_WINDOW_DEVIATION_IN_HOURS);
            return new Interval(begin, end);
        }

        /// <summary>
        /// Description: Takes a daily is dose time and converts it to a specific day
        /// </summary>
        public static DateTime GetDailyDoseTime(CarePlanEntity carePlan, DateTime specificDay)
        {
            // DailyDoseTime is read as seconds since midnight, e.g. 23:00 is 82800.
            long dailyDoseSeconds = carePlan.DailyDoseTime;
            long upperBoundSeconds = dailyDoseSeconds + UDT_WINDOW_LENGTH_IN_SECONDS;
            long lowerBoundSeconds = dailyDoseSeconds - UDT_WINDOW_LENGTH_IN_SECONDS;

            DateTime doseWindowTime = specificDay.Date; //Specific Day starting at 12am
            doseWindowTime = doseWindowTime.AddSeconds(dailyDoseSeconds);// sets doseTime for specficDay; 
                                                                         //upperbound ahead of the clock
            if (upperBoundSeconds >= MIDNIGHT_SECONDS)
            {
                long leftoverUpperBoundSeconds = upperBoundSeconds - MIDNIGHT_SECONDS;
                if (TimeUtils.GetSecondsOfDay(specificDay) < leftoverUpperBoundSeconds)
                {
                    doseWindowTime = doseWindowTime.AddDays(-1);
                }
                //lowerbound ahead of the clock
            }
            else if (lowerBoundSeconds < 0)
            {
                long leftoverLowerBoundSeconds = lowerBoundSeconds + MIDNIGHT_SECONDS;
                if (TimeUtils.GetSecondsOfDay(specificDay) > leftoverLowerBoundSeconds)
                {
                    doseWindowTime = doseWindowTime.AddDays(1);
                }
            }
            return doseWindowTime;
        }
    }
}
