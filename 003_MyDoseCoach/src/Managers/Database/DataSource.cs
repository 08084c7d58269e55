/*
 * Stores patient, care plan, titration, localized file, date verification and setting records in
 * an encrypted SQLite database, and mirrors each table in an in-memory list that the lookup
 * methods query. Initialize must run first. It gets or creates the key, opens the shared static
 * connection, runs embedded upgrade scripts, and then LoadData fills the lists. Save and delete
 * methods write to the database first and then bring the matching list in line. Only LoadData,
 * GetDataIntegrity and ValidDB read from the database. ObservationsSync pushes unsynchronized
 * titration entries and pending care plan deactivations to the server through the app's network
 * manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using MyDoseCoach.Managers.Migration;
using MyDoseCoach.Managers.Network.Models;
using MyDoseCoach.Models;
using MyDoseCoach.Resources;
using MyDoseCoach.Utils;
using MyDoseCoach.Utils.Enums;

using SQLite;

using Xamarin.Essentials;

namespace MyDoseCoach.Managers.Database
{
    /// <summary>
    /// Instances share the static connection and semaphore, but each instance has its own lists.
    /// ClearDb and ObservationsSync also reach the app-wide instance through App.MDCDatabase.
    /// </summary>
    public class DataSource
    {
        /// <summary>
        /// Reads the upgrade scripts embedded in this assembly; UpdateDb checks for each one and
        /// opens it by name.
        /// </summary>
        private static BasicResourceLoader ResourceLoader = new BasicResourceLoader(typeof(DataSource).GetTypeInfo().Assembly);

        /// <summary>
        /// Name under which the database key is kept in SecureStorage; GetDbKey also looks for it
        /// in Preferences.
        /// </summary>
        private const string keyName = "DbKey";
        /// <summary>
        /// Combined with the chosen folder in Initialize; ClearDb deletes the file at that combined
        /// path.
        /// </summary>
        public const string dbName = "my_dose_coach.sqlite";
        /// <summary>
        /// UpdateDb builds script names from this prefix and a three-digit version, so version 5
        /// gives DB005.sql.
        /// </summary>
        private const string scriptPrefix = "DB";
        /// <summary>
        /// Static, so SaveAsync writes from every instance run one at a time. Deletes, bulk updates
        /// and transactions do not wait on it.
        /// </summary>
        private static SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Passed to the connection string as the text format for DateTime columns; K adds the time
        /// zone offset.
        /// </summary>
        const string dateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss K";

        /// <summary>
        /// Care plans store the member name as text in Status, and every lookup compares against
        /// ToString(). Renaming a member would stop existing rows from matching.
        /// </summary>
        public enum CarePlanStatus : int
        {
            active,
            inactive,
            pending,
        }

        /// <summary>
        /// Caches of each table, replaced in full by LoadData and kept in step by the Save and
        /// Delete methods below; the lookup methods read only these lists.
        /// </summary>
        internal ConcurrentList<TitrationEntry> Titrations = new ConcurrentList<TitrationEntry>();
        internal ConcurrentList<AdjustmentIntervalEntry> AdjustmentIntervals = new ConcurrentList<AdjustmentIntervalEntry>();
        internal ConcurrentList<PatientEntry> Patients = new ConcurrentList<PatientEntry>();
        internal ConcurrentList<CarePlanEntity> CarePlans = new ConcurrentList<CarePlanEntity>();
        internal ConcurrentList<LocalizedFile> LocalizedFiles = new ConcurrentList<LocalizedFile>();
        internal ConcurrentList<DateVerificationEntry> DateVerifications = new ConcurrentList<DateVerificationEntry>();
        internal ConcurrentList<SettingEntry> Settings = new ConcurrentList<SettingEntry>();

       
        #region AdjustmentInterval

        /// <summary>
        /// Entries whose FKCarePlan matches, in cache order; an empty list when none do.
        /// </summary>
        public List<AdjustmentIntervalEntry> GetAdjustmentIntervals(long carePlanId)
        {
            return AdjustmentIntervals.Where(x => x.FKCarePlan == carePlanId).ToList();
        }

        public AdjustmentIntervalEntry AdjustmentInterval(long id)
        {
            return AdjustmentIntervals.Where(x => x.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Needs an exact match on MinValue within the care plan; returns null when no interval
        /// starts at that value.
        /// </summary>
        public AdjustmentIntervalEntry GetAdjustmentIntervalForEntry(long cpId, int minValue)
        {
            return AdjustmentIntervals.Where(x => x.FKCarePlan == cpId && x.MinValue == minValue).FirstOrDefault();
        }

        public async Task SaveAdjustmentInterval(AdjustmentIntervalEntry item)
        {
            await SaveAsync(item);
            // If the cache already holds a different object with this Id, that object stays and
            // the saved one is not added. Edits then show in reads only when the caller saved the
            // cached instance itself.
            if (AdjustmentIntervals.Where(x => x.Id == item.Id).FirstOrDefault() == null)
            {
                AdjustmentIntervals.Add(item);
            }
        }

        /// <summary>
        /// Saves one item at a time, each awaiting the previous one. A failure stops the loop, and
        /// the items saved before it stay written.
        /// </summary>
        public async Task SaveAllAdjustmentInterval(AdjustmentIntervalEntry[] items)
        {
            foreach (var item in items)
            {
                await this.SaveAdjustmentInterval(item);
            }
        }
        #endregion

        #region CarePlan
        /// <summary>
        /// Indicates whether the last added care plan requires authentication.
        /// </summary>
        public bool UseAuthentication
        {
            get
            {
                // With no care plan at all this is null, so the property returns false.
                CarePlanEntity cp = this.GetLastCarePlan();
                return cp?.AuthenticationActive ?? false;
            }
        }

        public CarePlanEntity CarePlan(long id)
        {
            return CarePlans.Where(x => x.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Changes only the newest active plan in cache order and does nothing when none is active.
        /// A true pendingDeactivation is what ObservationsSync later looks for to tell the server.
        /// </summary>
        public async Task DeactivateActiveCarePlan(int deactivationReason, DateTime deactivationDate, bool pendingDeactivation)
        {
            CarePlanEntity cp = GetLastActiveCarePlan();

            if (cp == null)
            {
                return;
            }

            cp.Status = CarePlanStatus.inactive.ToString();
            cp.DeactivationReason = deactivationReason;
            cp.DeactivationDate = deactivationDate;
            cp.PendingDeactivation = pendingDeactivation;
            await this.SaveCarePlanAsync(cp);
        }

        public async Task DeactivatePendingCarePlans(int deactivationReason, DateTime deactivationDate, bool pendingDeactivation, string planID)
        {
            // Every pending plan except the one whose PlanID equals planID.
            var careplans = GetPendingCarePlans().Where(x => x.PlanID != planID);

            foreach (var cp in careplans)
            {
                cp.Status = CarePlanStatus.inactive.ToString();
                cp.DeactivationReason = deactivationReason;
                cp.DeactivationDate = deactivationDate;
                cp.PendingDeactivation = pendingDeactivation;
                await this.SaveCarePlanAsync(cp);
            }
        }

        /// <summary>
        /// Retrieves the pending care plans.
        /// </summary>
        /// <returns>Pending care plans.</returns>
        public List<CarePlanEntity> GetPendingCarePlans()
        {
            return GetCarePlans(CarePlanStatus.pending);
        }

        /// <summary>
        /// Retrieves the last added pending care plan.
        /// </summary>
        /// <returns>Pending care plan.</returns>
        public CarePlanEntity GetPendingCarePlan()
        {
            return GetCarePlan(CarePlanStatus.pending);
        }

        /// <summary>
        /// Retrieves the last added active care plan.
        /// </summary>
        /// <returns>Active care plan.</returns>
        public CarePlanEntity GetLastActiveCarePlan()
        {
            return GetCarePlan(CarePlanStatus.active);
        }

        /// <summary>
        /// Retrieves the last added care plan regardles of its status.
        /// </summary>
        /// <returns>Active or inactive care plan, whichever is the last added to the database.</returns>
        public CarePlanEntity GetLastCarePlan()
        {
            // Cache order: rows as LoadData read them, followed by plans added since by
            // SaveCarePlanAsync.
            return CarePlans.LastOrDefault();
        }

        /// <summary>
        /// Changes the status of the given care plan.
        /// </summary>
        /// <param name="carePlan">Care plan to be changed.</param>
        /// <param name="status">CarePlanStatus value to be stored.</param>
        public async Task ChangeCarePlanStatus(CarePlanEntity carePlan, CarePlanStatus status)
        {
            // Writes to the database even when the status is unchanged.
            carePlan.Status = status.ToString();
            await this.SaveCarePlanAsync(carePlan);
        }

        /// <summary>
        /// Retrieves the last care plan with the specified status.
        /// </summary>
        /// <param name="status">Value of the CarePlanStatus enum.</param>
        /// <returns>Care plan with the specified status.</returns>
        public CarePlanEntity GetCarePlan(CarePlanStatus status)
        {
            // Newest plan in cache order among those with that status, or null when there is none.
            List<CarePlanEntity> list = GetCarePlans(status);
            return list?.LastOrDefault();
        }

        public List<CarePlanEntity> GetCarePlans(CarePlanStatus status)
        {
            // Exact text comparison, case included: CarePlanStatus.pending matches only rows whose
            // Status is "pending".
            return this.CarePlans.Where(x => x.Status == status.ToString()).ToList();
        }

        public async Task SaveCarePlanAsync(CarePlanEntity item)
        {
            await SaveAsync(item);
            if (CarePlans.Where(x => x.Id == item.Id).FirstOrDefault() == null)
            {
                CarePlans.Add(item);
            }
        }


        #endregion

        #region LocalStorage
        /// <summary>
        /// Set by Initialize; GetDbKey and ClearDb test this path for an existing file.
        /// </summary>
        public string DatabaseFileFullPath { get; private set; }
        /// <summary>
        /// Static, so all instances share one connection, and each Initialize call replaces it.
        /// </summary>
        static SQLiteAsyncConnection connection { get; set; }

        /// <summary>
        /// Returns true once the connection is open, upgraded and loaded. On any exception it asks
        /// the user. Retry runs the whole sequence again, with no limit other than the user
        /// choosing Cancel; Cancel logs the exception and returns false.
        /// </summary>
        public async Task<bool> Initialize(string customPath = null, bool testMode = false)
        {
            try
            {
                // Reset so that each start gets its own three waits for the key in GetDbKey.
                dbKeyReadAttempts = 0;
                if (string.IsNullOrWhiteSpace(customPath))
                {
                    // A null, empty or whitespace path falls back to the documents folder.
                    customPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                }
                DatabaseFileFullPath = System.IO.Path.Combine(customPath, dbName);
                string dbKey = "";
                // testMode skips secure storage, and the connection then gets the empty key
                // string.
                if (!testMode)
                {
                    dbKey = await GetDbKey();
                }

                // Given to the connection string as the step run before the key is applied. It
                // sets SQLCipher defaults: HMAC-SHA512 page authentication, PBKDF2-HMAC-SHA512 key
                // derivation and compatibility level 4.
                Action<SQLiteConnection> onCreate = (db) =>
                        {
                            db.Execute(@"PRAGMA cipher_default_use_hmac = 1;
                                                     PRAGMA cipher_default_hmac_algorithm = HMAC_SHA512;
                                                     PRAGMA cipher_default_kdf_algorithm  = PBKDF2_HMAC_SHA512;
                                                     PRAGMA cipher_default_compatibility = 4;");
                        };

                // Runs after the key is applied: 256000 key derivation iterations, no plaintext
                // header and 4096-byte pages. These have to match the settings the file was
                // written with, or its pages cannot be decrypted.
                Action<SQLiteConnection> onOpen = (db) =>
                        {
                            db.Execute(@"PRAGMA kdf_iter = 256000;
                                                      PRAGMA plaintext_header_size = 0;
                                                      PRAGMA page_size = 4096;");
                        };

                // ReadWrite | Create opens the file or creates it. The false argument stores
                // DateTime values as text in dateTimeFormat rather than as ticks.
                connection = new SQLiteAsyncConnection(new SQLiteConnectionString(this.DatabaseFileFullPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, false, dbKey, onCreate, onOpen, null, dateTimeFormat));

                // Order matters: the scripts create and upgrade the tables that LoadData then
                // selects from.
                await UpdateDb();
                await LoadData();
                return true;
            }
            catch (Exception e)
            {
                if (await MyDoseCoach.App.DisplayAlert("Error", "Error starting the app.\nWould you like to retry restarting MyDoseCoach?", "Retry", "Cancel"))
                {
                    // Passes the already resolved folder, so a retry opens the same file.
                    return await Initialize(customPath, testMode);
                }
                else
                {
                    MyDoseCoach.Utils.Logger.LogUnhandledException(e);
                    return false;
                }
            }
        }

        public async Task<string> GetDbKey()
        {
            // The key lives in Xamarin.Essentials SecureStorage under "DbKey". A key that an older
            // install left in Preferences is moved there. Losing it while the file exists makes the
            // database unreadable.
            string result = await SecureStorage.GetAsync(keyName);
            if (string.IsNullOrEmpty(result))
            {
                result = Preferences.Get(keyName, null);
                if (!string.IsNullOrEmpty(result))
                {
                    await SecureStorage.SetAsync(keyName, result);
                    Preferences.Remove(keyName);
                }
            }

            // An existing file with no stored key may mean the storage is not ready yet. The
            // method waits 1 s and tries again, up to three times, about 3 s in all, before going
            // on.
            if (string.IsNullOrEmpty(result) && File.Exists(DatabaseFileFullPath) && dbKeyReadAttempts < 3)
            {
                dbKeyReadAttempts++;
                Logger.LogInformation($"DbKey Not Found (Attempts = {dbKeyReadAttempts})");
                await Task.Delay(1000);
                return await GetDbKey();
            }

            // After the waits, an existing file with no key throws. Initialize catches that and
            // turns it into the retry prompt. A new key is made only when no file exists.
            if (string.IsNullOrWhiteSpace(result))
            {
                if (File.Exists(DatabaseFileFullPath))
                {
                    throw new Exception("DbKey not found");
                }

                // A fresh key is 16 random bytes. BitConverter writes them as dash-separated hex
                // pairs, and removing the dashes and lower-casing gives 32 lowercase hex
                // characters.
                var keyBytes = new byte[16];
                using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                {
                    rng.GetBytes(keyBytes);
                }
                result = BitConverter.ToString(keyBytes).Replace("-", "").ToLowerInvariant();
                // Stored before the database file is created, so the next start finds it.
                await SecureStorage.SetAsync(keyName, result);
            }
            return result;
        }
        /// <summary>
        /// Counts the one-second waits within one Initialize call, which resets it.
        /// </summary>
        int dbKeyReadAttempts = 0;

        /// <summary>
        /// Does nothing when no connection has been opened yet.
        /// </summary>
        public async Task CloseConnection()
        {
            if (connection != null)
            {
                await connection.CloseAsync();
            }
        }

        private async Task UpdateDb()
        {

            var dbUpdateVersion = "PRAGMA user_version";


            var version = await connection.ExecuteScalarAsync<int>(dbUpdateVersion);
            while (true)
            {
                version++;
                var fileName = $"{scriptPrefix}{version:D3}.sql";
                if (!ResourceLoader.Exists(fileName))
                {
                    break;
                }

                var stream = ResourceLoader.GetEmbeddedResourceStream(fileName);
                using (StreamReader sr = new StreamReader(stream))
                {
                    string str = await sr.ReadToEndAsync();
                    // Each piece between semicolons runs as its own statement. Blank pieces, such
                    // as the one after the final semicolon, are skipped.
                    var commands = str.Split(";");

                    foreach (var curr in commands)
                    {
                        if (string.IsNullOrWhiteSpace(curr))
                        {
                            continue;
                        }
                        await connection.ExecuteAsync(curr);
                    }
                }
                // Written only after every statement of the script has run, so a script that
                // throws starts again from its beginning on the next Initialize.
                await connection.ExecuteAsync($"PRAGMA user_version={version}");
            }

            // SQLite waits up to 3000 ms on a locked database before failing with a busy error.
            var timeoutPragma = $"PRAGMA busy_timeout=3000";

            await connection.ExecuteScalarAsync<int>(timeoutPragma);
        }

        /// <summary>
        /// Only the file is deleted; the key stays in secure storage. Initialize on App.MDCDatabase
        /// then creates an empty file under the same key and reloads that instance's lists.
        /// </summary>
        public async Task ClearDb()
        {
            await CloseConnection();

            if (File.Exists(DatabaseFileFullPath))
            {
                File.Delete(DatabaseFileFullPath);
            }

            await MyDoseCoach.App.MDCDatabase.Initialize();
        }

        public async Task<bool> ValidDB()
        {
            try
            {
                // The argument 1 limits the check to a single result row; a sound database answers
                // "ok".
                var quickCheckPragma = $"PRAGMA quick_check(1)";

                var result = await connection.ExecuteScalarAsync<string>(quickCheckPragma);
                // Any other text, or null, counts as invalid; the comparison ignores case.
                bool isValid = (result?.ToLower() == "ok");
                if (!isValid)
                {
                    MyDoseCoach.Utils.Logger.LogInformation($"Detected data corruption via successful PRAGMA quick_check(1) response");
                }

                return isValid;
            }
            catch (Exception e)
            {
                // Any exception here, whatever its kind, is logged as corruption and gives false.
                MyDoseCoach.Utils.Logger.LogInformation($"Detected data corruption via SQLiteDatabaseCorruptException: {e.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// Runs on the synchronous connection beneath the async one and does not take SaveAsync's
        /// semaphore; CommitTransaction ends it on that same connection.
        /// </summary>
        public void BeginTransaction()
        {
            connection.GetConnection().BeginTransaction();
        }

        public void CommitTransaction()
        {
            connection.GetConnection().Commit();
        }
        #endregion

        #region BaseData
        /// <summary>
        /// Shared by every Save method: IsNew chooses INSERT or UPDATE, and the result is the row
        /// count from SQLite-net. The finally block releases the semaphore even when the null check
        /// throws.
        /// </summary>
        private async Task<int> SaveAsync(BaseDbModel item)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                if (item == null)
                {
                    throw new ArgumentNullException();
                }

                if (item.IsNew)
                {
                    return await connection.InsertAsync(item);
                }
                else
                {
                    return await connection.UpdateAsync(item);
                }

            }
            finally
            {
                semaphoreSlim.Release();
            }

        }

        private async Task<int> UpdateAllAsync<T>(List<T> items) where T : BaseDbModel
        {
            if (items == null)
            {
                throw new ArgumentNullException();
            }

            // The true argument makes SQLite-net run all the updates inside one transaction.
            return await connection.UpdateAllAsync(items, true);
        }

        /// <summary>
        /// Deletes by primary key and does not wait on the semaphore.
        /// </summary>
        private async Task<int> DeleteAsync(BaseDbModel item)
        {
            if (item == null)
            {
                throw new ArgumentNullException();
            }

            return await connection.DeleteAsync(item);
        }

        /// <summary>
        /// Empties six tables together with their caches; LocalizedFiles is left untouched in both
        /// places.
        /// </summary>
        public async Task ResetAllAsync()
        {
            await connection.DeleteAllAsync<TitrationEntry>();
            Titrations.Clear();

            await connection.DeleteAllAsync<AdjustmentIntervalEntry>();
            AdjustmentIntervals.Clear();

            await connection.DeleteAllAsync<PatientEntry>();
            Patients.Clear();

            await connection.DeleteAllAsync<CarePlanEntity>();
            CarePlans.Clear();

            await connection.DeleteAllAsync<SettingEntry>();
            Settings.Clear();

            await connection.DeleteAllAsync<DateVerificationEntry>();
            DateVerifications.Clear();
        }

        public async Task LoadData()
        {
            // The table names Patient, CarePlan, AdjustmentInterval, LocalizedFiles and Settings
            // differ from the model class names. Changing one side breaks the load.
            Patients.Reset(await connection.QueryAsync<PatientEntry>("SELECT * FROM Patient"));
            CarePlans.Reset(await connection.QueryAsync<CarePlanEntity>("SELECT * FROM CarePlan"));
            Titrations.Reset(await connection.QueryAsync<TitrationEntry>("SELECT * FROM TitrationEntry"));
            AdjustmentIntervals.Reset(await connection.QueryAsync<AdjustmentIntervalEntry>("SELECT * FROM AdjustmentInterval"));
            LocalizedFiles.Reset(await connection.QueryAsync<LocalizedFile>("SELECT * FROM LocalizedFiles"));
            DateVerifications.Reset(await connection.QueryAsync<DateVerificationEntry>("SELECT * FROM DateVerificationEntry"));
            Settings.Reset(await connection.QueryAsync<SettingEntry>("SELECT * FROM Settings"));
        }

        /// <summary>
        /// Sums come straight from the database rather than the caches.
        /// </summary>
        public async Task<DataIntegrity> GetDataIntegrity()
        {
            DataIntegrity res = new DataIntegrity();

            //BG
            var bgSum = await connection.ExecuteScalarAsync<double?>($"SELECT SUM(Value) FROM TitrationEntry WHERE DataType={(int)TitrationEntryDataTypeEnum.BloodGlucose}");
            // SUM over no rows returns NULL, so a data type with no entries reports 0.0.
            res.TotalBG = bgSum ?? 0.0;

            //Dose Suggestion
            var dSugSum = await connection.ExecuteScalarAsync<double?>($"SELECT SUM(Value) FROM TitrationEntry WHERE DataType={(int)TitrationEntryDataTypeEnum.DoseSuggestion}");
            res.TotalDoseSuggestion = dSugSum ?? 0.0;

            //Doses
            var doseSum = await connection.ExecuteScalarAsync<double?>($"SELECT SUM(Value) FROM TitrationEntry WHERE DataType={(int)TitrationEntryDataTypeEnum.Doses}");
            res.TotalInsulin = doseSum ?? 0.0;

            // The plan with the highest Id; an empty string when the table has no plans.
            var cp = await connection.ExecuteScalarAsync<string>($"SELECT PlanID FROM CarePlan ORDER BY  Id DESC LIMIT 1");
            res.CarePlanId = cp ?? String.Empty;

            // Read from the cache: the first patient's ExternalId, or an empty string.
            res.PatientExternalId = this.Patients.FirstOrDefault()?.ExternalId ?? String.Empty;

            return res;
        }
        #endregion

        #region DateVerificationEntry

        public DateVerificationEntry DateVerificationEntry(long id)
        {
            return DateVerifications.Where(x => x.Id == id).FirstOrDefault();
        }

        public async Task RemoveDateVerificationsBefore(DateTime date)
        {
            // ToArray copies the matches first, so removing each entry from DateVerifications does
            // not change the sequence being walked. Entries exactly at date are kept.
            foreach (var entry in DateVerifications.Where(x => x.RemoteDate < date).ToArray())
            {
                await this.DeleteDateVerification(entry);
            }
        }

        public async Task DeleteDateVerification(DateVerificationEntry item)
        {
            await DeleteAsync(item);
            // Looks the cached item up by Id, so it is removed even when it is a different object
            // from the one passed in.
            var dbItem = DateVerifications.Where(x => x.Id == item.Id).FirstOrDefault();
            if (dbItem != null)
            {
                DateVerifications.Remove(dbItem);
            }
        }

        public async Task SaveDateVerification(DateVerificationEntry item)
        {
            await SaveAsync(item);
            if (DateVerifications.Where(x => x.Id == item.Id).FirstOrDefault() == null)
            {
                DateVerifications.Add(item);
            }
        }

        public List<DateVerificationEntry> DateVerificationsLogsSince(DateTime date)
        {
            // Inclusive: entries at exactly date are returned, the counterpart of
            // RemoveDateVerificationsBefore.
            return DateVerifications.Where(x => x.RemoteDate >= date).ToList();
        }
        #endregion

        #region LocalizedFile
        /// <summary>
        /// Returns the highest Version of the type, and a blank iso2 matches any ISO2. OrderBy is
        /// stable, so when two files tie on the top Version the one later in the cache wins.
        /// </summary>
        public LocalizedFile GetLocalizedFile(LocalizedFile.LocalizedFileType fileType, string iso2)
        {
            if (string.IsNullOrWhiteSpace(iso2))
            {
                return LocalizedFiles.Where(x => x.FileType == fileType).OrderBy(x => x.Version).LastOrDefault();
            }
            else
            {
                return LocalizedFiles.Where(x => x.FileType == fileType && x.ISO2 == iso2).OrderBy(x => x.Version).LastOrDefault();
            }
        }

        /// <summary>
        /// Keeps one file for each FileType, ISO2 and ISOType combination, the one with the highest
        /// Version. For example, two files of one type for "en" at Version 2 and 3 leave only
        /// version 3. A variant file of that type stays beside it because its ISOType differs.
        /// </summary>
        public List<LocalizedFile> GetLocalizedFiles(string language, string variant = "")
        {
            List<LocalizedFile> localizedFiles = this.LocalizedFiles.Where(x => x.ISO2 == language && x.ISOType == LocalizedFile.ISOTypeEnum.Language).ToList();
            if (!string.IsNullOrWhiteSpace(variant))
            {
                localizedFiles.AddRange(this.LocalizedFiles.Where(x => x.ISO2 == variant && x.ISOType == LocalizedFile.ISOTypeEnum.Variant).ToList());
            }

            List<LocalizedFile> currentFiles = new List<LocalizedFile>();

            foreach (LocalizedFile localizedFile in localizedFiles)
            {
                LocalizedFile.LocalizedFileType type = localizedFile.FileType;
                int version = localizedFile.Version;
                string iso2 = localizedFile.ISO2;
                var ISOType = localizedFile.ISOType;

                LocalizedFile currentFile = currentFiles.FindAll(x => x.FileType == type && x.ISO2 == iso2 && x.ISOType == ISOType).FirstOrDefault();

                if (currentFile != null)
                {
                    // Because the test is <=, a file with an equal Version later in the list
                    // replaces the earlier one.
                    if (currentFile.Version <= version)
                    {
                        // Already added. Just replace it
                        int currentFileIndex = currentFiles.FindIndex(x => x.FileType == type && x.ISO2 == iso2 && x.ISOType == ISOType);
                        currentFiles[currentFileIndex] = localizedFile;
                    }
                }
                else
                {
                    currentFiles.Add(localizedFile);
                }
            }

            return currentFiles;
        }

        public int? GetRevisionLocalizedFile(LocalizedFile.LocalizedFileType fileType, string iso2 = "")
        {
            LocalizedFile file = this.GetLocalizedFile(fileType, iso2);
            // Null when no file of that type and language is cached.
            return file?.Version;
        }

        public async Task SaveLocalizedFileAsync(LocalizedFile item)
        {
            await SaveAsync(item);
            if (LocalizedFiles.Where(x => x.Id == item.Id).FirstOrDefault() == null)
            {
                LocalizedFiles.Add(item);
            }
        }

        #endregion

        #region Patient
        public PatientEntry Patient()
        {
            // Returns the first cached patient, or null; any further rows are not considered.
            return Patients.FirstOrDefault();
        }

        public async Task SavePatientAsync(PatientEntry item)
        {
            await SaveAsync(item);
            if (Patients.Where(x => x.Id == item.Id).FirstOrDefault() == null)
            {
                Patients.Add(item);
            }
        }
        #endregion

        #region SettingEntry

        /// <summary>
        /// A setting stored with a null Value also yields defaultValue. After
        /// DeleteSessionSettings, for example, GetSetting(DbSettings.Token) returns "".
        /// </summary>
        public string GetSetting(DbSettings setting, string defaultValue = "")
        {
            var s = GetSettingEntry(setting);
            return s?.Value ?? defaultValue;
        }

        /// <summary>
        /// Settings are matched by enum name. A new entry joins the cache only after the write
        /// succeeds, and the method returns the value it was given.
        /// </summary>
        public async Task<string> SetSetting(DbSettings setting, string value)
        {
            var s = GetSettingEntry(setting);
            bool isNew = (s == null);
            if (isNew)
            {
                s = new SettingEntry() { SettingName = setting.ToString() };
            }

            s.Value = value;
            await SaveAsync(s);
            if (isNew)
            {
                this.Settings.Add(s);
            }

            return value;
        }

        /// <summary>
        /// The three rows stay in the table with null values rather than being deleted.
        /// </summary>
        public async Task DeleteSessionSettings()
        {
            await this.SetSetting(DbSettings.Token, null);
            await this.SetSetting(DbSettings.User, null);
            await this.SetSetting(DbSettings.Secret, null);
        }

        private SettingEntry GetSettingEntry(DbSettings setting)
        {
            return Settings.Where(x => x.SettingName == setting.ToString()).FirstOrDefault();
        }

        #endregion

        #region TitrationEntry
        public List<TitrationEntry> TitrationEntries(long carePlanId)
        {
            // Oldest first by DateRecorded.
            return Titrations.Where(x => x.FKCarePlan == carePlanId).OrderBy(x => x.DateRecorded).ToList();
        }

        public TitrationEntry TitrationEntry(long id)
        {
            return Titrations.Where(x => x.Id == id).FirstOrDefault();
        }

        public TitrationEntry GetTitrationEntryForSpecificDate(long carePlanId, DateTime date, TitrationEntryDataTypeEnum dataType)
        {
            // Compares only the calendar day of DateRecorded, ignoring the time, and returns the
            // latest entry of that type recorded on that day.
            return Titrations.Where(x => { if (x.FKCarePlan == carePlanId) { return (x.DateRecorded.Date == date.Date) && (x.DataType == (int)dataType); } return false; }).OrderByDescending(x => x.DateRecorded).FirstOrDefault();
        }

        public TitrationEntry GetBloodGlucoseForSpecificDate(long carePlanId, DateTime date)
        {
            // Same day match as above, limited to fasting blood glucose readings.
            return Titrations.Where(x => { if (x.FKCarePlan == carePlanId) { return (x.DateRecorded.Date == date.Date) && (x.DataType == (int)TitrationEntryDataTypeEnum.BloodGlucose) && x.BgFasting; } return false; }).OrderByDescending(x => x.DateRecorded).FirstOrDefault();
        }

        public List<TitrationEntry> GetTitrationEntriesForAlgorithm(long? carePlanId, TitrationEntryDataTypeEnum dataType, bool confirmed = false)
        {
            // With confirmed false it returns every entry of the type for the plan. With true it
            // keeps only those whose DoseSuggestionConfirmed has a value. Oldest first.
            return Titrations.Where(x => { if ((x.FKCarePlan == carePlanId) && (x.DataType == (int)dataType)) { if (!confirmed) { return true; } return x.DoseSuggestionConfirmed.HasValue; } return false; }).OrderBy(x => x.DateRecorded).ToList();
        }

        public List<TitrationEntry> GetTitrationEntryAfter(long carePlanId, DateTime date, TitrationEntryDataTypeEnum dataType)
        {
            // The date bound is inclusive. Results are newest first by DateSpecifiedByUser, with
            // ties broken by the newest DateRecorded.
            return Titrations.Where(x => x.FKCarePlan == carePlanId && x.DateSpecifiedByUser >= date && x.DataType == (int)dataType).OrderByDescending(x => x.DateSpecifiedByUser).ThenByDescending(x => x.DateRecorded).ToList();
        }

        public TitrationEntry GetTodaysInsulinDoses()
        {
            // The day interval comes from CarePlanManager for App.Now. Here Start is excluded,
            // while GetTodaysFastingBloodGlucoseReadings includes it; End is excluded in both. The
            // search covers all care plans.
            Interval interval = CarePlanManager.GetTitrationDayInterval(App.Now);
            return Titrations.Where(x => x.DateSpecifiedByUser > interval.Start && x.DateSpecifiedByUser < interval.End && (x.DataType == (int)TitrationEntryDataTypeEnum.Doses)).OrderBy(x => x.DateRecorded).LastOrDefault();
        }

        public List<TitrationEntry> GetTodaysFastingBloodGlucoseReadings()
        {
            Interval interval = CarePlanManager.GetTitrationDayInterval(App.Now);
            return Titrations.Where(x => x.DateSpecifiedByUser >= interval.Start && x.DateSpecifiedByUser < interval.End && (x.DataType == (int)TitrationEntryDataTypeEnum.BloodGlucose) && x.BgFasting).OrderBy(x => x.DateSpecifiedByUser).ThenBy(x => x.DateRecorded).ToList();
        }

        public TitrationEntry GetLastFastingBloodGlucoseReading()
        {
            // Covers all care plans and ranks by DateSpecifiedByUser, whereas GetLastFBG ranks by
            // DateRecorded.
            return Titrations.Where(x => (x.DataType == (int)TitrationEntryDataTypeEnum.BloodGlucose) && x.BgFasting).OrderByDescending(x => x.DateSpecifiedByUser).FirstOrDefault();
        }

        public TitrationEntry GetLastInsulinReading()
        {
            return Titrations.Where(x => (x.DataType == (int)TitrationEntryDataTypeEnum.Doses)).OrderByDescending(x => x.DateSpecifiedByUser).FirstOrDefault();
        }

        public List<TitrationEntry> GetNonConsumedHypoEntries(long careplanID)
        {
            // Hypoglycemic readings of the plan not yet marked consumed, in cache order.
            return Titrations.Where(x => x.FKCarePlan == careplanID && x.DataType == (int)TitrationEntryDataTypeEnum.BloodGlucose && x.BgHypoglycemic && !x.BgConsumed).ToList();
        }

        public List<TitrationEntry> GetFBGEntriesChangedSince(DateTime date)
        {
            // Filters on DateSpecifiedByUser at or after date, across all plans, and sorts oldest
            // DateRecorded first.
            return Titrations.Where(x => x.DateSpecifiedByUser >= date && x.DataType == (int)TitrationEntryDataTypeEnum.BloodGlucose && x.BgFasting).OrderBy(x => x.DateRecorded).ToList();
        }

        public TitrationEntry GetLastFBG()
        {
            return Titrations.Where(x => (x.DataType == (int)TitrationEntryDataTypeEnum.BloodGlucose) && x.BgFasting).OrderByDescending(x => x.DateRecorded).FirstOrDefault();
        }

        public TitrationEntry GetLastDose()
        {
            return Titrations.Where(x => (x.DataType == (int)TitrationEntryDataTypeEnum.Doses)).OrderByDescending(x => x.DateSpecifiedByUser).ThenByDescending(x => x.DateRecorded).FirstOrDefault();
        }

        public TitrationEntry GetCurrentDoseSuggestion(CarePlanEntity cp)
        {
            // cp must not be null. Among suggestions with the same DateSpecifiedByUser, the newest
            // DateRecorded wins.
            return Titrations.Where(x => (x.DataType == (int)TitrationEntryDataTypeEnum.DoseSuggestion) && x.FKCarePlan == cp.Id).OrderByDescending(x => x.DateSpecifiedByUser).ThenByDescending(x => x.DateRecorded).FirstOrDefault();
        }

        public TitrationEntry GetCurrentConfirmedDoseSuggestion(CarePlanEntity cp)
        {
            // Only confirmed suggestions count, ranked by DateRecorded alone.
            return Titrations.Where(x => (x.DataType == (int)TitrationEntryDataTypeEnum.DoseSuggestion) && x.FKCarePlan == cp.Id && x.DoseSuggestionConfirmed != null).OrderByDescending(x => x.DateRecorded).FirstOrDefault();
        }

        public List<TitrationEntry> GetFastingBloodGlucoseReadingsBetween(Interval interval, CarePlanEntity cp)
        {
            return Titrations.Where(x => (x.DataType == (int)TitrationEntryDataTypeEnum.BloodGlucose) && x.FKCarePlan == cp.Id && x.BgFasting && x.DateSpecifiedByUser >= interval.Start && x.DateSpecifiedByUser < interval.End).OrderBy(x => x.DateSpecifiedByUser).ThenBy(x => x.DateRecorded).ToList();
        }

        public List<TitrationEntry> GetInsulinDosesBetween(Interval interval, CarePlanEntity cp)
        {
            // Start is excluded here, matching GetTodaysInsulinDoses.
            return Titrations.Where(x => (x.DataType == (int)TitrationEntryDataTypeEnum.Doses) && x.FKCarePlan == cp.Id && x.DateSpecifiedByUser > interval.Start && x.DateSpecifiedByUser < interval.End).OrderBy(x => x.DateSpecifiedByUser).ThenBy(x => x.DateRecorded).ToList();
        }

        /// <summary>
        /// Makes a call that arrives while a run is in progress return at once; it is cleared in
        /// finally on every exit path.
        /// </summary>
        bool syncIsRunning = false;
        /// <summary>
        /// async void, so callers cannot await it or receive its errors; exceptions go to
        /// App.ExceptionHandler.
        /// </summary>
        public async void ObservationsSync()
        {
            if (syncIsRunning)
            {
                return;
            }

            try
            {
                syncIsRunning = true;

                PatientEntry pe = this.Patient();
                if (pe == null)
                {
                    // This return still passes through finally, so the flag is cleared.
                    return;
                }

                // Only entries of the newest care plan, read through App.MDCDatabase, are sent.
                CarePlanEntity cp = App.MDCDatabase.GetLastCarePlan();
                if (cp != null)
                {
                    foreach (TitrationEntry te in this.TitrationEntries(cp.Id))
                    {
                        if (te.DataType != (int)TitrationEntryDataTypeEnum.Notes)
                        {
                            ClientCreateObservationRequest request = new ClientCreateObservationRequest();
                            request.MapTitrationEntry(te);

                            ClientCreateObservationResponse out_res = null;
                            // An entry is sent when it was never synchronized, or when
                            // DateRecorded is later than DateSynchronized. For example, an entry
                            // synced at 10:00 and edited at 10:05 is sent again.
                            if (te.DateSynchronized == null)
                            {
                                out_res = await App.NetworkManager.SaveObservation(pe.ExternalId, request);
                            }
                            else
                            {
                                if (te.DateRecorded.CompareTo(te.DateSynchronized) > 0)
                                {
                                    out_res = await App.NetworkManager.SaveObservation(pe.ExternalId, request);
                                }
                            }


                            if (out_res != null)
                            {
                                //Server Sync
                                if (out_res.Success)
                                {
                                    // Stamping App.Now makes later runs skip the entry until
                                    // DateRecorded moves past this time.
                                    te.DateSynchronized = App.Now;

                                    te.ServerSyncID = out_res.FirstElement.ObservationIdentifier;
                                    await this.SaveTitrationEntry(te);
                                }
                                else
                                {
                                    // A failed entry is only logged; it stays unsynchronized and
                                    // is sent again on the next run.
                                    Logger.LogInformation("Error Synchronizing Titration: " + out_res.StatusCode);
                                }
                            }
                        }
                    }
                }


                // Runs after the entries are sent, even when some of them failed, for every plan
                // still flagged, not only the last. A failed deactivation throws, so the flag stays
                // set and the next run tries again.
                foreach (var pendingCp in CarePlans.Where(x => x.PendingDeactivation).ToList())
                {
                    // A plan with no DeactivationReason passes -1 to GetDeactivationReasonEnum.
                    var response = await App.NetworkManager.DisableCarePlan(pe.ExternalId, pendingCp.PlanID, CarePlanDeactivationReason.GetDeactivationReasonEnum(pendingCp.DeactivationReason ?? -1));
                    if (response.Success)
                    {
                        pendingCp.PendingDeactivation = false;

                        await this.SaveCarePlanAsync(pendingCp);
                    }
                    else
                    {
                        Logger.LogInformation($"Careplan Deactivation Failure");
                        throw new Exception(response.ErrorMessage);
                    }
                }
                return;
            }
            catch (Exception e)
            {
                MyDoseCoach.App.ExceptionHandler(e);
            }
            finally
            {
                syncIsRunning = false;
            }
        }

        public async Task SaveTitrationEntry(TitrationEntry item)
        {
            await SaveAsync(item);
            // Same pattern as the other saves: the database is written first, and the cache gains
            // the item only when no cached entry has its Id.
            if (Titrations.Where(x => x.Id == item.Id).FirstOrDefault() == null)
            {
                Titrations.Add(item);
            }
        }

        public async Task DeleteTitrationEntry(TitrationEntry item)
        {
            await DeleteAsync(item);
            // The cached entry is found by Id after the database delete, so a different object
            // with the same Id is still removed.
            var dbItem = Titrations.Where(x => x.Id == item.Id).FirstOrDefault();
            if (dbItem != null)
            {
                Titrations.Remove(dbItem);
            }
        }
        #endregion
    }
}
