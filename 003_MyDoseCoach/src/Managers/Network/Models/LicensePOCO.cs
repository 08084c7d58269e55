/*
 * One license record from the server. Activation and expiration dates stay unparsed strings, and
 * the status is a boolean rather than text. PayerCodeResponseMeta and IncludedResponseCarePlan
 * carry collections of these records.
 */
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Network.Models
{
    public class LicensePOCO
    {
        [JsonProperty("licenseId")]
        public string LicenseID { get; set; }

        [JsonProperty("patientId")]
        public string PatientID { get; set; }

        [JsonProperty("license")]
        public string License { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("activationDate")]
        public string ActivationDate { get; set; }

        [JsonProperty("expirationDate")]
        public string ExpirationDate { get; set; }

        [JsonProperty("status")]
        public bool Status { get; set; }
    }
}
