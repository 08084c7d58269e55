// Stand-in for Android.App.NotificationManager, Notification, Notification.Builder,
// NotificationChannel and NotificationImportance (Mono.Android): notifications posted to the
// phone's status bar, which the text screen shows at its top until they are tapped.
using System.Collections.Generic;
using Android.Content;
using Android.StandIn;

namespace Android.App
{
    public class NotificationManager
    {
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        internal NotificationManager()
        {
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            channels[channel.Id] = channel;
        }

        /// <summary>A notification on a channel never created is dropped, as Android 8 does.</summary>
        public void Notify(int id, Notification notification)
        {
            // A notification built without a small icon is still posted in this stub, unlike
            // Android, which throws IllegalArgumentException for it.
            if (!channels.ContainsKey(notification.ChannelId))
            {
                Phone.Report("notification dropped: no channel " + notification.ChannelId);
                return;
            }
            Phone.Screen.PostNotification(id, notification);
        }
    }

    public class Notification
    {
        Notification()
        {
        }

        internal string ChannelId { get; private set; }

        internal string Title { get; private set; }

        internal string Text { get; private set; }

        internal int SmallIcon { get; private set; }

        internal PendingIntent ContentIntent { get; private set; }

        internal bool AutoCancel { get; private set; }

        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                notification.SmallIcon = icon;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Notification Build() => notification;
        }
    }

    public class NotificationChannel
    {
        // The stand-in status bar shows every channel alike: name and importance are not kept.
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }

        internal string Id { get; }

        public string Description { get; set; }
    }

    public enum NotificationImportance
    {
        Default = 3
    }
}
