/*
 * Event-specific properties, sent as event_properties: an action and a label.
 */
using System;
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Amplitude
{
    public class EventProperty
    {
        [JsonProperty("action")]
        public string Action { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }
    }
}
