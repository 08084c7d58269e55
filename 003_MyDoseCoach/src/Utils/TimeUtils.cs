using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Essentials;

using MyDoseCoach.UI.Controls;
using MyDoseCoach.Managers;

using static System.Net.Mime.MediaTypeNames;

using static MyDoseCoach.Utils.Constants;
using System.Timers;

namespace MyDoseCoach.Utils
{
    public class TimeUtils
    {
        private const int HOURS_ON_EACH_SIDE_OF_TARGET_TIMESTAMP_TO_FORM_TIME_WINDOW = 3;
        private const int SECONDS_PER_HOUR = 3600;
        private const int WINDOW_LENGTH_SECONDS = 10800; // 3 * 60 * 60 = 3 hours
        private const int MIDNIGHT_SECONDS = 86400; // 24 * 60 * 60 = 24 hours

        //Maybe in a future version where we will support more devices server time zone will become important.
        public static string GetTimestampForServer(DateTime input)
        {
            // "zzz" gives the signed offset in hours and minutes, for example "+10:00" or "+05:30".
            return input.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture); //example 2018-06-22T00:31:00+10:00
        }

        public static DateTime GetUTCDateForVerificationEntry(string remoteDate)
        {
            CultureInfo culture = new CultureInfo("en-US");
            // Parses with en-US rules no matter what the device culture is.
            var parsedDate = DateTime.Parse(remoteDate, culture);

            return parsedDate.ToUniversalTime();
        }

        public static string DateFormatForJson(DateTime date)
        {
            return date.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture); //example 2020-10-02T10:30:00
        }

        //Used by the server for stating the actual time zone
        public static string GetTimeZoneForServer(DateTime dateTime)
        {
            var timeZone = TimeZoneInfo.FindSystemTimeZoneById("GMT");

            DateTimeOffset dateTimeOffset = new DateTimeOffset(dateTime);
            var timeZoneExtendedOffset = FormatTimeSpan(dateTimeOffset.Offset);

            return timeZone.DisplayName + timeZoneExtendedOffset;
        }

        public static string FormatTimeSpan(TimeSpan time)
        {
            // hh prints the absolute value, so the sign is added separately. For example, -5:30
            // gives "-05:30".
            return (time < TimeSpan.Zero ? "-" : "+") + time.ToString(@"hh\:mm");
        }

        public static string GetShortDateForServer(DateTime input)
        {
            return input.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static DateTime Now(DateTime? mockedDate = null)
        {
            return mockedDate ?? DateTime.Now;
        }

        public static DateTime FromSecondsToDateTime(int sec)
        {
            // Seconds counted from midnight of the app's current date. For example, 3600 gives
            // 01:00 today.
            return App.Now.Date.AddSeconds(sec);
        }

        public static bool HasWrongTime()
        {
            if (!DetectTimeShiftSettings())
            {
                return false;
            }
            // Without a server date, the clock is assumed correct.
            DateTime? remoteDate = App.NetworkManager.RemoteDate;
            var currentTime = App.Now.ToUniversalTime();
            if (remoteDate == null)
            {
                return false;
            }
            else
            {
                var diffInSeconds = (remoteDate.Value - currentTime).TotalSeconds;
                return Math.Abs(diffInSeconds) > Constants.WrongTimeDelta;
            }
        }

        private static async Task<DateTime?> HasTimeDiscrepancy()
        {
            if (!DetectTimeShiftSettings())
            {
                return null;
            }

            DateTime? remoteDate = App.NetworkManager.RemoteDate;
            // DateTime.MinValue means no lockout is stored.
            DateTime lockoutUntil = Preferences.Get(Constants.LockoutUntilDateKey, DateTime.MinValue);

            if (remoteDate == null)
            {
                return null;
            }
            else if (lockoutUntil != DateTime.MinValue)
            {
                //Este lockout debe ser posterior a la hora actual
                if (lockoutUntil.ToUniversalTime() > App.Now.ToUniversalTime())
                {
                    return lockoutUntil;
                }

                //Como no es superior a la hora, resetear el lockout y borrar verifications antiguas
                await App.MDCDatabase.RemoveDateVerificationsBefore(remoteDate.Value);
                Preferences.Set(Constants.LockoutUntilDateKey, DateTime.MinValue);
                //continuar
            }

            // Only the last seven days before the server date are considered.
            var sevenDaysBeforeRemoteDate = remoteDate.Value.AddDays(-1 * Constants.SevenDays);

            var allVerifications = App.MDCDatabase.DateVerificationsLogsSince(sevenDaysBeforeRemoteDate);

            if (allVerifications.Count == 0)
            {
                return null; //segundo nivel no es necesario
            }

            var firstLog = allVerifications[0];
            var lastLog = allVerifications[allVerifications.Count - 1];

            if (firstLog == null)
            {
                return null;
            }

            //Si hay 7 dias entre la primera verificación y la última, hay que determinar si hay indicios de error o no.

            if (Math.Abs(firstLog.LocalizedDelta - lastLog.LocalizedDelta) > Constants.MaxLocalizedTimeDelta)
            {
                //Hay problemas, se le volverá a pedir al usuario después de 24 horas

                var addDayInSeconds = TimeSpan.FromSeconds(SECONDS_PER_HOUR * 24);
                var blockedUntilDate = remoteDate.Value.Add(addDayInSeconds);
                Preferences.Set(Constants.LockoutUntilDateKey, blockedUntilDate);
                return blockedUntilDate;
            }

            //El error estaba en una región de fechas pero ha sido corregido en la última, borrar fechas inferiores a sevenDaysBeforeRemoteDate
            await App.MDCDatabase.RemoveDateVerificationsBefore(sevenDaysBeforeRemoteDate);
            return null;
        }

        public static async Task<bool> IsLockedOut()
        {
            var currentTime = App.Now;
            var denyUserDate = await HasTimeDiscrepancy();

            if (denyUserDate == null)
            {
                return false;
            }

            // Locked out only while the returned date is still in the future relative to App.Now.
            return denyUserDate.Value.ToUniversalTime().CompareTo(currentTime.ToUniversalTime()) > 0;
        }

        private static bool DetectTimeShiftSettings()
        {
            return true;
        }

        /// <summary>
        /// Calcs the shifted date if the current 'time value' is too close to midnight. UFT from Jaltedex Specification
        /// </summary>
        /// <param name="time"></param>
        /// <param name="usualTimeSeconds"></param>
        /// <returns></returns>
        public static DateTime GetUFT(DateTime time, int usualTimeSeconds)
        {
            // The window range uses the active care plan's DailyDoseTime, while the returned date
            // uses usualTimeSeconds.
            var activeCp = CarePlanManager.GetActiveCP();
            var date = time.Date.AddSeconds(usualTimeSeconds);
            var usualTime = activeCp.DailyDoseTime;
            // The window spans 3 hours on each side of the usual time. A start below 0 or an end
            // at 86400 or beyond means it crosses midnight.
            int startRange = usualTime - WINDOW_LENGTH_SECONDS;
            int endRange = usualTime + WINDOW_LENGTH_SECONDS;

            bool isStartRangeInPreviousDay = startRange < 0;
            bool isEndRangeInNextDay = endRange >= MIDNIGHT_SECONDS;
            var timeOfDayInSeconds = GetSecondsOfDay(time);
            var timeInNextDay = timeOfDayInSeconds + MIDNIGHT_SECONDS;

            if (isStartRangeInPreviousDay && timeOfDayInSeconds >= startRange + MIDNIGHT_SECONDS)
            {
                //We're between the start of tomorrow's window, late today, and midnight.
                //The date moves to the next day
                date = date.AddDays(1);
            }
            else if (isEndRangeInNextDay && timeInNextDay >= MIDNIGHT_SECONDS && timeInNextDay < endRange)
            {
                //In this case we need to shift the date to next day!
                date = date.AddDays(-1);
            }
            return date;
        }

        /// <summary>
        /// Calcs the shifted date if the current 'time value' is too close to midnight. UDT from Jaltedex Specification
        /// </summary>
        /// <param name="time"></param>
        /// <param name="usualTimeSeconds"></param>
        /// <returns></returns>
        public static DateTime GetUDT(DateTime time, int usualTimeSeconds)
        {
            var endRange = usualTimeSeconds + WINDOW_LENGTH_SECONDS;
            var startRange = usualTimeSeconds - WINDOW_LENGTH_SECONDS;
            // Starts from today's date at the usual time. The date shifts only when the window
            // crosses midnight.
            var date = time.Date.AddSeconds(usualTimeSeconds);
            if (endRange >= MIDNIGHT_SECONDS)
            {
                // For example, usual time 23:00 (82800) gives an end of 93600, which is 7200 s
                // (02:00) into the next day. At 01:30, the target is yesterday 23:00.
                var leftIntervalInNextDay = endRange - MIDNIGHT_SECONDS;
                if (GetSecondsOfDay(time) <= leftIntervalInNextDay)
                {
                    date = date.AddDays(-1);
                }
            }
            else if (startRange < 0)
            {
                //To get the seconds of the day when to start the preceding day, we must start from the end
                //of the seconds of the day of the target date, restore the window length and then add the usual seconds
                var leftIntervalInPrevDay = MIDNIGHT_SECONDS - (WINDOW_LENGTH_SECONDS - usualTimeSeconds);
                if (GetSecondsOfDay(time) >= leftIntervalInPrevDay)
                {
                    date = date.AddDays(1);
                }
            }

            return date;
        }

        public static Interval GetDayInterval(DateTime time, int usualTimeSeconds)
        {
            var postWindow = usualTimeSeconds + WINDOW_LENGTH_SECONDS;
            var preWindow = usualTimeSeconds - WINDOW_LENGTH_SECONDS;
            var targetDate = GetUDT(time, usualTimeSeconds);
            var minDate = targetDate.Date;
            var maxDate = minDate.AddDays(1);
            // The interval always spans 24 hours, anchored so that the 3-hour window around the
            // usual time is never split.
            if (postWindow > MIDNIGHT_SECONDS)
            {
                //PostWindow in de next day case, set the Max as it is and the Min as minDate -WINDOW_LENGTH_SECONDS
                var postWindowInNextDay = postWindow - MIDNIGHT_SECONDS;
                // For example, usual time 23:00 gives a post window of 7200 s into the next day.
                // The interval runs from 02:00 to 02:00 the next day.
                maxDate = maxDate.AddSeconds(postWindowInNextDay);
                minDate = maxDate.AddDays(-1);
            }
            else if (preWindow < 0)
            {
                //PreWindow is in the preceding day case, set the Max as maxDate and the Min as minDate + preWindow
                minDate = minDate.AddSeconds(preWindow);
                maxDate = minDate.AddDays(1);
            }

            return new Interval(minDate, maxDate);
        }

        /// <summary>
        /// Takes the 'seconds' part of a date time and turns it into the daily seconds
        /// This can be used for measuring the time of day a CP was saved or read and compare it 
        /// with the CP's settings, usual dose time, usual reading time
        /// </summary>
        /// <param name="date"></param>
        /// <returns>seconds of day</returns>
        public static int GetSecondsOfDay(DateTime date)
        {
            // Fractions of a second are ignored. The range is 0 to 86399.
            return (date.Second + (date.Minute * 60) + date.Hour * SECONDS_PER_HOUR);
        }

        public static Interval InitializeDatePicker(bool isFBG, DateTimePicker picker)
        {
            Interval fbgOrDoseInterval = isFBG ? CarePlanManager.GetDailyReadingTimeInterval(App.Now) : CarePlanManager.GetDailyDoseTimeInterval(App.Now);

            // If the interval starts today, the latest date the picker allows is its start.
            // Otherwise it is the interval's end.
            if (App.Now.Date == fbgOrDoseInterval.Start.Date)
                picker.MaximumDate = fbgOrDoseInterval.Start;
            else
                picker.MaximumDate = fbgOrDoseInterval.End;
            picker.MinimumDate = fbgOrDoseInterval.Start;

            return fbgOrDoseInterval;
        }
    }
}
