/*
 * Describes one client entry from the client-check reply: the server's support verdict and the
 * hardware, client and system versions it applies to.
 */
using System;
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Network.Models
{
    public class ClientCheckResponse
    {
		[JsonProperty("support")]
        public string Support { get; set; }

		[JsonProperty("hardwareVersion")]
        public string HardwareVersion { get; set; }

		[JsonProperty("clientVersion")]
        public string ClientVersion { get; set; }

		[JsonProperty("systemVersion")]
        public string SystemVersion { get; set; }

		[JsonProperty("supported")]
        public bool Supported { get; set; }

		[JsonProperty("status")]
        public string Status { get; set; }

        public bool IsBlocked()
        {
			// This is an ordinal, case-sensitive match on Support, and a null Support throws
			// instead of returning false.
			return Support.Equals("blocked");
		}

        public bool IsSupported()
        {
			return Support.Equals("supported");
		}

        public bool IsEquivalentClient(ClientCheckResponse otherClient)
        {
			// All three version strings must match exactly. Support, Supported and Status are not
			// compared, and a null version on this side throws.
			if (!HardwareVersion.Equals(otherClient.HardwareVersion))
			{
				return false;
			}
			if (!ClientVersion.Equals(otherClient.ClientVersion))
			{
				return false;
			}
			if (!SystemVersion.Equals(otherClient.SystemVersion))
			{
				return false;
			}
			return true;
		}
  	}
}
