/*
 * Schedules the fasting blood glucose and insulin reminders through the platform
 * INotificationManager obtained from DependencyService. Initialize must run before the other
 * methods, because it sets the shared static manager and forwards that manager's events to this
 * instance's NotificationReceived. UpdateNotifications clears the scheduled reminders first. Then,
 * if the reminders preference is on and an active care plan exists, it schedules one reminder of
 * each type, dated by GetNotificationDate from the last saved reading of that type and today's
 * interval.
 */
using System;
using MyDoseCoach.Managers.Notifications;
using MyDoseCoach.Models;
using MyDoseCoach.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyDoseCoach.Managers
{
    public class NotificationsCreatorManager
    {
        public event EventHandler NotificationReceived;
        static INotificationManager NotificationManager;

        public void Initialize()
        {
            NotificationManager = DependencyService.Get<INotificationManager>();
            // The original sender and arguments are passed through unchanged to subscribers of
            // this class.
            NotificationManager.NotificationReceived += (sender, e) => NotificationReceived?.Invoke(sender, e);
            NotificationManager.Initialize();
        }

        public void ReceiveNotification(string title, string message)
        {
            NotificationManager.ReceiveNotification(title, message);
        }

        public void UpdateNotifications()
        {
            // Clearing first means that turning reminders off or lacking an active plan leaves no
            // reminder scheduled.
            NotificationManager.RemoveScheduledNotifications();
            var sendReminders = Preferences.Get("reminders", false);
            if (sendReminders)
            {
                // Se determina el proximo recordatorio FBG y DOSE en base a la ultima lectura guardada

                var cPlan = CarePlanManager.GetActiveCP();
                if (cPlan is null)
                {
                    return;
                }

                // FBG NOTIFICACION

                var lastFBG = App.MDCDatabase.GetLastFastingBloodGlucoseReading();
                // With no saved reading the date is null, so GetNotificationDate keeps its default
                // time.
                var lastFBGDate = lastFBG?.DateSpecifiedByUser;
                Interval dailyTimeInterval = CarePlanManager.GetDailyReadingTimeInterval(App.Now);
                DateTime nextFBGNotificationDate = GetNotificationDate(lastFBGDate, dailyTimeInterval, cPlan.DailyReadingTime);


                NotificationManager.ScheduleNotification(NotificationRequestCode.FBG, nextFBGNotificationDate, Resources.Localization.Strings.product_name,
                        Resources.Localization.Strings.NOTIFICATION_FBG);

                // INSULIN NOTIFICACION

                var lastInsulinReading = App.MDCDatabase.GetLastInsulinReading();
                var lastInsulinReadingDate = lastInsulinReading?.DateSpecifiedByUser;
                Interval dailyInsulinInterval = CarePlanManager.GetDailyDoseTimeInterval(App.Now);

                DateTime nextInsulinNotificationDate = GetNotificationDate(lastInsulinReadingDate, dailyInsulinInterval, cPlan.DailyDoseTime);

                NotificationManager.ScheduleNotification(NotificationRequestCode.INSULIN, nextInsulinNotificationDate, Resources.Localization.Strings.product_name,
                        Resources.Localization.Strings.NOTIFICATION_INSULIN);
            }
        }

        //Method for calculating next notification date based on the last reading for a specific type
        DateTime GetNotificationDate(DateTime? date, Interval interval, int dailyReadingTime)
        {
            // Default candidate, built only from the plan's daily time in seconds.
            DateTime notificationDate = TimeUtils.FromSecondsToDateTime(dailyReadingTime);

            // A reading already taken inside the current interval moves the reminder past that
            // interval. The new time is the next day's date plus the daily seconds, pushed forward
            // a day at a time until it falls outside the interval. For example, 28800 seconds
            // gives 08:00 on the day after interval.Start, and that day is skipped too if it still
            // lies inside the interval.
            if (date.HasValue && interval.Start < date && interval.End >= date)
            {
                var startOfNextDay = interval.Start.Date.AddDays(1);

                notificationDate = startOfNextDay.AddSeconds(dailyReadingTime);

                while (interval.Start < notificationDate && interval.End >= notificationDate)
                {
                    notificationDate = notificationDate.AddDays(1);
                }
            }


            // A time that has already passed is moved forward by a single day.
            if (App.Now > notificationDate)
            {
                notificationDate = notificationDate.AddDays(1);
            }

            return notificationDate;
        }
    }
}
