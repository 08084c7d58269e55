/*
 * Both dates round-trip through Converter.Settings, which keeps their kind. A local time is
 * written with its offset, and an unspecified one without. The FromJson methods and the ToJson
 * extensions are the only paths here between this type and JSON text, for one dose or for an array
 * of doses.
 */
using System;
using Newtonsoft.Json;

namespace MyDoseCoach.Models.AlgorithmModels
{
    /// <summary>
    /// Wire form of one insulin dose the user took, as TitrationEntry.FromDbToDoseAlgorithmJson
    /// fills it.
    /// </summary>
    public partial class DoseEntryJson
    {
        /// <summary>
        /// This is text on the wire, while stored rows use long ids.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("value")]
        public int Value { get; set; }

        /// <summary>
        /// This is when the entry was saved. DateSpecifiedByUser is when the user says the dose was
        /// taken, and the dose-window checks use that date.
        /// </summary>
        [JsonProperty("dateRecorded")]
        public DateTime DateRecorded { get; set; }

        [JsonProperty("dateSpecifiedByUser")]
        public DateTime DateSpecifiedByUser { get; set; }

        [JsonProperty("relevantEventID")]
        public string RelevantEventID { get; set; }

        [JsonProperty("unitOfMeasurement")]
        public string UnitOfMeasurement { get; set; }

        /// <summary>
        /// The suggested dose at the time the dose was taken.
        /// </summary>
        [JsonProperty("expectedDose")]
        public int ExpectedDose { get; set; }

        /// <summary>
        /// The IsDoseSafe code (0 to 3) the dose was saved with.
        /// </summary>
        [JsonProperty("doseSafety")]
        public int DoseSafety { get; set; }

        [JsonProperty("doseStartedNewBaseline")]
        public bool DoseStartedNewBaseline { get; set; }

        [JsonProperty("carePlanId")]
        public string CarePlanId { get; set; }
    }

    public partial class DoseEntryJson
    {
        /// <summary>
        /// Returns null when the text is the JSON literal null.
        /// </summary>
        public static DoseEntryJson FromJson(string json) => JsonConvert.DeserializeObject<DoseEntryJson>(json, Converter.Settings);
    }

    public static partial class DoseEntryJsonSerialize
    {
        public static string ToJson(this DoseEntryJson self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }

    public partial class DoseEntryJsonArray
    {
        /// <summary>
        /// An empty JSON array gives an empty array, not null.
        /// </summary>
        public static DoseEntryJson[] FromJson(string json) => JsonConvert.DeserializeObject<DoseEntryJson[]>(json, Converter.Settings);
    }

    public static partial class DoseEntryJsonArraySerialize
    {
        public static string ToJson(this DoseEntryJson[] self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }
}
