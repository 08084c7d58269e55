/*
 * Wraps the client-check reply: the "data" array of client entries and the "meta" environment
 * block. FirstElement returns the first entry, or null.
 */
using System.Linq;
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Network.Models
{
    public class ClientCheckResponseMeta : BaseMDCResponse
    {
		[JsonProperty("data")]
		public ClientCheckResponse[] Data { get; set; }

		[JsonProperty("meta")]
		public EnvCheckResponse Meta { get; set; }

		[JsonIgnore]
        public ClientCheckResponse FirstElement
        {
			get => Data.FirstOrDefault();
        }
	}
}
