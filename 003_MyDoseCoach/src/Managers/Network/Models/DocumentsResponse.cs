/*
 * Response shapes for document fetches: each entry in the data array holds Assets that deserialize
 * straight into localized file models.
 */
using Newtonsoft.Json;
using MyDoseCoach.Managers.Network.Models;
using MyDoseCoach.Models;

namespace MyDoseCoach.Managers.Network.Models {
    public class MdcDocumentsResponseData : BaseMDCResponse {
        [JsonProperty("data")]
        public DocumentsResponse[] Data { get; set; }
    }

    public class DocumentsResponse {
        [JsonProperty("Assets")]
        public LocalizedFile[] Assets { get; set; }
    }
}
