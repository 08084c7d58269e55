using Newtonsoft.Json;

namespace MyDoseCoach.Models.AlgorithmModels
{
    /// <summary>
    /// The titration rules of a care plan, filled by CarePlanJson from the stored plan. Times are
    /// seconds from midnight; doses are in units; the thresholds are null when the medication has
    /// none.
    /// </summary>
    public partial class TitrationDetails
    {
        [JsonProperty("titrationType")]
        public string TitrationType { get; set; }

        [JsonProperty("dailyDoseTime")]
        public long DailyDoseTime { get; set; }

        [JsonProperty("dailyReadingTime")]
        public long DailyReadingTime { get; set; }

        [JsonProperty("titrationDays")]
        public int TitrationDays { get; set; }

        [JsonProperty("titrationPairs")]
        public int TitrationPairs { get; set; }

        [JsonProperty("startingDose")]
        public int StartingDose { get; set; }

        [JsonProperty("maximumDose")]
        public int MaxDose { get; set; }

        [JsonProperty("maxDoseIncPerWeek")]
        public int MaxDoseIncPerWeek { get; set; }

        [JsonProperty("maxDoseDecPerWeek")]
        public int MaxDoseDecPerWeek { get; set; }

        [JsonProperty("maxDoseThreshold")]
        public int? MaxDoseThreshold { get; set; }

        [JsonProperty("minDoseThreshold")]
        public int? MinDoseThreshold { get; set; }
    }
}
