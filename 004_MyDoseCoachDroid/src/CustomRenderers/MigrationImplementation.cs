using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.IO;
using System.Security.Cryptography;

using Xamarin.Essentials;
using Android.App;
using Android.Content;

using MyDoseCoach.Managers;
using MyDoseCoach.Managers.Migration;
using MyDoseCoach.Models;

using SQLite;

namespace MyDoseCoach.Droid.CustomRenderers
{
    /// <summary>
    /// Reads the old app's encrypted SQLite database and saved settings so their data can be moved
    /// over. NeedToMigrate must run first, because it opens Connection and sets DBVersion.
    /// GetDataIntegrity reuses the patient and care plans cached by GetPatient and GetCarePlans, so
    /// those two should run before it.
    /// </summary>
    public class MigrationImplementation : IMigration
    {
        Context context = Application.Context;

        SQLiteAsyncConnection Connection { get; set; }
        int DBVersion;

        MigPatient patient;
        List<MigCarePlan> carePlans;

        string dbPath
        {
            get
            {
                // On Android the Personal folder is the app's files directory. Removing "/files"
                // gives the app data root, whose "databases" subfolder holds the old file. Replace
                // removes every "/files" in the path, not just the last one.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal).Replace("/files", ""), "databases", "mydosecoach-db");
            }
        }


        /// <summary>
        /// Returns null when the preference is absent, and the connection is then opened with a
        /// null key.
        /// </summary>
        string GetDatabaseKey()
        {
            string tempKey = null;
            var prefs = context.GetSharedPreferences("CalvanorPreferences", FileCreationMode.Private);
            var key = "bQ2USHP9";
            if (prefs.Contains(key))
            {
                tempKey = prefs.GetString(key, null);
            }

            return tempKey;
        }

        private async Task OpenDatabase()
        {
            string databaseKey = GetDatabaseKey();
            var key = databaseKey;

            // The lambda is the post-key action, so these settings apply after the key is set.
            // They must match the settings the file was written with, or its pages cannot be
            // decrypted. With storeDateTimeAsTicks false, DateTime values are read as text in the
            // given millisecond format.
            Connection = new SQLiteAsyncConnection(new SQLiteConnectionString(dbPath, SQLiteOpenFlags.ReadWrite, false, key, null, (SQLiteConnection db) =>
            {
                db.Execute(@"PRAGMA cipher_compatibility = 3;
                                                      PRAGMA cipher_page_size = 1024;
                                                      PRAGMA kdf_iter = 64000;
                                                      PRAGMA cipher_hmac_algorithm = HMAC_SHA1;
                                                      PRAGMA cipher_kdf_algorithm = PBKDF2_HMAC_SHA1;");
            }, null, "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff", true));

            var sql = "PRAGMA busy_timeout=3000";
            await Connection.ExecuteScalarAsync<int>(sql);
        }

        /// <summary>
        /// Returns 1 when CARE_PLAN has a LICENSE_ACTIVE column and 0 when it does not.
        /// GetCarePlans picks its query from this value.
        /// </summary>
        private async Task<int> GetDbVersione()
        {
            return await Connection.ExecuteScalarAsync<int>(@"SELECT
                                                               Count(1)
                                                        FROM
                                                               PRAGMA_TABLE_INFO('CARE_PLAN')
                                                        WHERE
                                                               NAME ='LICENSE_ACTIVE'
                                                        ;");
        }


        /// <summary>
        /// Returns true whenever the file exists, and opens the connection as a side effect.
        /// Calling it again replaces Connection.
        /// </summary>
        public async Task<bool> NeedToMigrate()
        {
            if (File.Exists(dbPath))
            {
                await OpenDatabase();
                DBVersion = await GetDbVersione();

                return true;
            }

            return false;
        }

        public async Task<MigPatient> GetPatient()
        {
            var sql = @"SELECT _ID AS PK
                             , DOB
                             , EMAIL
                             , EXTERNAL_ID as ExternalId
                             , FIRST_NAME  AS FirstName
                             , GENDER
                             , LAST_NAME  AS LastName
                             , MRN_NUMBER AS MrnNumber
                             , PHONE
                             , PIN
                        FROM
                               PATIENT";

            var entries = await Connection.QueryAsync<MigPatient>(sql);
            // Only the first patient row is used, and the result is null when the table is empty.
            patient = entries.FirstOrDefault();
            return patient;
        }

        public async Task<MigCarePlan[]> GetCarePlans()
        {
            string sql = string.Empty;



            // Only schema values 0 and 1 have a query.
            switch (DBVersion)
            {
                // The older schema lacks the license, research-document and analytics columns.
                // Here they are filled with the constants 0, 0 and 1, and both weekly dose-limit
                // fields are always 0 in either schema.
                case 0:
                    // The subquery keeps only the highest _id for each PLAN_ID, which is the
                    // newest row of each plan. Through the LEFT JOIN, a plan with no DATA_TYPE 3
                    // entry gets a null timezone, and a plan with several such entries appears
                    // once per entry.
                    sql = @"
                            SELECT
                                  CARE_PLAN._Id             AS PK
                                , ACTIVATION_DATE           AS ActivationDateMs
                                , DEACTIVATION_DATE         AS DeactivationDateMs
                                , DEACTIVATION_REASON       AS DeactivationReason
                                , CREATED_DATE              AS CreatedDateMs
                                , PRESCRIPTION_DATE         AS PrescriptionDateMs
                                , EXPIRATION_DATE           AS ExpirationDateMs
                                , DAILY_DOSE_TIME           AS DailyDoseTime
                                , DAILY_READING_TIME        AS DailyReadingTime
                                , TITRATION_DAYS            AS TitrationDays
                                , TITRATION_PAIRS           AS TitrationPairs
                                , OTHER_INSTRUCTIONS        AS OtherInstructions
                                , HCP_PHONE                 AS HcpPhone
                                , STARTING_DOSE             AS StartingDose
                                , BGL_CALCULATION           AS BglCalculation
                                , PLAN_ID                   AS PlanID
                                , STATUS                    AS Status
                                , HYPO_BGTHRESHOLD          AS HypoBGThreshold
                                , MAX_DOSE                  AS MaxDose
                                , BG_UOM                    AS BgUOM
                                , DOSE_UOM                  AS DoseUOM
                                , HYPO_OPTIONS              AS HypoOptions
                                , MEDICATION_ID             AS MedicationId
                                , MEDICATION_NDC            AS MedicationNdc
                                , MEDICATION_BRAND_NAME     AS MedicationBrandName
                                , MEDICATION_GENERIC_NAME   AS MedicationGenericName
                                , MEDICATION_MANUFACTURER   AS MedicationManufacturer
                                , MEDICATION_PRODUCT_INFO   AS MedicationProductInfo
                                , MEDICATION_MARKETING_INFO AS MedicationMarketingInfo
                                , MEDICATION_ISI            AS MedicationIsi
                                , MEDICATION_FULL_NAME      AS MedicationFullName , 0 AS MaxDoseIncPerWeek , 0 AS MaxDoseDecPerWeek
                                , PENDING_DEACTIVATION      AS PendingDeactivation
                                , VARIANT                   AS Variant , 0 AS LicenseActive , 0 AS ShowScientificResearchDocument , 1 AS CollectAnalytics
                                , TITRATION_ENTRY.DATE_SPECIFIED_BY_USER_TIMEZONE AS DateSpecifiedByUserTimeZone
                        FROM
                                  CARE_PLAN
                                  LEFT JOIN
                                            TITRATION_ENTRY
                                            ON
                                                      TITRATION_ENTRY.RELEVANT_EVENT_ID=CARE_PLAN._id
                                                      AND TITRATION_ENTRY.DATA_TYPE    =3
                        WHERE
                                  CARE_PLAN._id IN
                                  (
                                           SELECT
                                                    MAX(CARE_PLAN._Id )AS PK
                                           FROM
                                                    CARE_PLAN
                                           GROUP By
                                                    PLAN_ID
                                  )
                        ORDER BY
                                  CARE_PLAN._id";
                    break;
                case 1:
                    sql = @"
                            SELECT
                                      CARE_PLAN._Id                                   AS PK
                                    , ACTIVATION_DATE                                 AS ActivationDateMs
                                    , DEACTIVATION_DATE                               AS DeactivationDateMs
                                    , DEACTIVATION_REASON                             AS DeactivationReason
                                    , CREATED_DATE                                    AS CreatedDateMs
                                    , PRESCRIPTION_DATE                               AS PrescriptionDateMs
                                    , EXPIRATION_DATE                                 AS ExpirationDateMs
                                    , DAILY_DOSE_TIME                                 AS DailyDoseTime
                                    , DAILY_READING_TIME                              AS DailyReadingTime
                                    , TITRATION_DAYS                                  AS TitrationDays
                                    , TITRATION_PAIRS                                 AS TitrationPairs
                                    , OTHER_INSTRUCTIONS                              AS OtherInstructions
                                    , HCP_PHONE                                       AS HcpPhone
                                    , STARTING_DOSE                                   AS StartingDose
                                    , BGL_CALCULATION                                 AS BglCalculation
                                    , PLAN_ID                                         AS PlanID
                                    , STATUS                                          AS Status
                                    , HYPO_BGTHRESHOLD                                AS HypoBGThreshold
                                    , MAX_DOSE                                        AS MaxDose
                                    , BG_UOM                                          AS BgUOM
                                    , DOSE_UOM                                        AS DoseUOM
                                    , HYPO_OPTIONS                                    AS HypoOptions
                                    , MEDICATION_ID                                   AS MedicationId
                                    , MEDICATION_NDC                                  AS MedicationNdc
                                    , MEDICATION_BRAND_NAME                           AS MedicationBrandName
                                    , MEDICATION_GENERIC_NAME                         AS MedicationGenericName
                                    , MEDICATION_MANUFACTURER                         AS MedicationManufacturer
                                    , MEDICATION_PRODUCT_INFO                         AS MedicationProductInfo
                                    , MEDICATION_MARKETING_INFO                       AS MedicationMarketingInfo
                                    , MEDICATION_ISI                                  AS MedicationIsi
                                    , MEDICATION_FULL_NAME                            AS MedicationFullName
                                    , 0                                               AS MaxDoseIncPerWeek
                                    , 0                                               AS MaxDoseDecPerWeek
                                    , PENDING_DEACTIVATION                            AS PendingDeactivation
                                    , VARIANT                                         AS Variant
                                    , LICENSE_ACTIVE                                  AS LicenseActive
                                    , SHOW_SCIENTIFIC_RESEARCH_PRIVACY_DOCUMENT       AS ShowScientificResearchDocument
                                    , COLLECT_ANALYTICS                               AS CollectAnalytics
                                    , TITRATION_ENTRY.DATE_SPECIFIED_BY_USER_TIMEZONE AS DateSpecifiedByUserTimeZone
                            FROM
                                  CARE_PLAN
                                  LEFT JOIN
                                            TITRATION_ENTRY
                                            ON
                                                      TITRATION_ENTRY.RELEVANT_EVENT_ID=CARE_PLAN._id
                                                      AND TITRATION_ENTRY.DATA_TYPE    =3
                        WHERE
                                  CARE_PLAN._id IN
                                  (
                                           SELECT
                                                    MAX(CARE_PLAN._Id )AS PK
                                           FROM
                                                    CARE_PLAN
                                           GROUP By
                                                    PLAN_ID
                                  )
                        ORDER BY
                                  CARE_PLAN._id";
                    break;
            }

            // Kept in a field so GetDataIntegrity can take the last plan. Because of the ORDER BY,
            // the last plan is the one with the highest _id.
            carePlans = await Connection.QueryAsync<MigCarePlan>(sql);

            foreach (var cp in carePlans)
            {
                cp.FixDataAndroid();
            }

            return carePlans.ToArray();
        }

        public async Task<MigDateVerification[]> GetDateVerificationEntries()
        {
            var entries = await Connection.QueryAsync<MigDateVerification>(@"
                                                                        SELECT
                                                                               LOCAL_DATE      as LocalDateMs
                                                                             , LOCAL_DELTA     as LocalDelta
                                                                             , LOCALIZED_DATE  as LocalizedDateMs
                                                                             , LOCALIZED_DELTA as LocalizedDelta
                                                                             , REMOTE_DATE     as RemoteDateMs
                                                                        FROM
                                                                               DATE_VERIFICATION_ENTRY");
            foreach (var dataVerification in entries)
            {
                dataVerification.SetDates();
            }
            return entries.ToArray();
        }

        public async Task<MigAdjustmentInterval[]> GetAdjustmentInterval()
        {
            var sql = @"SELECT
                           _id           AS PK
                         , CARE_PLAN_ID  AS FKCarePlanOld
                         , DOSE_CHANGE   AS DoseChange
                         , CHANGE_METHOD AS ChangeMethod
                         , MIN_VALUE     AS MinValue
                    FROM
                           ADJUSTMENT_INTERVAL";




            return (await Connection.QueryAsync<MigAdjustmentInterval>(sql)).ToArray();
        }

        public async Task<MigTitrationEntry[]> GetTitrationEntry()
        {
            // DATA_TYPE 3 entries point at their plan through RELEVANT_EVENT_ID, and all others
            // through CARE_PLAN_ID. The CASE maps both onto FKCarePlanOld.
            var sql = @"SELECT
                               _id AS PK
                             , CASE DATA_TYPE
                                      WHEN 3
                                             THEN RELEVANT_EVENT_ID
                                             ELSE CARE_PLAN_ID
                               END                                  AS FKCarePlanOld
                             , DOSE_SUGGESTION_ADJUSTMENT_INTERVAL  AS FKAdjustmentIntervalOld
                             , VALUE                                As Value
                             , DATE_RECORDED                        AS DateRecordedMs
                             , DATE_SPECIFIED_BY_USER               AS DateSpecifiedByUserMs
                             , DATE_SPECIFIED_BY_USER_TIMEZONE      AS DateSpecifiedByUserTimezone
                             , SERVER_SYNC_ID                       AS ServerSyncID
                             , DATE_SYNCHRONIZED                    AS DateSynchronizedMs
                             , RELEVANT_EVENT_ID                    AS RelevantEventID
                             , UNIT_OF_MEASUREMENT                  AS UnitOfMeasurement
                             , DATA_TYPE                            AS DataType
                             , LOCATION_LONGITUDE                   AS LocationLongitude
                             , LOCATION_LATITUDE                    AS LocationLatitude
                             , LOCATION_ALTITUDE                    AS LocationAltitude
                             , LOCATION_ACCURACY                    AS LocationAccuracy
                             , BG_FASTING                           AS BgFasting
                             , BG_HYPOGLYCEMIC                      AS BgHypoglycemic
                             , BG_ACCOUNTED_FOR                     AS BgAccountedFor
                             , BG_CONSUMED                          AS BgConsumed
                             , DOSE_DRUG                            AS DoseDrug
                             , DOSE_COMPLIANCE                      AS DoseCompliance
                             , DOSE_SUGGESTION_REASON               AS DoseSuggestionReason
                             , DOSE_SUGGESTION_BASE_VALUE           AS DoseSuggestionBaseValue
                             , DOSE_SUGGESTION_CONFIRMED            AS DoseSuggestionConfirmedMs
                             , DOSE_SUGGESTION_AUTO_CONFIRMED       AS DoseSuggestionAutoConfirmed
                             , DOSE_SUGGESTION_CONFIRMED_BY_DOSE_ID AS DoseSuggestionConfirmedByDoseID
                             , SHOW_USER                            AS ShowUser
                             , EXPECTED_DOSE                        AS ExpectedDose
                             , DOSE_SAFETY                          AS DoseSafety
                             , DOSE_STARTED_NEW_BASELINE            AS DoseStartedNewBaseline
                        FROM
                               TITRATION_ENTRY";

            var entries = await Connection.QueryAsync<MigTitrationEntry>(sql);
            foreach (var titrationEntry in entries)
            {
                titrationEntry.SetDates();
            }
            return entries.ToArray();
        }

        /// <summary>
        /// Host and the session values are read from the first row of their tables, and give null
        /// when the table is empty. The other names are read from the Xamarin.Essentials default
        /// preferences, not from the named preference file used for the key. Unknown names give an
        /// empty string.
        /// </summary>
        public async Task<string> GetPreferenceString(string name)
        {
            switch (name)
            {
                case "Host":
                    return await Connection.ExecuteScalarAsync<string>("SELECT HOST FROM HOST");
                case "Token":
                    return await Connection.ExecuteScalarAsync<string>("SELECT TOKEN FROM SESSION_SIGNING");
                case "Secret":
                    return await Connection.ExecuteScalarAsync<string>("SELECT SECRET FROM SESSION_SIGNING");
                case "User":
                    return await Connection.ExecuteScalarAsync<string>("SELECT USER FROM SESSION_SIGNING");
                case "payerCodeExpirationDate":
                    return Preferences.Get("payer_code_expiration", string.Empty);
                case "payerCodeType":
                    return Preferences.Get("payer_code_type", string.Empty);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Unknown names give false.
        /// </summary>
        public Task<bool> GetPreferenceBool(string name)
        {
            switch (name)
            {
                case "reminders":
                    return Task.FromResult(Preferences.Get("reminders", false));
                default:
                    return Task.FromResult(false);
            }
        }

        /// <summary>
        /// Maps the names the caller asks for onto the old preference keys. Missing keys and
        /// unknown names give 0.
        /// </summary>
        public Task<long> GetPreferenceLong(string name)
        {
            switch (name)
            {
                case "lastTimePayerCodeAlert":
                    return Task.FromResult(Preferences.Get("payer_code_expiry_warning", 0L));
                case "Shared_Preference_Last_Time":
                    return Task.FromResult(Preferences.Get("cp_expiry_warning", 0L));
                default:
                    return Task.FromResult(0L);
            }
        }

        /// <summary>
        /// If GetCarePlans or GetPatient has not run, or found nothing, the plan and patient ids
        /// are empty strings. SUM returns NULL when no rows match, so each total is read as double?
        /// and defaults to 0. DATA_TYPE 1 feeds TotalBG, 0 feeds TotalDoseSuggestion and 2 feeds
        /// TotalInsulin.
        /// </summary>
        public async Task<DataIntegrity> GetDataIntegrity()
        {
            return new DataIntegrity()
            {
                CarePlanId = carePlans?.LastOrDefault()?.PlanID ?? string.Empty,
                PatientExternalId = patient?.ExternalId ?? string.Empty,
                TotalBG = await Connection.ExecuteScalarAsync<double?>(string.Format("SELECT SUM(VALUE) FROM TITRATION_ENTRY WHERE DATA_TYPE={0}", 1)) ?? 0,
                TotalDoseSuggestion = await Connection.ExecuteScalarAsync<double?>(string.Format("SELECT SUM(VALUE) FROM TITRATION_ENTRY WHERE DATA_TYPE={0}", 0)) ?? 0,
                TotalInsulin = await Connection.ExecuteScalarAsync<double?>(string.Format("SELECT SUM(VALUE) FROM TITRATION_ENTRY WHERE DATA_TYPE={0}", 2)) ?? 0
            };

        }
    }
}
