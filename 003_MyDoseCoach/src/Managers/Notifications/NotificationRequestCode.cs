using MyDoseCoach.Utils;

namespace MyDoseCoach.Managers.Notifications
{
    /// <summary>
    /// Ids of the two scheduled reminders; scheduling one again replaces it.
    /// </summary>
    public static class NotificationRequestCode
    {
        public const int FBG = Constants.FBG_NOTIFICATION_ID;
        public const int INSULIN = Constants.INSULIN_NOTIFICATION_ID;
    }
}
