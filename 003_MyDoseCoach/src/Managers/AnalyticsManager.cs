using System.Threading.Tasks;
using MyDoseCoach.Managers.Amplitude;
using MyDoseCoach.Utils;

namespace MyDoseCoach.Managers
{
    /// <summary>
    /// Sends the app's events and screen views to Amplitude, but only while the care plan
    /// collects analytics. Sending does not hold up the caller; a failed send is only logged.
    /// </summary>
    public class AnalyticsManager
    {
        readonly AmplitudeRestClient client = new AmplitudeRestClient();
        bool collectAnalytics;
        string userId;
        string host;

        public void InitializeAnalyticsBasedOnCarePlan(bool collectAnalytics)
        {
            this.collectAnalytics = collectAnalytics;
        }

        /// <summary>
        /// Used for events sent before the patient and the host are stored.
        /// </summary>
        public void SetUserID(string externalId, string host)
        {
            userId = externalId;
            this.host = host;
        }

        public void LogScreenView(string screenName)
        {
            LogEventCategory("Screen View", screenName);
        }

        public void LogEventCategory(string category, string action, string label = null)
        {
            if (!collectAnalytics)
            {
                return;
            }

            var ev = new AmplitudeEvent()
            {
                EventType = category,
                EventProperty = new EventProperty() { Action = action, Label = label }
            };
            ev.UserId = ev.UserId ?? userId;
            ev.UserProperties.HashedUserID = ev.UserProperties.HashedUserID ?? userId;
            ev.UserProperties.HostName = ev.UserProperties.HostName ?? host;
            client.SetVariant(App.MDCDatabase.GetLastCarePlan()?.Variant);

            Task.Run(async () =>
            {
                var response = await client.RegisterEvent(ev);
                if (!response.Success)
                {
                    Logger.LogInformation($"{category} {action}: {response.StatusCode} {response.ErrorMessage}", nameof(LogEventCategory));
                }
            });
        }
    }
}
