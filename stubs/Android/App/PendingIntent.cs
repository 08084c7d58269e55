// Stand-in for Android.App.PendingIntent and PendingIntentFlags (Mono.Android): an intent the phone
// sends later for the app, a broadcast to a receiver class or an activity start. Like Android it is
// identified by kind, request code and the intent's action, data and class (extras left out).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.StandIn;

namespace Android.App
{
    public sealed class PendingIntent
    {
        static readonly List<PendingIntent> live = new List<PendingIntent>();

        readonly bool broadcast;
        readonly int requestCode;

        PendingIntent(bool broadcast, int requestCode, Intent intent)
        {
            this.broadcast = broadcast;
            this.requestCode = requestCode;
            Intent = intent;
        }

        internal Intent Intent { get; private set; }

        /// <summary>
        /// The context is ignored here, whereas Android takes the creating package from it.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return Get(true, requestCode, intent, flags);
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return Get(false, requestCode, intent, flags);
        }

        /// <summary>
        /// No flag is required here, and Immutable has no effect. For apps targeting Android 12 or
        /// later, Android throws IllegalArgumentException when neither Immutable nor Mutable is
        /// set.
        /// </summary>
        static PendingIntent Get(bool broadcast, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (live)
            {
                var existing = live.FirstOrDefault(p => p.broadcast == broadcast && p.requestCode == requestCode && p.Intent.FilterEquals(intent));
                if ((flags & PendingIntentFlags.NoCreate) != 0)
                    return existing;
                if (existing != null && (flags & PendingIntentFlags.CancelCurrent) != 0)
                {
                    live.Remove(existing);
                    existing = null;
                }
                if (existing != null)
                {
                    if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
                        existing.Intent = intent;
                    return existing;
                }
                var created = new PendingIntent(broadcast, requestCode, intent);
                live.Add(created);
                return created;
            }
        }

        public void Cancel()
        {
            lock (live)
                live.Remove(this);
        }

        /// <summary>Main thread: delivers the intent (a cancelled one is not sent).</summary>
        internal void Send()
        {
            lock (live)
            {
                if (!live.Contains(this))
                    return;
            }
            if (broadcast)
            {
                var receiver = (BroadcastReceiver)Activator.CreateInstance(Intent.Component);
                receiver.OnReceive(Phone.AppContext, Intent);
            }
            else
            {
                Phone.StartActivity(Intent.Component, Intent);
            }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        CancelCurrent = 0x10000000,
        NoCreate = 0x20000000,
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000
    }
}
