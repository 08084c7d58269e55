/*
 * Posts analytics events to Amplitude's HTTP API, one event per request. Each event is stamped
 * with the variant last passed to SetVariant. The constructor sets the client's timeout, user
 * agent and base address.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Symenix.RestAPI;
using Newtonsoft.Json.Linq;

namespace MyDoseCoach.Managers.Amplitude
{
    public class AmplitudeRestClient : BaseClient
    {
        private string authToken = "YOUR_AMPLITUDE_API_KEY";

        public AmplitudeRestClient() 
        {
            UseSingleton = true;
            Timeout = TimeSpan.FromSeconds(30);
            UserAgent = "MyDoseCoach";
            BaseAddress = "https://api2.amplitude.com";
        }


        private string Variant { set; get; }

        public void SetVariant(string variant)
        {
            Variant = variant;
        }

        public Task<AmplitudeResponse> RegisterEvent(AmplitudeEvent ev)
        {
            // This changes the caller's event object. If SetVariant was never called, the variant
            // is null.
            ev.Variant = Variant;

            JObject Param = (JObject)JToken.FromObject(new AmplitudeRequestParameter()
            {
                ApiKey = authToken,
                Events = new AmplitudeEvent[] { ev }
            });

            // A default token never signals cancellation.
            return SendRequest<AmplitudeResponse>(HttpMethod.Post, "/2/httpapi", Param, new System.Threading.CancellationToken());
        }
    }
}
