/*
 * Represents one row of the TitrationEntry table, which holds dose values, blood glucose readings
 * and dose suggestions alike. The kinds are told apart by the DataType code and by which of the
 * Bg, Dose and DoseSuggestion columns are filled. Three static factories build and save each kind
 * with App.Now as the recorded time, no sync data and zeroed location. Three FromDb methods copy
 * the fields that matter for each kind into the JSON objects the algorithm reads; they turn ids
 * into strings and take the care plan id as a string argument. GetCarePlan and VisualizationValue
 * derive their values from stored columns on demand.
 */
using Newtonsoft.Json;
using MyDoseCoach.Extensions;
using MyDoseCoach.Models.AlgorithmModels;
using MyDoseCoach.Utils.Enums;
using MyDoseCoach.Utils;
using System;
using System.Threading.Tasks;
using SQLite;

namespace MyDoseCoach.Models
{
    [Table("TitrationEntry")]
    public class TitrationEntry : BaseDbModel
    {
        [Column("FKAdjustmentInterval")]
        public long? FKAdjustmentInterval { get; set; }

        [Column("FKCarePlan")]
        public long FKCarePlan { get; set; }

        [Column("Value")]
        public int Value { get; set; }
        /// <summary>
        /// Not stored. Only an exact "mmol/L" unit triggers conversion. In that case Value goes
        /// through the mg-to-mmol conversion, so the stored number is read as mg-based. A null
        /// conversion result falls back to its type's default before formatting.
        /// </summary>
        [Ignore]
        public string VisualizationValue
        {
            get
            {
                if(UnitOfMeasurement == "mmol/L")
                {
                    return BgUomConversions.DisplayMmolBasedOnCultureInfo(BgUomConversions.ConvertValue(this.Value.ToStringCulture(), BgUomConversionTypeEnum.FROMMGTOMMOL).GetValueOrDefault());
                }
                else
                {
                    return this.Value.ToStringCulture();
                }
            }
        }

        [Column("DateRecorded")]
        public DateTime DateRecorded { get; set; }

        [Column("DateSpecifiedByUser")]
        public DateTime DateSpecifiedByUser { get; set; }

        [Column("DateSpecifiedByUserTimezone")]
        public string DateSpecifiedByUserTimezone { get; set; }

        [Column("ServerSyncID")]
        public string ServerSyncID { get; set; }

        [Column("DateSynchronized")]
        public DateTime? DateSynchronized { get; set; }

        [Column("RelevantEventID")]
        public long RelevantEventID { get; set; }

        [Column("UnitOfMeasurement")]
        public string UnitOfMeasurement { get; set; }

        /// <summary>
        /// Holds a TitrationEntryDataTypeEnum value as an int; each factory below sets the code for
        /// its kind of entry.
        /// </summary>
        [Column("DataType")]
        public int DataType { get; set; }

        [Column("LocationLongitude")]
        public double LocationLongitude { get; set; }

        [Column("LocationLatitude")]
        public double LocationLatitude { get; set; }

        [Column("LocationAltitude")]
        public double LocationAltitude { get; set; }

        [Column("LocationAccuracy")]
        public double LocationAccuracy { get; set; }

        [Column("BgFasting")]
        public bool BgFasting { get; set; }

        [Column("BgHypoglycemic")]
        public bool BgHypoglycemic { get; set; }

        [Column("BgAccountedFor")]
        public bool BgAccountedFor { get; set; }

        [Column("BgConsumed")]
        public bool BgConsumed { get; set; }

        [Column("DoseDrug")]
        public string DoseDrug { get; set; }

        [Column("DoseCompliance")]
        public int DoseCompliance { get; set; }

        [Column("DoseSuggestionReason")]
        public int DoseSuggestionReason { get; set; }

        [Column("DoseSuggestionBaseValue")]
        public int DoseSuggestionBaseValue { get; set; }

        [Column("DoseSuggestionConfirmed")]
        public DateTime? DoseSuggestionConfirmed { get; set; }

        [Column("DoseSuggestionAutoConfirmed")]
        public bool DoseSuggestionAutoConfirmed { get; set; }

        /// <summary>
        /// Not nullable, so an unconfirmed suggestion holds 0, while MapToDoseSuggestion writes -1
        /// when the confirming dose ID is missing.
        /// </summary>
        [Column("DoseSuggestionConfirmedByDoseID")]
        public long DoseSuggestionConfirmedByDoseID { get; set; }

        [Column("ShowUser")]
        public bool? ShowUser { get; set; }

        [Column("ExpectedDose")]
        public int ExpectedDose { get; set; }

        [Column("DoseSafety")]
        public int DoseSafety { get; set; }

        [Column("DoseStartedNewBaseline")]
        public bool DoseStartedNewBaseline { get; set; }

        /// <summary>
        /// Queries the database on each call rather than caching, and returns whatever CarePlan
        /// gives for this FKCarePlan.
        /// </summary>
        public CarePlanEntity GetCarePlan()
        {
            return App.MDCDatabase.CarePlan(FKCarePlan);
        }

        /// <summary>
        /// Copies only the dose-related columns. Id and RelevantEventID become strings, so 0
        /// becomes "0". cpId is used as given and is not checked against FKCarePlan.
        /// </summary>
        public DoseEntryJson FromDbToDoseAlgorithmJson(string cpId)
        {
            return new DoseEntryJson()
            {
                Id = this.Id.ToString(),
                Value = this.Value,
                DateRecorded = this.DateRecorded,
                DateSpecifiedByUser = this.DateSpecifiedByUser,
                RelevantEventID = this.RelevantEventID.ToString(),
                UnitOfMeasurement = this.UnitOfMeasurement,
                ExpectedDose = this.ExpectedDose,
                DoseSafety = this.DoseSafety,
                DoseStartedNewBaseline = this.DoseStartedNewBaseline,
                CarePlanId = cpId
            };

        }
        /// <summary>
        /// Copies the four Bg flags along with the shared fields, so the algorithm sees whether a
        /// reading is fasting, hypoglycemic, accounted for or consumed.
        /// </summary>
        public BloodGlucoseEntryJson FromDbToFBGAlgorithmJson(string cpId)
        {
            return new BloodGlucoseEntryJson()
            {
                Id = this.Id.ToString(),
                Value = this.Value,
                DateRecorded = this.DateRecorded,
                DateSpecifiedByUser = this.DateSpecifiedByUser,
                RelevantEventID = this.RelevantEventID.ToString(),
                UnitOfMeasurement = this.UnitOfMeasurement,
                BgFasting = this.BgFasting,
                BgHypoglycemic = this.BgHypoglycemic,
                BgAccountedFor = this.BgAccountedFor,
                BgConsumed = this.BgConsumed,
                CarePlanId = cpId
            };
        }

        /// <summary>
        /// RelevantEventID is not taken from the row, and DoseSuggestionConfirmedByDoseID is left
        /// out. A null FKAdjustmentInterval becomes an empty string through Nullable ToString.
        /// </summary>
        public DoseSuggestionEntryJson FromDbToDoseSuggestionAlgorithmJson(string cpId)
        {
            return new DoseSuggestionEntryJson()
            {
                Id = this.Id.ToString(),
                Value = this.Value,
                DateRecorded = this.DateRecorded,
                DateSpecifiedByUser = this.DateSpecifiedByUser,
                RelevantEventID = "",
                UnitOfMeasurement = this.UnitOfMeasurement,
                DoseSuggestionReason = this.DoseSuggestionReason,
                DoseSuggestionBaseValue = this.DoseSuggestionBaseValue,
                DoseSuggestionConfirmed = this.DoseSuggestionConfirmed,
                DoseSuggestionAutoConfirmed = this.DoseSuggestionAutoConfirmed,
                CarePlanId = cpId,
                DoseSuggestionAdjustmentInterval = this.FKAdjustmentInterval.ToString()
            };
        }

        /// <summary>
        /// Builds and saves a dose entry in one step. DateRecorded is the current App.Now, while
        /// DateSpecifiedByUser and its timezone come from the time the user gave, so the two can
        /// differ. ServerSyncID and DateSynchronized start null, and the location fields are zero.
        /// </summary>
        public static async Task CreateAndSaveInsulinEntry(int value, int doseSafety, int expectedDose, DateTime timeSpecifiedByUser, string uom, long cpId, string medicationName = null, bool isNewBaseline = false)
        {
            var entry = new TitrationEntry()
            {
                Value = value,
                DoseSafety = doseSafety,
                ExpectedDose = expectedDose,
                DateRecorded = App.Now,
                DateSpecifiedByUser = timeSpecifiedByUser,
                DateSpecifiedByUserTimezone = TimeUtils.GetTimeZoneForServer(timeSpecifiedByUser),
                ServerSyncID = null,
                DateSynchronized = null,
                RelevantEventID = 0,
                UnitOfMeasurement = uom,
                DataType = (int)TitrationEntryDataTypeEnum.DOSE_VALUE,
                FKCarePlan = cpId,
                LocationAccuracy = 0,
                LocationAltitude = 0,
                LocationLatitude = 0,
                LocationLongitude = 0,
                DoseStartedNewBaseline = isNewBaseline,
                DoseDrug = medicationName
            };
            await App.MDCDatabase.SaveTitrationEntry(entry);
        }

        /// <summary>
        /// BgAccountedFor and BgConsumed start false, so a new reading stays open until other code,
        /// such as MapToDoseSuggestion, flags it. BgHypoglycemic is taken from isLowFBG as the
        /// caller decided it, and no dose drug is set.
        /// </summary>
        public static async Task CreateAndSaveFBGEntry(bool bgFasting, int value, DateTime timeSpecifiedByUser, string uom, long cpId, bool isLowFBG)
        {
            var entry = new TitrationEntry()
            {
                Value = value,
                DateRecorded = App.Now,
                DateSpecifiedByUser = timeSpecifiedByUser,
                DateSpecifiedByUserTimezone = TimeUtils.GetTimeZoneForServer(timeSpecifiedByUser),
                ServerSyncID = null,
                DateSynchronized = null,
                RelevantEventID = 0,
                UnitOfMeasurement = uom,
                DataType = (int)TitrationEntryDataTypeEnum.BLOOD_GLUCOSE_VALUE,
                BgFasting = bgFasting,
                BgAccountedFor = false,
                BgConsumed = false,
                BgHypoglycemic = isLowFBG,
                FKCarePlan = cpId,
                LocationAccuracy = 0,
                LocationAltitude = 0,
                LocationLatitude = 0,
                LocationLongitude = 0,
                DoseDrug = ""
            };
            await App.MDCDatabase.SaveTitrationEntry(entry);
        }

        /// <summary>
        /// Records a suggestion that is confirmed the moment it is made. A single App.Now value is
        /// used for the recorded, user and confirmed times, so all three match exactly, and
        /// savedDoseID is stored as the confirming dose. Unit, care plan and base value come from
        /// currentDS, which must not be null, and RelevantEventID stays 0.
        /// </summary>
        public static async Task CreateAndSaveDoseSuggestionEntry(int value, int reason, TitrationEntry currentDS, long savedDoseID)
        {
            var now = App.Now;
            var entry = new TitrationEntry()
            {
                Value = value,
                DateRecorded = now,
                DateSpecifiedByUser = now,
                DateSpecifiedByUserTimezone = TimeUtils.GetTimeZoneForServer(now),
                ServerSyncID = null,
                DateSynchronized = null,
                UnitOfMeasurement = currentDS.UnitOfMeasurement,
                DataType = (int)TitrationEntryDataTypeEnum.DOSE_SUGGESTION_VALUE,
                FKCarePlan = currentDS.FKCarePlan,
                LocationAccuracy = 0,
                LocationAltitude = 0,
                LocationLatitude = 0,
                LocationLongitude = 0,
                DoseSuggestionAutoConfirmed = true,
                DoseSuggestionConfirmed = now,
                DoseSuggestionConfirmedByDoseID = savedDoseID,
                DoseSuggestionReason = reason,
                DoseSuggestionBaseValue = currentDS.DoseSuggestionBaseValue
            };

            await App.MDCDatabase.SaveTitrationEntry(entry);
        }
    
        /// <summary>
        /// The reason codes of SuggestedDoseReasons under the names the observation sync uses.
        /// </summary>
        public enum SuggestionReason
        {
            /// <summary>
            /// Each member takes its number from SuggestedDoseReasons, so a cast between the two
            /// enums keeps the code while the name here can differ, as with HYPOGLYCEMIA for
            /// HYPOGLYCEMIC_EVENT_OCCURRED.
            /// </summary>
            HYPOGLYCEMIA = SuggestedDoseReasons.HYPOGLYCEMIC_EVENT_OCCURRED,
            INTERVAL_COMPLETE_HIGH = SuggestedDoseReasons.INTERVAL_COMPLETE_HIGH,
            INTERVAL_COMPLETE_LOW = SuggestedDoseReasons.INTERVAL_COMPLETE_LOW,
            INTERVAL_COMPLETE_NORMAL = SuggestedDoseReasons.INTERVAL_COMPLETE_NORMAL,
            NON_ADHERENT_DATA = SuggestedDoseReasons.NON_ADHERENT,
            NEW_CAREPLAN = SuggestedDoseReasons.NEW_CAREPLAN,
            NEW_BASELINE_HIGH = SuggestedDoseReasons.NEW_BASELINE_INCREASE,
            NEW_BASELINE_LOW = SuggestedDoseReasons.NEW_BASELINE_DECREASE,
            NON_ADHERENT_DATA_UNSAFE = SuggestedDoseReasons.UNSAFE_NONADHERENT,
            OFF_LABEL_DOSE = SuggestedDoseReasons.DOSE_OFF_LABEL
        }
    }
}
