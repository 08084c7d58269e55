/*
 * Environment check result from the server: a production flag, the server time parsed as a
 * DateTime, and version and build identifiers kept as strings.
 */
using System;
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Network.Models {
    public class EnvCheckResponse {
        [JsonProperty("production")]
        public bool Production { get; set; }

        [JsonProperty("time")]
        public DateTime Time { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("apiVersionID")]
        public string ApiVersionID { get; set; }

        [JsonProperty("apiBuildID")]
        public string ApiBuildID { get; set; }
    }
}
