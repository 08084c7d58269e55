/*
 * Reminders are scheduled as exact wake-up alarms whose broadcast intents carry the title and
 * message, with one pending broadcast per reminder id. When an alarm fires, AlarmHandler calls
 * Show on Instance, which posts the notification on the single channel and raises
 * NotificationReceived. The channel must be created before Show, because creating it also sets the
 * system manager that Show uses. RemoveScheduledNotifications cancels the ids this instance
 * recorded.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;

using MyDoseCoach.Managers.Notifications;

namespace MyDoseCoach.Droid.Services
{
    /// <summary>
    /// Reminders as exact alarms. When one goes off, AlarmHandler has Show post the notification,
    /// which also raises NotificationReceived. Scheduling an id again replaces its alarm.
    /// </summary>
    public class AndroidNotificationManager : INotificationManager
    {
        /// <summary>
        /// Every posted notification uses this same channel.
        /// </summary>
        const string channelId = "default";
        const string channelName = "Default";
        const string channelDescription = "Dose and blood glucose reminders.";

        public const string TitleKey = "title";
        public const string MessageKey = "message";

        bool channelInitialized = false;
        int messageId = 0;
        int pendingIntentId = 0;

        // Ids with an alarm set since the app started; alarms do not outlive the device's restart.
        readonly List<int> scheduledIds = new List<int>();

        NotificationManager manager;

        public event EventHandler NotificationReceived;

        public static AndroidNotificationManager Instance { get; private set; }

        /// <summary>
        /// Only the first caller creates the channel and becomes Instance. Later calls, on this or
        /// any other object, change nothing.
        /// </summary>
        public void Initialize()
        {
            if (Instance == null)
            {
                CreateNotificationChannel();
                Instance = this;
            }
        }

        public void ScheduleNotification(int id, DateTime time, string title, string message)
        {
            if (!channelInitialized)
            {
                CreateNotificationChannel();
            }

            var context = Application.Context;
            var intent = new Intent(context, typeof(AlarmHandler));
            intent.PutExtra(TitleKey, title);
            intent.PutExtra(MessageKey, message);

            // The request code is the reminder id. CancelCurrent drops any earlier pending
            // broadcast for that id so the new extras are used, and the alarm set with the new one
            // replaces the old alarm.
            var pendingIntent = PendingIntent.GetBroadcast(context, id, intent, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);
            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            alarmManager.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, GetNotifyTime(time), pendingIntent);

            // Rescheduling an id keeps only one entry for it in the list.
            if (!scheduledIds.Contains(id))
            {
                scheduledIds.Add(id);
            }
        }

        public void RemoveScheduledNotifications()
        {
            var context = Application.Context;
            var alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            foreach (var id in scheduledIds)
            {
                var intent = new Intent(context, typeof(AlarmHandler));
                // NoCreate returns null when no pending broadcast exists for the id. Matching
                // ignores extras, so a bare intent finds the one that was scheduled.
                var pendingIntent = PendingIntent.GetBroadcast(context, id, intent, PendingIntentFlags.NoCreate | PendingIntentFlags.Immutable);
                if (pendingIntent != null)
                {
                    alarmManager.Cancel(pendingIntent);
                    pendingIntent.Cancel();
                }
            }
            scheduledIds.Clear();
        }

        public void ReceiveNotification(string title, string message)
        {
            var args = new NotificationEventArgs()
            {
                Title = title,
                Message = message,
            };
            // Listeners get a null sender, and the title and message arrive in the event
            // arguments.
            NotificationReceived?.Invoke(null, args);
        }

        /// <summary>
        /// Posts the notification; tapping it brings the app to the front.
        /// </summary>
        public void Show(string title, string message)
        {
            var context = Application.Context;
            var intent = new Intent(context, typeof(MainActivity));
            intent.PutExtra(TitleKey, title);
            intent.PutExtra(MessageKey, message);

            // A new request code for each notification keeps UpdateCurrent from overwriting the
            // extras of an earlier notification's tap intent.
            var pendingIntent = PendingIntent.GetActivity(context, pendingIntentId++, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

            var builder = new Notification.Builder(context, channelId)
                .SetContentIntent(pendingIntent)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetSmallIcon(Resource.Drawable.icon_alarm)
                .SetAutoCancel(true);

            // messageId grows with each notification, so each one is a separate entry rather than
            // replacing the previous one.
            manager.Notify(messageId++, builder.Build());

            ReceiveNotification(title, message);
        }

        void CreateNotificationChannel()
        {
            manager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);

            var channel = new NotificationChannel(channelId, channelName, NotificationImportance.Default)
            {
                Description = channelDescription
            };
            manager.CreateNotificationChannel(channel);

            channelInitialized = true;
        }

        /// <summary>
        /// The alarm clock counts milliseconds since 1970 UTC; the time given is the device's
        /// local time.
        /// </summary>
        static long GetNotifyTime(DateTime notifyTime)
        {
            // A Utc DateTime is taken as is and any other kind as local time. For example, 08:00
            // local at UTC+2 gives the millisecond count for 06:00 UTC.
            return new DateTimeOffset(notifyTime).ToUnixTimeMilliseconds();
        }
    }
}
