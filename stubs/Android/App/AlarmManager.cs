// Stand-in for Android.App.AlarmManager and AlarmType (Mono.Android): alarms on the phone's wall
// clock (milliseconds since 1970 UTC). When an alarm's time comes its pending intent is sent on
// the main thread. Setting one for an equal pending intent replaces it. Alarms live as long as the
// phone runs (Android drops them on reboot).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.StandIn;

namespace Android.App
{
    public class AlarmManager
    {
        readonly List<(long triggerAtMillis, PendingIntent operation)> alarms = new List<(long, PendingIntent)>();
        readonly Timer timer;

        internal AlarmManager()
        {
            timer = new Timer(_ => FireDue(), null, 250, 250);
        }

        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            lock (alarms)
            {
                alarms.RemoveAll(a => a.operation == operation);
                alarms.Add((triggerAtMillis, operation));
            }
        }

        public void Cancel(PendingIntent operation)
        {
            lock (alarms)
                alarms.RemoveAll(a => a.operation == operation);
        }

        void FireDue()
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            List<PendingIntent> due;
            lock (alarms)
            {
                due = alarms.Where(a => a.triggerAtMillis <= now).OrderBy(a => a.triggerAtMillis).Select(a => a.operation).ToList();
                alarms.RemoveAll(a => a.triggerAtMillis <= now);
            }
            foreach (var operation in due)
                Phone.Looper.Post(operation.Send);
        }
    }

    public enum AlarmType
    {
        RtcWakeup = 0
    }
}
