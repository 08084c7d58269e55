using System;
using Newtonsoft.Json;

namespace MyDoseCoach.Models.AlgorithmModels
{
    /// <summary>
    /// Wire form of one dose suggestion, as TitrationEntry.FromDbToDoseSuggestionAlgorithmJson
    /// fills it; the engine also returns one as dsToUpdate.
    /// </summary>
    public partial class DoseSuggestionEntryJson
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("value")]
        public int Value { get; set; }

        [JsonProperty("dateRecorded")]
        public DateTime DateRecorded { get; set; }

        [JsonProperty("dateSpecifiedByUser")]
        public DateTime DateSpecifiedByUser { get; set; }

        [JsonProperty("relevantEventID")]
        public string RelevantEventID { get; set; }

        [JsonProperty("unitOfMeasurement")]
        public string UnitOfMeasurement { get; set; }

        /// <summary>
        /// One of the codes in Utils/Enums/SuggestedDoseReasons.cs.
        /// </summary>
        [JsonProperty("doseSuggestionReason")]
        public int DoseSuggestionReason { get; set; }

        [JsonProperty("doseSuggestionBaseValue")]
        public int DoseSuggestionBaseValue { get; set; }

        /// <summary>
        /// Null while the suggestion is not confirmed.
        /// </summary>
        [JsonProperty("doseSuggestionConfirmed")]
        public DateTime? DoseSuggestionConfirmed { get; set; }

        [JsonProperty("doseSuggestionAutoConfirmed")]
        public bool DoseSuggestionAutoConfirmed { get; set; }

        [JsonProperty("carePlanId")]
        public string CarePlanId { get; set; }

        /// <summary>
        /// The stored adjustment interval's Id as text, empty when there is none.
        /// </summary>
        [JsonProperty("doseSuggestionAdjustmentInterval")]
        public string DoseSuggestionAdjustmentInterval { get; set; }

        /// <summary>
        /// Writes the engine's updated values onto the stored suggestion, which keeps its Id and
        /// dates, so saving it updates that row. It is marked unsynchronized, as an edited entry is.
        /// </summary>
        public TitrationEntry MapToTitrationEntry(TitrationEntry current, AdjustmentIntervalEntry adjEntry)
        {
            current.Value = this.Value;
            current.DoseSuggestionReason = this.DoseSuggestionReason;
            current.DoseSuggestionBaseValue = this.DoseSuggestionBaseValue;
            current.DoseSuggestionConfirmed = this.DoseSuggestionConfirmed;
            current.DoseSuggestionAutoConfirmed = this.DoseSuggestionAutoConfirmed;
            current.FKAdjustmentInterval = adjEntry?.Id;
            current.DateSynchronized = null;
            return current;
        }
    }

    public partial class DoseSuggestionEntryJson
    {
        public static DoseSuggestionEntryJson FromJson(string json) => JsonConvert.DeserializeObject<DoseSuggestionEntryJson>(json, Converter.Settings);
    }

    public static partial class DoseSuggestionEntryJsonSerialize
    {
        public static string ToJson(this DoseSuggestionEntryJson self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }

    public partial class DoseSuggestionEntryJsonArray
    {
        public static DoseSuggestionEntryJson[] FromJson(string json) => JsonConvert.DeserializeObject<DoseSuggestionEntryJson[]>(json, Converter.Settings);
    }

    public static partial class DoseSuggestionEntryJsonArraySerialize
    {
        public static string ToJson(this DoseSuggestionEntryJson[] self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }
}
