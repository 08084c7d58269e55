/*
 * Holds the care-plan lookup reply, with its "data" and "included" lists. FirstElement returns the
 * first data entry, or null if the list is empty, and throws if "data" was absent.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Network.Models
{
    public class ClientCarePlanCheckResponseMeta : BaseMDCResponse
    {
        [JsonProperty("data")]
        public List<IdentificationResponseCarePlan> Data;

        [JsonProperty("included")]
        public List<IncludedResponseCarePlan> Included;

        [JsonIgnore]
        public IdentificationResponseCarePlan FirstElement
        {
            get => Data.FirstOrDefault();
        }
    }
}
