/*
 * Reads the reply to saving an observation, whose "data" array repeats the request shape.
 * FirstElement returns the first item, or null if the array is empty.
 */
using System.Linq;
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Network.Models
{
    public class ClientCreateObservationResponse : BaseMDCResponse
    {
        [JsonProperty("data")]
        public ClientCreateObservationRequest[] ObservationRequests { get; set; }

        [JsonIgnore]
        public ClientCreateObservationRequest FirstElement
        {
            get => ObservationRequests.FirstOrDefault();
        }
    }
}
