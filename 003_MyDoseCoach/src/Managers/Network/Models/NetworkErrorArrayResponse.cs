/*
 * Error payload from the server: an errors array in which each entry has an id, an integer status,
 * a title and a code string, all taken straight from JSON.
 */
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Network.Models
{
    public class NetworkErrorArrayResponse
    {
        [JsonProperty("errors")]
        public NetworkErrorResponse[] Errors { get; set; }
    }

    public class NetworkErrorResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }
}
