/*
 * Platform contract for local notifications: initialize, schedule one by id and time, remove all
 * scheduled ones, and receive one.
 */
using System;

namespace MyDoseCoach.Managers.Notifications
{
    public interface INotificationManager
    {
        event EventHandler NotificationReceived;

        void Initialize();

        void ScheduleNotification(int id, DateTime time, string title, string message);

        void RemoveScheduledNotifications();

        void ReceiveNotification(string title, string message);
    }
}
