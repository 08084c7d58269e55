/*
 * Maps one row of the CarePlan table through sqlite-net, holding plan dates, dosing and reading
 * settings, medication details and feature switches. The three [Ignore] properties are not stored:
 * each read works them out again from stored columns, so a change to CodMedicationType, BgUOM,
 * HypoBGThreshold or Status shows in them at once. Nullable columns such as ActivationDate,
 * DeactivationReason or MinDoseThreshold can hold no value. The other columns take their type's
 * default on a new instance.
 */
using MyDoseCoach.Extensions;
using static MyDoseCoach.Managers.Database.DataSource;
using System;
using SQLite;

namespace MyDoseCoach.Models
{
    [Table("CarePlan")]
    public class CarePlanEntity : BaseDbModel
    {
        [Column("ActivationDate")]
        public DateTime? ActivationDate { get; set; }

        [Column("DeactivationDate")]
        public DateTime? DeactivationDate { get; set; }

        [Column("DeactivationReason")]
        public int? DeactivationReason { get; set; }

        [Column("CreatedDate")]
        public DateTime CreatedDate { get; set; }

        [Column("PrescriptionDate")]
        public DateTime? PrescriptionDate { get; set; }

        /// <summary>
        /// CreatedDate and ExpirationDate are not nullable, so unlike the other dates they always
        /// hold a value, DateTime.MinValue if never set.
        /// </summary>
        [Column("ExpirationDate")]
        public DateTime ExpirationDate { get; set; }

        [Column("DailyDoseTime")]
        public int DailyDoseTime { get; set; }

        [Column("DailyReadingTime")]
        public int DailyReadingTime { get; set; }

        [Column("TitrationDays")]
        public int TitrationDays { get; set; }

        [Column("TitrationPairs")]
        public int TitrationPairs { get; set; }

        [Column("OtherInstructions")]
        public string OtherInstructions { get; set; }

        [Column("HcpPhone")]
        public string HcpPhone { get; set; }

        [Column("StartingDose")]
        public int StartingDose { get; set; }

        [Column("BglCalculation")]
        public string BglCalculation { get; set; }

        [Column("PlanID")]
        public string PlanID { get; set; }

        [Column("Status")]
        public string Status { get; set; }

        [Column("HypoBGThreshold")]
        public int HypoBGThreshold { get; set; }

        [Column("MaxDose")]
        public int MaxDose { get; set; }

        [Column("BgUOM")]
        public string BgUOM { get; set; }

        [Column("DoseUOM")]
        public string DoseUOM { get; set; }

        [Column("HypoOptions")]
        public int HypoOptions { get; set; }

        [Column("MedicationId")]
        public string MedicationId { get; set; }

        [Column("MedicationNdc")]
        public string MedicationNdc { get; set; }

        [Column("MedicationBrandName")]
        public string MedicationBrandName { get; set; }

        [Column("MedicationGenericName")]
        public string MedicationGenericName { get; set; }

        [Column("MedicationManufacturer")]
        public string MedicationManufacturer { get; set; }

        [Column("MedicationProductInfo")]
        public string MedicationProductInfo { get; set; }

        [Column("MedicationMarketingInfo")]
        public string MedicationMarketingInfo { get; set; }

        [Column("MedicationIsi")]
        public string MedicationIsi { get; set; }

        [Column("MedicationFullName")]
        public string MedicationFullName { get; set; }

        [Column("MaxDoseIncPerWeek")]
        public int MaxDoseIncPerWeek { get; set; }

        [Column("MaxDoseDecPerWeek")]
        public int MaxDoseDecPerWeek { get; set; }

        /// <summary>
        /// Unlike MaxDose this is nullable, so a null here is distinct from a stored 0.
        /// </summary>
        [Column("MinDoseThreshold")]
        public int? MinDoseThreshold { get; set; }

        [Column("MaxDoseThreshold")]
        public int? MaxDoseThreshold { get; set; }

        [Column("PendingDeactivation")]
        public bool PendingDeactivation { get; set; }

        [Column("Variant")]
        public string Variant { get; set; }

        [Column("CollectAnalytics")]
        public bool CollectAnalytics { get; set; }

        [Column("LicenseActive")]
        public bool LicenseActive { get; set; }

        [Column("ShowScientificResearchDocument")]
        public bool ShowScientificResearchDocument { get; set; }

        [Column("AuthenticationActive")]
        public bool AuthenticationActive { get; set; }

        [Column("ExportDataActive")]
        public bool ExportDataActive { get; set; }

        [Column("RevokeScientificResearchActive")]
        public bool RevokeScientificResearchActive { get; set; }

        [Column("ScientificResearchSkip")]
        public bool ScientificResearchSkip { get; set; }

        [Column("ObjectPrivacyActive")]
        public bool ObjectPrivacyActive { get; set; }

        [Column("CodMedicationType")]
        public string CodMedicationType { get; set; }

        [Column("MedicationTypeName")]
        public string MedicationTypeName { get; set; }

        /// <summary>
        /// [Ignore] keeps this out of the table. The test is an exact, case-sensitive string match,
        /// so "2", " 02" or null all give false.
        /// </summary>
        [Ignore]
        /// <summary>
        /// This is not really related to isCodMedication, but it provides more context on where it's used
        /// CodMedicationType 02 - Soliqua
        /// </summary>
        public bool IsSoliqua
        {
            get
            {
                return CodMedicationType == "02";
            }
        }

        [Ignore]
        public string HypoVisualizationValue
        {
            // Converts only when BgUOM is exactly "mmol/L". Any other unit, including null, shows
            // the stored integer as it is.
            get
            {
                if(BgUOM == "mmol/L")
                {
                    // The double cast keeps the fraction. A threshold of 70 gives 3.888..., which
                    // rounds to 3.9 and formats as "3.9"; integer division would give 3. The "0.0"
                    // format keeps a trailing zero, so 72 gives "4.0". Math.Round rounds halves to
                    // even by default.
                    return (Math.Round((double)HypoBGThreshold / 18, 1).ToString("0.0")).ToStringCulture();
                }
                else
                {
                    return HypoBGThreshold.ToStringCulture();
                }
            }
        }

        [Ignore]
        public CarePlanStatus CarePlanStatus
        {
            // Maps the stored text with exact, case-sensitive matches, so "Active", null or any
            // unknown status falls through to inactive.
            get
            {
                switch (Status)
                {
                    case "active":
                        return CarePlanStatus.active;
                    case "pending":
                        return CarePlanStatus.pending;
                    default:
                        return CarePlanStatus.inactive;
                }
            }
        }
    }
}
