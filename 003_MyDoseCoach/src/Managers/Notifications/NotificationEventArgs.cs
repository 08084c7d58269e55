/*
 * Event data carrying a notification's title and message text.
 */
using System;

namespace MyDoseCoach.Managers.Notifications
{
    public class NotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
