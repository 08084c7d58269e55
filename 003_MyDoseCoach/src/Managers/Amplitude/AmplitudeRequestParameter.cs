/*
 * Request body for an event upload: the API key and an array of events.
 */
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Amplitude
{
    public class AmplitudeRequestParameter
    {
        [JsonProperty("api_key")]
        public string ApiKey { get; set; }

        [JsonProperty("events")]
        public AmplitudeEvent[] Events { get; set; }
    }
}
