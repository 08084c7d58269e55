/*
 * Maps one blood glucose reading to and from JSON through Json.NET, binding each property to a
 * camelCase key. FromJson and the ToJson extension both pass the shared Converter.Settings, so
 * reading and writing follow one configuration.
 */
using System;
using Newtonsoft.Json;

namespace MyDoseCoach.Models.AlgorithmModels
{
    public partial class BloodGlucoseEntryJson
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("value")]
        public int Value { get; set; }

        [JsonProperty("dateRecorded")]
        public DateTime DateRecorded { get; set; }

        [JsonProperty("dateSpecifiedByUser")]
        public DateTime DateSpecifiedByUser { get; set; }

        /// <summary>
        /// When this is null the key is left out of the output, and a missing key on reading leaves
        /// it null.
        /// </summary>
        [JsonProperty("mealTimeRelativeToEntry", NullValueHandling = NullValueHandling.Ignore)]
        public int? MealTimeRelativeToEntry { get; set; }

        [JsonProperty("relevantEventID")]
        public string RelevantEventID { get; set; }

        [JsonProperty("unitOfMeasurement")]
        public string UnitOfMeasurement { get; set; }

        /// <summary>
        /// Like MealTimeRelativeToEntry, a null here is omitted rather than written as a JSON null.
        /// </summary>
        [JsonProperty("bgIsMealTime", NullValueHandling = NullValueHandling.Ignore)]
        public bool? BgIsMealTime { get; set; }

        /// <summary>
        /// None of these bools are marked Required, so a missing key on reading leaves them false.
        /// </summary>
        [JsonProperty("bgFasting")]
        public bool BgFasting { get; set; }

        [JsonProperty("bgHypoglycemic")]
        public bool BgHypoglycemic { get; set; }

        [JsonProperty("bgAccountedFor")]
        public bool BgAccountedFor { get; set; }

        [JsonProperty("bgConsumed")]
        public bool BgConsumed { get; set; }

        [JsonProperty("carePlanId")]
        public string CarePlanId { get; set; }
    }

    public partial class BloodGlucoseEntryJson
    {
        public static BloodGlucoseEntryJson FromJson(string json) => JsonConvert.DeserializeObject<BloodGlucoseEntryJson>(json, Converter.Settings);
    }

    public static partial class BloodGlucoseEntryJsonSerialize
    {
        public static string ToJson(this BloodGlucoseEntryJson self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }
}
