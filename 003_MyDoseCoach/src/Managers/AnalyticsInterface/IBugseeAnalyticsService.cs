/*
 * Contract for a diagnostics service: start it with a key, stop it, set attributes, record events
 * with optional parameters, and add traces.
 */
using System.Collections.Generic;

namespace MyDoseCoach.Managers.AnalyticsInterface
{
    public interface IBugseeAnalyticsService
    {
        void InitializeServices(string bugseeKey);

        void StopServices();

        void SetAttribute(string key, object value);

        void RegisterEvent(string category, Dictionary<string, object> parameters = null);

        void Trace(string title, string text);
    }
}
