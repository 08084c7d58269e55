/*
 * Request body listing the documents wanted, each given by an integer type and version, serialized
 * under the key Assets.
 */
using System;
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Network.Models {
    public class DocumentContentRequest {
        [JsonProperty("Type")]
        public int Type { get; set; }

        [JsonProperty("Version")]
        public int Version { get; set; }
    }

    public class DocumentsRequest {
        [JsonProperty("Assets")]
        public DocumentContentRequest[] Assets { get; set; }
    }
}
