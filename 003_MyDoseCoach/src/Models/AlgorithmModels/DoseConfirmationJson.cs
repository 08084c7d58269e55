using System;
using Newtonsoft.Json;

namespace MyDoseCoach.Models.AlgorithmModels
{
    /// <summary>
    /// Set by the engine when the suggestion it returns is already confirmed, e.g. by a dose that
    /// started a new baseline.
    /// </summary>
    public class DoseConfirmationJson
    {
        [JsonProperty("confirmedDate")]
        public DateTime? ConfirmedDate { get; set; }

        [JsonProperty("autoConfirmed")]
        public bool AutoConfirmed { get; set; }

        /// <summary>
        /// Id of the confirming dose; null when no dose confirmed it.
        /// </summary>
        [JsonProperty("confirmedById")]
        public long? ConfirmedById { get; set; }
    }
}
