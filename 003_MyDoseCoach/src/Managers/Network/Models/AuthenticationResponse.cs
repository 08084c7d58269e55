/*
 * Holds the reply to the username/password login: a token, its expiry time, a temporary-password
 * flag and an error text, plus the inherited error list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
namespace MyDoseCoach.Managers.Network.Models
{
	public class AuthenticationResponse : BaseMDCResponse
	{
		[JsonProperty("token")]
		public string Token { get; set; }

		[JsonProperty("expiresOn")]
		public DateTime ExpiresOn { get; set; }

		[JsonProperty("temporaryPassword")]
		public bool TemporaryPassword { get; set; }

		[JsonProperty("error")]
		public string Error { get; set; }
	}
}
