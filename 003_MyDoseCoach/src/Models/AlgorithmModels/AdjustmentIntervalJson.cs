/*
 * Carries one adjustment interval in its JSON form, and Required.Always makes Json.NET reject
 * input where changeMethod, doseChange or minValue is missing or null.
 */
using Newtonsoft.Json;

namespace MyDoseCoach.Models.AlgorithmModels
{
    public class AdjustmentIntervalJson
    {
        [JsonProperty("changeMethod", Required = Required.Always)]
        public string ChangeMethod { get; set; }

        [JsonProperty("doseChange", Required = Required.Always)]
        public long DoseChange { get; set; }

        [JsonProperty("minValue", Required = Required.Always)]
        public long MinValue { get; set; }

        /// <summary>
        /// For Json.NET, which fills the fields from the JSON.
        /// </summary>
        public AdjustmentIntervalJson() { }

        /// <summary>
        /// Copies the three values from a stored entry. The interval must not be null, and its Id
        /// is not carried over.
        /// </summary>
        public AdjustmentIntervalJson(AdjustmentIntervalEntry interval)
        {
            this.ChangeMethod = interval.ChangeMethod;
            this.DoseChange = interval.DoseChange;
            this.MinValue = interval.MinValue;
        }
    }
}
