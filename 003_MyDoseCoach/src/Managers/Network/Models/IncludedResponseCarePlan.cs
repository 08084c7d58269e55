/*
 * Included care plan data with licenses, phone and email; the license list is bound from JSON to a
 * private read-only field and exposed only through GetLicenses.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MyDoseCoach.Managers.Network.Models {
    public class IncludedResponseCarePlan {
        [JsonProperty("licenses")]
        readonly List<LicensePOCO> Licenses;

        public List<LicensePOCO> GetLicenses()
        {
            return Licenses;
        }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }
    }
}
