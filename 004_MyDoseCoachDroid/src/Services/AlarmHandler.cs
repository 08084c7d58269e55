/*
 * Runs when a scheduled reminder alarm fires. It reads the title and message extras and has the
 * notification manager post them.
 */
using Android.Content;

namespace MyDoseCoach.Droid.Services
{
    /// <summary>
    /// Receives the reminder alarms set by AndroidNotificationManager and shows them.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Label = "Reminders Broadcast Receiver")]
    public class AlarmHandler : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            string title = intent.GetStringExtra(AndroidNotificationManager.TitleKey);
            string message = intent.GetStringExtra(AndroidNotificationManager.MessageKey);

            var manager = AndroidNotificationManager.Instance;
            // When no manager was initialized in this process, one is built and registered as
            // Instance before the notification is shown.
            if (manager == null)
            {
                manager = new AndroidNotificationManager();
                manager.Initialize();
            }
            manager.Show(title, message);
        }
    }
}
