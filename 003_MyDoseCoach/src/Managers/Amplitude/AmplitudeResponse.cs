/*
 * Reads the upload reply. Once the base class accepts the content, the code field determines
 * Success, StatusCode and ErrorMessage.
 */
using System;
using Symenix.RestAPI;
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Amplitude
{
    public class AmplitudeResponse :BaseSerializableResponse
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("error")]
        public string Message { get; set; }

        [JsonProperty("server_upload_time")]
        public string ServerUploadTime { get; set; }

        [JsonProperty("payload_size_bytes")]
        public string PayloadSizeBytes { get; set; }

        [JsonProperty("events_ingested")]

        public string EventsIngested { get; set; }

        protected override bool OnContentReceived()
        {
            var r = base.OnContentReceived();

            if (r)
            {
                 // Only the exact code "200" counts as success.
                 Success = ("200".Equals(Code, StringComparison.InvariantCultureIgnoreCase));

                // A non-numeric code sets StatusCode to 0 and keeps the code in the message, so
                // code "abc" with error "bad" gives "bad (abc)".
                if (!int.TryParse(Code, out var statusCode))
                {
                    StatusCode = 0;
                    ErrorMessage = string.Join(" ", Message, $"({Code})");
                    return r;
                }

                StatusCode = statusCode;
                ErrorMessage = Message;
            }

            return r;
        }
    }
}
