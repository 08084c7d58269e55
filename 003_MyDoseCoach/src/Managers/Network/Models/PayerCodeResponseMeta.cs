/*
 * Response whose data array deserializes into license records.
 */
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Network.Models
{
    public class PayerCodeResponseMeta : BaseMDCResponse
    {
        [JsonProperty("data")]
        public LicensePOCO[] Data { get; set; }
    }
}
