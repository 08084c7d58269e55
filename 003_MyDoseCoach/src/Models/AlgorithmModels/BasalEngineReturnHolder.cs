/*
 * Holds the result the engine returns as JSON and turns it into a dose-suggestion TitrationEntry.
 * FromJson and ToJson share Converter.Settings, so a holder keeps the same property names across a
 * round trip. MapToDoseSuggestion builds the entry from DsValue, DsReason, DsBaseValue, RelevantId
 * and the optional Confirmation. When ShouldSetHypoEventsAccountedFor is set, it also flags the
 * care plan's blood glucose entries and saves them before returning. It does not save the entry it
 * returns.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MyDoseCoach.Models.AlgorithmModels
{
    public class BasalEngineReturnHolder
    {
        [JsonProperty("isValidData")]
        public bool IsValidData { get; set; }

        [JsonProperty("titrationRulesEngineResult")]
        public TitrationEngineResult TitrationRulesEngineResult { get; set; }

        [JsonProperty("responseCode")]
        public int ResponseCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("shouldSetHypoEventsAccountedFor")]
        public bool ShouldSetHypoEventsAccountedFor { get; set; }

        [JsonProperty("dsValue")]
        public int DsValue { get; set; }

        [JsonProperty("adjInterval")]
        public AdjustmentIntervalEntry AdjInterval { get; set; }

        [JsonProperty("dsReason")]
        public short DsReason { get; set; }

        [JsonProperty("dsBaseValue")]
        public double DsBaseValue { get; set; }

        [JsonProperty("relevantId")]
        public long RelevantId { get; set; }

        [JsonProperty("isNewDoseSuggestion")]
        public bool IsNewDoseSuggestion { get; set; }

        [JsonProperty("isInitialDoseSuggestion")]
        public bool IsInitialDoseSuggestion { get; set; }

        [JsonProperty("confirmDoseSuggestion")]
        public bool ConfirmDoseSuggestion { get; set; }

        [JsonProperty("serverSync")]
        public bool ServerSync { get; set; }

        [JsonProperty("dsToUpdate")]
        public DoseSuggestionEntryJson DsToUpdate { get; set; }
       
        [JsonProperty("hypoEntries")]
        public List<TitrationEntry> HypoEntries { get; set; }

        [JsonProperty("confirmation")]
        public DoseConfirmationJson Confirmation { get; set; }

        /// <summary>
        /// Builds a new entry stamped with App.Now for both dates and the unit "units". careplan
        /// must not be null because its Id is read, but adjEntry may be null. The caller must save
        /// the result, since only the blood glucose entries are written here.
        /// </summary>
        public async Task<TitrationEntry> MapToDoseSuggestion(CarePlanEntity careplan, AdjustmentIntervalEntry adjEntry = null)
        {
            var doseSuggestion = new TitrationEntry();
            doseSuggestion.Value = this.DsValue;
            doseSuggestion.DateRecorded = App.Now;
            doseSuggestion.DateSpecifiedByUser = App.Now;
            doseSuggestion.RelevantEventID = this.RelevantId;
            doseSuggestion.UnitOfMeasurement = "units";
            doseSuggestion.DoseSuggestionReason = this.DsReason;
            // Truncation drops the fraction toward zero rather than rounding, so 12.9 becomes 12
            // and -1.5 becomes -1.
            doseSuggestion.DoseSuggestionBaseValue = (int)Math.Truncate(this.DsBaseValue);
            doseSuggestion.DataType = (int)Utils.Enums.TitrationEntryDataTypeEnum.DOSE_SUGGESTION;

            // Without a confirmation these fields keep their defaults: no confirmed date, not
            // auto-confirmed, and a confirming dose ID of 0.
            if(this.Confirmation != null)
            {
                doseSuggestion.DoseSuggestionConfirmed = Confirmation.ConfirmedDate;
                doseSuggestion.DoseSuggestionAutoConfirmed = Confirmation.AutoConfirmed;
                // A missing confirming dose ID is stored as -1, which differs from the 0 left when
                // Confirmation itself is absent.
                doseSuggestion.DoseSuggestionConfirmedByDoseID = Confirmation.ConfirmedById ?? -1;
            }

            // This runs before the suggestion is returned, so the blood glucose entries are
            // already flagged and saved even if the caller never saves the suggestion.
            if(this.ShouldSetHypoEventsAccountedFor)
            {
                var hypoEvents = App.MDCDatabase.GetTitrationEntriesForAlgorithm(careplan.Id, Utils.Enums.TitrationEntryDataTypeEnum.BLOOD_GLUCOSE_VALUE, false);
                // Each entry is saved in turn and awaited, so a failing save ends the loop with
                // the earlier entries already written.
                foreach (var hypo in hypoEvents)
                {
                    hypo.BgAccountedFor = true;
                    await App.MDCDatabase.SaveTitrationEntry(hypo);
                }
            }
            doseSuggestion.FKCarePlan = careplan.Id;
            // A null adjEntry leaves the link null rather than 0.
            doseSuggestion.FKAdjustmentInterval = adjEntry?.Id;

            return doseSuggestion;
        }

        public static BasalEngineReturnHolder FromJson(string json) => JsonConvert.DeserializeObject<BasalEngineReturnHolder>(json, Converter.Settings); //NEVER change the settings used to serialize/deserialize this kind of object
    }

    public static class BasalEngineReturnHolderSerialize
    {
        public static string ToJson(this BasalEngineReturnHolder self) => JsonConvert.SerializeObject(self, Converter.Settings); //NEVER change the settings used to serialize/deserialize this kind of object
    }
}
