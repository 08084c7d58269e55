// Stand-in for Android.Content.BroadcastReceiver and Android.Content.BroadcastReceiverAttribute
// (Mono.Android): a receiver the phone creates for each broadcast addressed to its class.
using System;

namespace Android.Content
{
    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }

        public string Label { get; set; }
    }
}
