/*
 * Login response wrapper whose meta status string decides success.
 */
using Newtonsoft.Json;

using System;

namespace MyDoseCoach.Managers.Network.Models
{
    public class LoginResponseMeta : BaseMDCResponse
    {
        [JsonProperty("meta")]
        public LoginStatusPOCO Meta { get; set; }
    }

    public class LoginStatusPOCO
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        public bool IsSuccess
        {
            // Lower-casing makes the match case-insensitive, so OK and Ok pass too; a null status
            // throws NullReferenceException.
            get { return Status.ToLower() == "ok"; }
        }
    }
}
