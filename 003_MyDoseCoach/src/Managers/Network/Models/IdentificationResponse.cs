/*
 * Deserialization models for the identification response, which carries a meta block, an array of
 * care plans under data and an array of patient records under included. Two helper properties
 * expose the first element of each array. The care plan model flattens itself, its details and the
 * nested medication into one CarePlanEntity. It also builds one adjustment interval entry per
 * blood glucose range. The patient model copies its fields into a PatientEntry, and the remaining
 * classes are plain mirrors of the nested JSON objects.
 */
using System;
using Newtonsoft.Json;
using MyDoseCoach.Models;
using MyDoseCoach.Utils.Enums;
using System.Collections.Generic;

namespace MyDoseCoach.Managers.Network.Models {
    public class IdentificationResponse : BaseMDCResponse {
        [JsonProperty("meta")]
        public IdentificationResponseMeta Meta { get; set; }

        [JsonProperty("data")]
        public IdentificationResponseCarePlan[] Data { get; set; }

        [JsonProperty("included")]
        public IdentificationResponsePatientInformation[] PatientData { get; set; }

        /// <summary>
        /// Returns only the first care plan; an empty data array throws IndexOutOfRangeException
        /// and a missing one throws NullReferenceException. JsonIgnore keeps this helper out of
        /// serialization.
        /// </summary>
        [JsonIgnore]
        public IdentificationResponseCarePlan CareplanData
        {
            get { return Data[0]; }
        }

        /// <summary>
        /// Same first-element rule, applied to the included patient records.
        /// </summary>
        [JsonIgnore]
        public IdentificationResponsePatientInformation PatientInfo
        {
            get { return PatientData[0]; }
        }
    }

    public class IdentificationResponseCarePlan {
        /// <summary>
        /// Nullable, so an absent version deserializes as null instead of 0.
        /// </summary>
        [JsonProperty("version")]
        public int? Version { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Created and Expires are the dates copied into the entity; the date and expiration inside
        /// details are not used by the mapping.
        /// </summary>
        [JsonProperty("created")]
        public DateTime Created { get; set; }

        [JsonProperty("expires")]
        public DateTime Expires { get; set; }

        [JsonProperty("reasonEnded")]
        public string ReasonEnded { get; set; }

        [JsonProperty("details")]
        public CarePlanDetail Details { get; set; }

        [JsonProperty("variant")]
        public string Variant { get; set; }

        [JsonProperty("collectAnalytics")]
        public bool CollectAnalytics { get; set; }

        [JsonProperty("licenseActive")]
        public bool LicenseActive { get; set; }

        /// <summary>
        /// The JSON key differs from the property name. The value reaches the entity's
        /// ShowScientificResearchDocument, which the startup coordinator uses to choose a document
        /// page over a dialog.
        /// </summary>
        [JsonProperty("showScientificResearchPrivacyDocument")]
        public bool ShowScientificResearchDocument { get; set; }

        [JsonProperty("mobileAuthenticationActive")]
        public bool AuthenticationActive { get; set; }

        [JsonProperty("exportDataActive")]
        public bool ExportDataActive { get; set; }

        [JsonProperty("revokeScientificResearchActive")]
        public bool RevokeScientificResearchActive { get; set; }

        /// <summary>
        /// Copied to the entity unchanged; when true, the startup coordinator records a refusal
        /// without asking the patient.
        /// </summary>
        [JsonProperty("scientificResearchSkip")]
        public bool ScientificResearchSkip { get; set; }

        [JsonProperty("objectPrivacyActive")]
        public bool ObjectPrivacyActive { get; set; }

        /// <summary>
        /// Builds the entity in one object initializer. Details, Details.Drug and
        /// Details.Drug.MedicationType must all be non-null, or a NullReferenceException is thrown.
        /// The reason text is converted to a numeric code, and the hypo options string is parsed by
        /// HypoOptionsEnum. MinDose, Type, Version, the medication class name and the other
        /// medication type fields are not carried over.
        /// </summary>
        public CarePlanEntity FromJsonToCareplanEntity() {
            return new CarePlanEntity {
                PlanID = Id,
                Status = Status,
                CreatedDate = Created,
                ExpirationDate = Expires,
                DeactivationReason = (int) CarePlanDeactivationReason.DeactivationReasonToReasonCode(ReasonEnded),
                Variant = Variant,

                DailyDoseTime = Details.DailyDoseTime,
                DailyReadingTime = Details.DailyReadingTime,
                TitrationDays = Details.TitrationDays,
                TitrationPairs = Details.TitrationPairs,
                BglCalculation = Details.BglCalculation,
                StartingDose = Details.StartingDose,
                OtherInstructions = Details.OtherInstructions,
                HcpPhone = Details.HcpPhone,

                //MEDICATION INFORMATION
                MedicationIsi = Details.Drug.Isi,
                MedicationBrandName = Details.Drug.BrandName,
                MedicationNdc = Details.Drug.Ndc,
                MedicationGenericName = Details.Drug.GenericName,
                MedicationFullName = Details.Drug.FullName,
                MedicationId = Details.Drug.Id,
                MedicationManufacturer = Details.Drug.Manufacturer,
                MedicationMarketingInfo = Details.Drug.MarketingInfo,
                MedicationProductInfo = Details.Drug.ProductInfo,
                MaxDoseIncPerWeek = Details.Drug.MaxDoseIncPerWeek,
                MaxDoseDecPerWeek = Details.Drug.MaxDoseDecPerWeek,

                HypoBGThreshold = Details.HypoBGThreshold,
                MaxDose = Details.MaxDose,
                MinDoseThreshold = Details.Drug.MinDoseThreshold,
                MaxDoseThreshold = Details.Drug.MaxDoseThreshold,

                DoseUOM = Details.DoseUOM,
                BgUOM = Details.BgUOM,
                HypoOptions = HypoOptionsEnum.GetHypoOptionsFromString(Details.HypoOptions),

                CollectAnalytics = CollectAnalytics,
                AuthenticationActive = AuthenticationActive,
                ExportDataActive = ExportDataActive,
                RevokeScientificResearchActive = RevokeScientificResearchActive,
                ObjectPrivacyActive = ObjectPrivacyActive,
                ScientificResearchSkip = ScientificResearchSkip,

                LicenseActive = LicenseActive,
                ShowScientificResearchDocument = ShowScientificResearchDocument,

                CodMedicationType = Details.Drug.MedicationType.CodMedicationType,
                MedicationTypeName = Details.Drug.MedicationType.MedicationTypeName
            };
        }

        /// <summary>
        /// Creates one entry per range, in the order received, each pointing at the care plan id
        /// passed in. For example, two ranges yield two entries, both with FKCarePlan equal to
        /// cpID. An empty array gives an empty list, while a null BglRanges throws when the loop
        /// starts.
        /// </summary>
        public List<AdjustmentIntervalEntry> FromJsonToAdjustmentIntervals(long cpID) {
            List<AdjustmentIntervalEntry> ret = new List<AdjustmentIntervalEntry>();

            foreach (BGLRangesAPI interval in Details.BglRanges) {
                ret.Add(new AdjustmentIntervalEntry {
                    FKCarePlan = cpID,
                    DoseChange = interval.DoseChange,
                    ChangeMethod = interval.ChangeMethod,
                    MinValue = interval.MinimumValue
                });
            }

            return ret;
        }
    }

    /// <summary>
    /// Details block of a care plan; its date stays a string while its expiration is parsed to
    /// DateTime.
    /// </summary>
    public class CarePlanDetail {
        [JsonProperty("date")]
        public string CreatedDate { get; set; }

        [JsonProperty("expiration")]
        public DateTime ExpirationDate { get; set; }

        [JsonProperty("dailyDoseTime")]
        public int DailyDoseTime { get; set; }

        [JsonProperty("dailyReadingTime")]
        public int DailyReadingTime { get; set; }

        [JsonProperty("titrationDays")]
        public int TitrationDays { get; set; }

        [JsonProperty("titrationPairs")]
        public int TitrationPairs { get; set; }

        [JsonProperty("bglCalculation")]
        public string BglCalculation { get; set; }

        [JsonProperty("startingDose")]
        public int StartingDose { get; set; }

        [JsonProperty("otherInstructions")]
        public string OtherInstructions { get; set; }

        [JsonProperty("hcpPhone")]
        public string HcpPhone { get; set; }

        [JsonProperty("medication")]
        public CarePlanMedication Drug { get; set; }

        [JsonProperty("hypoBGThreshold")]
        public int HypoBGThreshold { get; set; }

        /// <summary>
        /// Bound from maximumDose and copied to the entity's MaxDose, whereas the minimum and
        /// maximum dose thresholds come from the medication.
        /// </summary>
        [JsonProperty("maximumDose")]
        public int MaxDose{ get; set; }

        [JsonProperty("minDose")]
        public int MinDose { get; set; }

        [JsonProperty("doseUOM")]
        public string DoseUOM { get; set; }

        [JsonProperty("bgUOM")]
        public string BgUOM { get; set; }

        /// <summary>
        /// Kept as raw text here; HypoOptionsEnum parses it during mapping.
        /// </summary>
        [JsonProperty("hypoOptions")]
        public string HypoOptions { get; set; }

        /// <summary>
        /// Each element becomes one adjustment interval entry.
        /// </summary>
        [JsonProperty("bglRanges")]
        public BGLRangesAPI[] BglRanges { get; set; }  
    }

    /// <summary>
    /// Medication inside the details; the JSON key class is not a plain C# identifier, so it is
    /// bound to ClassName.
    /// </summary>
    public class CarePlanMedication {
        [JsonProperty("class")]
        public string ClassName { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("ndc")]
        public string Ndc { get; set; }

        [JsonProperty("brandName")]
        public string BrandName { get; set; }

        [JsonProperty("genericName")]
        public string GenericName { get; set; }

        [JsonProperty("manufacturer")]
        public string Manufacturer { get; set; }

        [JsonProperty("productInfo")]
        public string ProductInfo { get; set; }

        [JsonProperty("marketingInfo")]
        public string MarketingInfo { get; set; }

        [JsonProperty("isi")]
        public string Isi { get; set; }

        [JsonProperty("fullName")]
        public string FullName { get; set; }

        [JsonProperty("maxDoseIncPerWeek")]
        public int MaxDoseIncPerWeek { get; set; }

        [JsonProperty("maxDoseDecPerWeek")]
        public int MaxDoseDecPerWeek { get; set; }

        /// <summary>
        /// Nullable thresholds; an absent value reaches the entity as null.
        /// </summary>
        [JsonProperty("minDoseThreshold")]
        public int? MinDoseThreshold { get; set; }

        [JsonProperty("maxDoseThreshold")]
        public int? MaxDoseThreshold { get; set; }

        [JsonProperty("medicationType")]
        public MedicationType MedicationType { get; set; }
    }

    /// <summary>
    /// Medication type block; only the code and the name are copied to the care plan entity.
    /// </summary>
    public class MedicationType {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("codMedicationType")]
        public string CodMedicationType { get; set; }

        [JsonProperty("medicationTypeName")]
        public string MedicationTypeName { get; set; }

        [JsonProperty("careplanVersion")]
        public int CareplanVersion { get; set; }

        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty("active")]
        public int Active { get; set; }

        [JsonProperty("doselevelUnitType")]
        public int DoselevelUnitType { get; set; }
    }

    /// <summary>
    /// One blood glucose range with its minimum value, dose change and method string, copied one to
    /// one into an adjustment interval entry.
    /// </summary>
    public class BGLRangesAPI {
        [JsonProperty("doseChange")]
        public int DoseChange { get; set; }

        [JsonProperty("changeMethod")]
        public string ChangeMethod { get; set; }
        
        [JsonProperty("minBGValue")]
        public int MinimumValue { get; set; }
    }

    /// <summary>
    /// Top-level meta block with two string values; nothing in this file reads them.
    /// </summary>
    public class IdentificationResponseMeta {
        [JsonProperty("secret")]
        public string Secret { get; set; }

        [JsonProperty("user")]
        public string User { get; set; }
    }

    /// <summary>
    /// Patient record from the included array; the JSON id becomes ExternalId.
    /// </summary>
    public class IdentificationResponsePatientInformation {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("id")]
        public string ExternalId { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("dob")]
        public string Dob { get; set; }

        [JsonProperty("mrn")]
        public string Mrn { get; set; }

        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("pin")]
        public string Pin { get; set; }

        /// <summary>
        /// Copies the personal fields into a new PatientEntry; Type and Active are not carried
        /// over.
        /// </summary>
        public PatientEntry MapFromJsonToEntry() {
            return new PatientEntry {
                FirstName = FirstName,
                LastName = LastName,
                Gender = Gender,
                Dob = Dob,
                Email = Email,
                MrnNumber = Mrn,
                ExternalId = ExternalId,
                Phone = Phone,
                Pin = Pin
            };
        }
    }
}
