/*
 * User properties sent with each event, filled from the stored Host setting and patient id.
 */
using Newtonsoft.Json;

namespace MyDoseCoach.Managers.Amplitude
{
    public class UserProperty
    {
        [JsonProperty("hashedUserID")]
        public string HashedUserID { get; set; }

        [JsonProperty("hostName")]
        public string HostName { get; set; }
    }
}
