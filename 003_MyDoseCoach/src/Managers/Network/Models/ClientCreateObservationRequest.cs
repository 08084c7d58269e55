/*
 * Builds the JSON body that sends one titration entry to the server as an observation.
 * MapTitrationEntry fills every field from the entry. It picks a category string by data type and
 * sets effective, recorded and reported timestamps, each with its own time zone. It also copies
 * the care plan's ID and unit and derives both identifiers from the server sync UUID.
 * RestClient.SaveObservation serializes the object with nulls omitted, and
 * ClientCreateObservationResponse reads the same shape back.
 */
using System;
using MyDoseCoach.Models;
using MyDoseCoach.Utils;
using MyDoseCoach.Utils.Enums;
using Newtonsoft.Json;
using DateUtils = MyDoseCoach.Utils.TimeUtils;

namespace MyDoseCoach.Managers.Network.Models
{
    public class ClientCreateObservationRequest
    {
        [JsonProperty("id")]
        public string ObservationIdentifier { get; set; }

        [JsonProperty("category")]
        public string TitrationEntryType { get; set; }

        [JsonProperty("effectiveTZ")]
        public string EffectiveTimeZone { get; set; }

        [JsonProperty("recordedTZ")]
        public string RecordedTimeZone { get; set; }

        [JsonProperty("reportedTZ")]
        public string ReportedTimeZone { get; set; }

        [JsonProperty("value")]
        public float Value { get; set; }

        [JsonProperty("units")]
        public string UnitsOfMeasurement { get; set; }

        [JsonProperty("deviceDataId")]
        public string TitrationEntryId { get; set; }

        [JsonProperty("meta")]
        public ClientObservationMeta Meta { get; set; }

        [JsonProperty("effective")]
        public string EffectiveDateTimeStamp { get; set; }

        [JsonProperty("reported")]
        public string ReportedDateTimeStamp { get; set; }

        [JsonProperty("recorded")]
        public string RecordedDateTimeStamp { get; set; }

        [JsonProperty("carePlanId")]
        public string CarePlanId { get; set; }

        public void MapTitrationEntry(TitrationEntry ti)
        {
            // The stored DataType integer is cast directly to the enum. A value matching none of
            // the cases leaves TitrationEntryType unchanged, which is null on a fresh object, so
            // the null-ignoring serializer leaves "category" out of the body.
            var dataType = (TitrationEntryDataTypeEnum)ti.DataType;

            switch (dataType)
            {
                case TitrationEntryDataTypeEnum.BLOOD_GLUCOSE_VALUE:
                {
                    if (ti.BgFasting)
                    {
                        TitrationEntryType = "FBGL";
                    }
                    else
                    {
                        TitrationEntryType = "BGL";
                    }
                }
                break;
                case TitrationEntryDataTypeEnum.INSULIN_DOSE:
                {
                    TitrationEntryType = "DOSE";
                }
                break;
                case TitrationEntryDataTypeEnum.DOSE_SUGGESTION:
                {
                    TitrationEntryType = "DOSE_SUGGESTION";
                }
                break;

                case TitrationEntryDataTypeEnum.CARE_PLAN_ACTIVATION:
                {
                    TitrationEntryType = "SOMETHING";
                }
                break;
            }
            // Effective time is the date the user chose, recorded time is when the entry was
            // stored, and reported time is the moment of mapping.
            EffectiveDateTimeStamp = DateUtils.GetTimestampForServer(ti.DateSpecifiedByUser);
            EffectiveTimeZone = DateUtils.GetTimeZoneForServer(ti.DateSpecifiedByUser);
            RecordedDateTimeStamp = DateUtils.GetTimestampForServer(ti.DateRecorded);
            RecordedTimeZone = DateUtils.GetTimeZoneForServer(ti.DateRecorded);
            // DateTime.Now is read twice, so the reported timestamp and its zone come from two
            // separate clock readings.
            ReportedDateTimeStamp = DateUtils.GetTimestampForServer(DateTime.Now);
            ReportedTimeZone = DateUtils.GetTimeZoneForServer(DateTime.Now);

            // The entry must resolve to a care plan, because PlanID and the units are read from
            // it; a null plan throws here.
            CarePlanEntity carePlan = ti.GetCarePlan();
            CarePlanId = carePlan.PlanID;

            // Value is copied unchanged in both branches. Only the unit differs: glucose readings
            // take BgUOM, and every other type takes DoseUOM.
            if (dataType == TitrationEntryDataTypeEnum.BLOOD_GLUCOSE_VALUE)
            {
                Value = ti.Value;
                UnitsOfMeasurement = carePlan.BgUOM;
            }
            else
            {
                Value = ti.Value;
                UnitsOfMeasurement = carePlan.DoseUOM;
            }
            // Both IDs start with the sync UUID. The device data ID appends the local entry Id, so
            // a UUID of "abc" and an entry Id of 42 give "abc42". The observation ID is the bare
            // UUID.
            ObservationIdentifier = ConfigurationManager.GetServerSyncUUID();
            TitrationEntryId = ConfigurationManager.GetServerSyncUUID() + ti.Id.ToString();
            Meta = new ClientObservationMeta(ti);
        }
    }
}
