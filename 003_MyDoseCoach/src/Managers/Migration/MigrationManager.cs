using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MyDoseCoach.Managers.Database;
using static MyDoseCoach.Managers.Database.DataSource;
using MyDoseCoach.Models;
using MyDoseCoach.UI.Themes;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyDoseCoach.Managers.Migration
{
    /// <summary>
    /// Static Class To Manager Migration From MyDoseCoach Version 1 to Version 2
    /// </summary>
    public static class MigrationManager
    {
        /// <summary>
        /// Filled by MigrateDB and read by Check afterwards; MigrateDB clears them first, so a retry
        /// keeps none of an earlier attempt's keys.
        /// </summary>
        static List<MigCarePlan> CarePlans = new List<MigCarePlan>();
        static List<MigAdjustmentInterval> AdjustmentIntervals = new List<MigAdjustmentInterval>();
        /// <summary>
        /// Allows one silent retry; after that every failure asks the user.
        /// </summary>
        static bool autoRetry = true;
        /// <summary>
        /// Resolved on each access through the platform dependency service.
        /// </summary>
        static IMigration Platform { get => DependencyService.Get<IMigration>(); }

        /// <summary>
        /// Checks If the old MyDoseCoach is exists, then Migrates it
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> Check()
        {
            // The Migrated flag is set to 1 on success and on cancel, so migration is attempted at
            // most until the user cancels or it succeeds.
            try
            {
                //If there is a migration to be done:
                if (App.MDCDatabase.GetSetting(DbSettings.Migrated, "0") == "0" && await Platform.NeedToMigrate())
                {
                    // The database is migrated before preferences because MigrateDB clears the
                    // database and would wipe settings restored earlier.
                    await MigrateDB();
                    await MigratePreferences();

                    //To show the Insert Care Plan page, because there is already a Pending CarePlan
                    if (CarePlans.Count > 0)
                    {
                        // Migrated users skip the first-run flow because a care plan already
                        // exists.
                        Preferences.Set("isFirstTime", false);

                        //To show a Message that this patient Didn't see it's EULA
                        if (CarePlans.LastOrDefault().Status == CarePlanStatus.pending.ToString())
                        {
                            Preferences.Set("showEulaPage", true);
                        }
                    }


                    //Changing the Theme
                    await ThemesManager.SetThemeForAppBasedOnDrug(App.MDCDatabase.GetLastCarePlan().MedicationBrandName);
                }

                // Also set when nothing needed migrating, so the platform check is skipped on
                // later starts.
                await App.MDCDatabase.SetSetting(DbSettings.Migrated, "1");

                return true;
            }
            catch (Exception ex)
            {
                // The first failure retries without asking; later ones offer Retry or Cancel with
                // the exception text.
                if (autoRetry || await App.DisplayAlert("Migration Error", ex.ToString(), "Retry", "Cancel"))
                {
                    autoRetry = false;
                    return await Check();
                }
                else
                {
                    // On cancel the partly migrated data is wiped and the app starts empty but
                    // still marked as migrated.
                    await App.MDCDatabase.ClearDb();
                    await App.MDCDatabase.SetSetting(DbSettings.Migrated, "1");
                    return false;
                }
            }
        }


        /// <summary>
        /// Performs the Migration of Database: 
        /// 1. Clears the DB
        /// 2. Fetch Data From existing MyDoseCoach Version 1.5.2 DB
        /// 3. Insert to the new DB
        /// 4. Validates the Data.
        /// </summary>
        /// <returns></returns>
        static async Task MigrateDB()
        {
            // Clearing first keeps a retry from adding duplicate rows.
            await App.MDCDatabase.ClearDb();
            CarePlans.Clear();
            AdjustmentIntervals.Clear();

            //Patient Information:
            var patient = await Platform.GetPatient();

            if (patient != null)
            {
                var patientEntity = patient.GetPatientEntry();
                await App.MDCDatabase.SavePatientAsync(patientEntity);
                // New keys are recorded so later records can be linked to rows created in this
                // database.
                patient.NewPK = patientEntity.Id;
            }



            //CarePlan
            foreach (var item in await Platform.GetCarePlans())
            {
                var cpEntity = item.GetCarePlanEntity();
                await App.MDCDatabase.SaveCarePlanAsync(cpEntity);
                item.NewPK = cpEntity.Id;
                CarePlans.Add(item);
            }


            //AdjustmentInterval
            var adjustmentIntervalsMig = await Platform.GetAdjustmentInterval();
            foreach (var item in adjustmentIntervalsMig)
            {
                // Intervals with no old care plan are not saved here; titration entries find them
                // again by care plan and MinValue.
                if (item.FKCarePlanOld != null)
                {
                    var cp = CarePlans.Where(x => x.PK == item.FKCarePlanOld).FirstOrDefault();
                    if (cp == null)
                        throw new Exception($"GetAdjustmentInterval - CarePlane with ID {item.FKCarePlanOld} Not Found");

                    // The old foreign key is rewritten to the new care plan key before saving.
                    item.FKCarePlan = cp.NewPK;

                    var ai = item.GetAdjustmentIntervalEntry();
                    await App.MDCDatabase.SaveAdjustmentInterval(ai);
                    item.NewPK = ai.Id;
                    AdjustmentIntervals.Add(item);
                }
            }

            //Titration Entry
            var titrationEntries = await Platform.GetTitrationEntry();
            for (int i = 0; i < titrationEntries.Length; i++)
            {
                var item = titrationEntries[i];
                var cp = CarePlans.Where(x => x.PK == item.FKCarePlanOld).FirstOrDefault();
                if (cp == null)
                    throw new Exception($"GetTitrationEntry - CarePlane with ID {item.FKCarePlanOld} Not Found");
                long? fkCarePlan = cp.NewPK;
                item.FKCarePlan = fkCarePlan.Value;


                MigAdjustmentInterval ai = null;
                if (item.FKAdjustmentIntervalOld != null)
                {
                    // Looked up among all old intervals, including the unsaved ones, to decide
                    // which list to match in. An id missing from the old data finds none below.
                    ai = adjustmentIntervalsMig.Where(x => x.PK == item.FKAdjustmentIntervalOld.Value).FirstOrDefault();
                    if (ai == null || ai.FKCarePlanOld != null)//This means that this AI is common between IOS and Android, and the first time it has been foound, it has been saved.
                    {
                        ai = AdjustmentIntervals.Where(x => x.PK == item.FKAdjustmentIntervalOld.Value).FirstOrDefault();
                    }
                    else //This means that this AI has been modified by the user and it belongs to a different Care Plan
                    {
                        // Matched by new care plan and MinValue because an interval without an old
                        // care plan was never saved under its own key.
                        ai = AdjustmentIntervals.Where(x => x.FKCarePlan == fkCarePlan && x.MinValue == ai.MinValue).FirstOrDefault();
                    }
                }
                // A titration entry that had an interval must resolve to a saved one, or the whole
                // migration fails.
                if (item.FKAdjustmentIntervalOld != null && ai == null)
                    throw new Exception($"GetTitrationEntry - Adjustment Interval with ID {item.FKAdjustmentIntervalOld} Not Found");

                item.FKAdjustmentInterval = ai?.NewPK;


                await App.MDCDatabase.SaveTitrationEntry(item.GetTitrationEntry());
            }

            //DataVerification
            foreach (var item in await Platform.GetDateVerificationEntries())
            {
                await App.MDCDatabase.SaveDateVerification(item.GetDateVerificationEntry());
            }


            // Totals from both databases must match exactly, otherwise an exception is thrown and
            // Check retries or clears the database.
            var newDataIntegrity = await App.MDCDatabase.GetDataIntegrity();
            var oldDataIntegrity = await Platform.GetDataIntegrity();

            if (!newDataIntegrity.Equals(oldDataIntegrity))
            {
                throw new Exception($"Migration Failed (Data Integrity)\n" + $"OLD:\n" +
                    $"{oldDataIntegrity}\n" +
                    $"New:\n" +
                    $"{newDataIntegrity}");
            }


        }
        /// <summary>
        /// First it takes back up from the Database (Text Values), after clearing it
        /// Then sets itback to the new DB
        /// </summary>
        /// <returns></returns>
        static async Task MigratePreferences()
        {


            // These four values go into database settings rather than Preferences.
            await BackupDbSetting(DbSettings.Token);
            await BackupDbSetting(DbSettings.Host);
            await BackupDbSetting(DbSettings.Secret);
            await BackupDbSetting(DbSettings.User);

            await BackupBoolPreference("reminders");

            await BackupLongPreference("lastTimePayerCodeAlert");
            await BackupLongPreference("Shared_Preference_Last_Time");

            await BackupStringPreference("payerCodeExpirationDate");
            await BackupStringPreference("payerCodeType");
        }



        #region Converters
        /// <summary>
        /// Converts Millisec to DateTime based on UTC timezone
        /// </summary>
        /// <param name="millisec">Time that is Represented in MilliSecond</param>
        /// <returns>DateTime in UTC</returns>
        public static DateTime? GetDateTimeUTC(double? millisec)
        {
            if (millisec == null)
                return null;

            // Unix epoch in UTC; for example 86400000 ms is 1970-01-02 00:00 UTC.
            DateTime oDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return oDateTime.AddMilliseconds((double)millisec);
        }

        /// <summary>
        /// Converts Millisec to DateTime based on the Device Timezone
        /// </summary>
        /// <param name="millisec">Time that is Represented in MilliSecond</param>
        /// <returns>DateTime in Local</returns>
        public static DateTime? GetDateTimeLocal(double? millisec)
        {
            return GetDateTimeUTC(millisec)?.ToLocalTime();

        }

        /// <summary>
        /// Converts a Date to the specified timezone
        /// </summary>
        /// <param name="utc"></param>
        /// <param name="timeZone"></param>
        /// <returns></returns>
        public static DateTime? GetDateTimeSpecifiedByUser(DateTime? utc, string timeZone)
        {
            if (utc == null)
                return null;

            // Matches on display name ignoring case; an unknown or null name falls back to the
            // device time zone.
            var tz = TimeZoneInfo.GetSystemTimeZones().Where(x => x.DisplayName.ToUpper() == timeZone?.ToUpper()).FirstOrDefault();

            if (tz == null)
                tz = TimeZoneInfo.Local;

            // The input is treated as UTC, whatever its Kind.
            return TimeZoneInfo.ConvertTimeFromUtc((DateTime)utc, tz);
        }

        /// <summary>
        /// Converts millisec to DateTime then converts to a Date to the specified timezone
        /// </summary>
        /// <param name="millisec"></param>
        /// <param name="timeZone"></param>
        /// <returns></returns>
        public static DateTime? GetDateTimeSpecifiedByUser(double? millisec, string timeZone)
        {
            if (millisec == null)
                return null;

            var utc = GetDateTimeUTC(millisec);



            // Same lookup and fallback as the DateTime overload.
            var tz = TimeZoneInfo.GetSystemTimeZones().Where(x => x.DisplayName.ToUpper() == timeZone?.ToUpper()).FirstOrDefault();


            if (tz == null)
                tz = TimeZoneInfo.Local;


            return TimeZoneInfo.ConvertTimeFromUtc((DateTime)utc, tz);
        }

        #endregion

        internal static async Task BackupLongPreference(string preferenceName)
        {
            var preferenceValue = await Platform.GetPreferenceLong(preferenceName);
            Preferences.Set(preferenceName, preferenceValue);
        }
        internal static async Task BackupStringPreference(string preferenceName)
        {
            var preferenceValue = await Platform.GetPreferenceString(preferenceName);
            Preferences.Set(preferenceName, preferenceValue);
        }
        internal static async Task BackupBoolPreference(string preferenceName)
        {
            var preferenceValue = await Platform.GetPreferenceBool(preferenceName);
            Preferences.Set(preferenceName, preferenceValue);
        }

        /// <summary>
        /// Copies the string preference named after the setting into the database setting.
        /// </summary>
        /// <param name="dbSetting"></param>
        /// <returns></returns>
        internal static async Task BackupDbSetting(DbSettings dbSetting)
        {
            // The preference key is the enum member's name.
            var preferenceValue = await Platform.GetPreferenceString(dbSetting.ToString());

            await App.MDCDatabase.SetSetting(dbSetting, preferenceValue);
        }


        /// <summary>
        /// Casts Old Models To New Ones
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T CastAsClass<T>(object obj) where T : class
        {
            // Fetch the type of the class we are mapping
            T ret = (T)Activator.CreateInstance(typeof(T));

            // Loop through its properties
            // Map if a matching property exists on the provided class instance
            foreach (PropertyInfo prop in typeof(T).GetProperties())
            {
                if (prop.CanWrite)
                {
                    // Get the instance property
                    PropertyInfo field = obj.GetType().GetProperty(prop.Name);

                    // If the type has this property, map the value to the ret property.
                    if (field != null && field.CanRead)
                    {
                        // Values are copied by reference; nested objects are shared with the
                        // source.
                        object value = field.GetValue(obj);
                        prop.SetValue(ret, value, null);
                    }
                }
            }

            // Done, return the mapped class.
            return ret;

        }

    }
}
