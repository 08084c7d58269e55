/*
 * Builds the care plan JSON for the algorithm, either from a stored CarePlanEntity plus its
 * adjustment interval entries or by Json.NET parsing. Every JSON property is Required.Always, so
 * parsing throws when a key is missing or null. Writing also throws when a reference property is
 * null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MyDoseCoach.Models.AlgorithmModels
{
    public partial class CarePlanJson
    {
        /// <summary>
        /// Mapping runs in the constructor, so it throws ArgumentException when the entity has no
        /// activation date. It also fails when intervals is null, because its Count is read.
        /// </summary>
        public CarePlanJson(CarePlanEntity careplanDB, List<AdjustmentIntervalEntry> intervals)
        {
            MapFromDB(careplanDB, intervals);
        }

        /// <summary>
        /// For Json.NET (FromJson), which fills the fields from the JSON.
        /// </summary>
        public CarePlanJson() { }

        [JsonProperty("titrationDetails", Required = Required.Always)]
        public TitrationDetails TitrationDetails { get; set; }

        [JsonProperty("id", Required = Required.Always)]
        public string Id { get; set; }

        [JsonProperty("bglCalculation", Required = Required.Always)]
        public string BglCalculation { get; set; }

        [JsonProperty("hypoBGThreshold", Required = Required.Always)]
        public long HypoBgThreshold { get; set; }

        [JsonProperty("bgUOM", Required = Required.Always)]
        public string BgUom { get; set; }

        [JsonProperty("doseUOM", Required = Required.Always)]
        public string DoseUom { get; set; }

        [JsonProperty("adjustmentIntervals", Required = Required.Always)]
        public List<AdjustmentIntervalJson> AdjustmentIntervals { get; set; }

        [JsonProperty("activationDate", Required = Required.Always)]
        public DateTime ActivationDate { get; set; }

        [JsonProperty("status", Required = Required.Always)]
        public string Status { get; set; }


        /// <summary>
        /// Copies the scalar fields first. It then nests the dose and timing settings in a
        /// TitrationDetails and wraps each interval entry in an AdjustmentIntervalJson.
        /// </summary>
        private void MapFromDB(CarePlanEntity cp, List<AdjustmentIntervalEntry> intervals)
        {
            this.Id = cp.PlanID;
            this.BglCalculation = cp.BglCalculation;
            this.HypoBgThreshold = cp.HypoBGThreshold;
            this.BgUom = cp.BgUOM;
            this.DoseUom = cp.DoseUOM;
            // Earlier fields may already be set when this throws, but the constructor then yields
            // no object.
            if (!cp.ActivationDate.HasValue)
            {
                throw new System.ArgumentException("Activation Date is null for Algorithm");
            }
            this.ActivationDate = cp.ActivationDate.Value;
            this.Status = cp.Status;

            // Titration Detail
            long dailyDoseTime = Convert.ToInt64(TimeSpan.FromSeconds(cp.DailyDoseTime).TotalSeconds);
            // Both times pass through TimeSpan and back to seconds, so a whole-second value such
            // as 28800 comes out as 28800.
            long dailyReadingTime = Convert.ToInt64(TimeSpan.FromSeconds(cp.DailyReadingTime).TotalSeconds);
            // TitrationType is always "fasting" here, whatever the entity holds.
            this.TitrationDetails = new TitrationDetails() 
            {
				TitrationType = "fasting",  
				DailyDoseTime = dailyDoseTime,
				DailyReadingTime = dailyReadingTime,
				TitrationDays = cp.TitrationDays,
				TitrationPairs = cp.TitrationPairs,
				StartingDose = cp.StartingDose,
				MaxDose = cp.MaxDose,
				MaxDoseIncPerWeek = cp.MaxDoseIncPerWeek,
				MaxDoseDecPerWeek = cp.MaxDoseDecPerWeek,
				MaxDoseThreshold = cp.MaxDoseThreshold,
				MinDoseThreshold = cp.MinDoseThreshold
            };

            List<AdjustmentIntervalJson> intr = new List<AdjustmentIntervalJson>();
            // Keeps the input order. An empty list gives an empty AdjustmentIntervals rather than
            // null, which Required.Always accepts when writing.
            for (int count = 0; count < intervals.Count; count++) 
            {
                intr.Add(new AdjustmentIntervalJson(intervals[count]));
			}
            this.AdjustmentIntervals = intr;
        }
    }

    public partial class CarePlanJson
    {
        /// <summary>
        /// Throws if any required key is absent, so a partial plan cannot be read.
        /// </summary>
        public static CarePlanJson FromJson(string json) => JsonConvert.DeserializeObject<CarePlanJson>(json, Converter.Settings);
    }

    public static partial class CarePlanJsonSerialize
    {
        /// <summary>
        /// Throws if a required reference property is still null, for example after the
        /// parameterless constructor with nothing set.
        /// </summary>
        public static string ToJson(this CarePlanJson self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }
}
