/*
 * These tests build the previous app's on-phone data (an unencrypted SQLite database and a
 * preferences file) in a temporary folder and start the device on that folder. The app is then
 * checked for what it carried over. For the full case, RegisterAsThePreviousApp first takes the
 * invitation, signs in and activates the plan against a live care server, so the moved credentials
 * and plan id are ones the server accepts. MakePreviousAppData then writes those values into the
 * old tables. The test reads the new database and preferences back once the device has closed. The
 * other two tests use no server: one starts with no old data, and one adds an entry whose interval
 * does not exist.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;

namespace MyDoseCoach.Tests
{
    /// <summary>
    /// The migration job: a phone that holds the previous app's database starts the app with its
    /// data moved over; a phone without one starts clean.
    /// </summary>
    public class MigrationJobTests
    {
        // The columns of the previous app's tables that MigrationImplementation reads.
        const string CarePlanColumns = "ACTIVATION_DATE DEACTIVATION_DATE DEACTIVATION_REASON CREATED_DATE PRESCRIPTION_DATE EXPIRATION_DATE DAILY_DOSE_TIME DAILY_READING_TIME TITRATION_DAYS TITRATION_PAIRS OTHER_INSTRUCTIONS HCP_PHONE STARTING_DOSE BGL_CALCULATION PLAN_ID STATUS HYPO_BGTHRESHOLD MAX_DOSE BG_UOM DOSE_UOM HYPO_OPTIONS MEDICATION_ID MEDICATION_NDC MEDICATION_BRAND_NAME MEDICATION_GENERIC_NAME MEDICATION_MANUFACTURER MEDICATION_PRODUCT_INFO MEDICATION_MARKETING_INFO MEDICATION_ISI MEDICATION_FULL_NAME PENDING_DEACTIVATION VARIANT LICENSE_ACTIVE SHOW_SCIENTIFIC_RESEARCH_PRIVACY_DOCUMENT COLLECT_ANALYTICS";
        /// <summary>
        /// The old entry table gets one untyped column per name here; rows fill only the columns
        /// the test needs and leave the rest null.
        /// </summary>
        const string EntryColumns = "CARE_PLAN_ID DOSE_SUGGESTION_ADJUSTMENT_INTERVAL VALUE DATE_RECORDED DATE_SPECIFIED_BY_USER DATE_SPECIFIED_BY_USER_TIMEZONE SERVER_SYNC_ID DATE_SYNCHRONIZED RELEVANT_EVENT_ID UNIT_OF_MEASUREMENT DATA_TYPE LOCATION_LONGITUDE LOCATION_LATITUDE LOCATION_ALTITUDE LOCATION_ACCURACY BG_FASTING BG_HYPOGLYCEMIC BG_ACCOUNTED_FOR BG_CONSUMED DOSE_DRUG DOSE_COMPLIANCE DOSE_SUGGESTION_REASON DOSE_SUGGESTION_BASE_VALUE DOSE_SUGGESTION_CONFIRMED DOSE_SUGGESTION_AUTO_CONFIRMED DOSE_SUGGESTION_CONFIRMED_BY_DOSE_ID SHOW_USER EXPECTED_DOSE DOSE_SAFETY DOSE_STARTED_NEW_BASELINE";

        // When the previous app last warned that the plan expires soon (ticks of a day's start).
        static readonly long PlanExpiryWarningShown = DateTime.Today.AddDays(-3).Ticks;

        [Fact]
        public void PreviousAppDataIsMovedInOnFirstStart()
        {
            using var server = new CareServerSession();
            // The host, user and secret returned here are written into the old HOST and
            // SESSION_SIGNING tables, so the app can sign in with them after moving them.
            var (host, user, secret, patientId, planId) = RegisterAsThePreviousApp(server);
            // Each test has its own temporary data folder, which stands for the phone's app data
            // directory; the finally block deletes it even when an assertion fails.
            string dataFolder = Directory.CreateTempSubdirectory("mydosecoach-migration-").FullName;
            try
            {
                MakePreviousAppData(dataFolder, host, user, secret, patientId, planId);

                // The using block disposes the device at its end, before the database file is
                // opened below.
                using (var device = DeviceSession.Start(dataFolder))
                {
                    // The home screen only appears if the moved plan was taken as active; its
                    // medication name comes from the old CARE_PLAN row.
                    var home = device.WaitFor("# My Dose Coach");
                    Assert.Contains("Insulin Glargine U-100", home);
                }
                // The app signed in with the moved credentials and checked the moved plan.
                server.WaitForLine("request: POST /api/1.0/authenticate/userpass -> 200", 1);
                // Here patientId is the id taken from the identity response, so this request shows
                // the moved patient record was used.
                server.WaitForLine($"request: GET /api/1.0/patient/{patientId}/careplan");

                // This is the new app's database inside the same data folder, which its first
                // start created and filled from the old one.
                using var db = new SQLiteConnection(Path.Combine(dataFolder, "files", "my_dose_coach.sqlite"));
                Assert.Equal("1", Setting(db, "Migrated"));
                Assert.Equal(host, Setting(db, "Host"));
                Assert.Equal("Lopez", db.ExecuteScalar<string>("SELECT LastName FROM Patient WHERE ExternalId = ?", patientId));
                // The moved plan is found by the server's plan id and must be active, as the old
                // row's STATUS was.
                long plan = db.ExecuteScalar<long>("SELECT Id FROM CarePlan WHERE PlanID = ? AND Status = 'active'", planId);
                // Each of the four ADJUSTMENT_INTERVAL rows written for old plan 1 must be linked
                // to the new plan.
                Assert.Equal(4, db.ExecuteScalar<int>("SELECT COUNT(*) FROM AdjustmentInterval WHERE FKCarePlan = ?", plan));
                // The three readings were written 3, 2 and 1 days ago as 142, 151 and 138, so
                // ordering by value gives 138, 142, 151; the activation entry (type 3) is left out
                // by the DataType filter.
                Assert.Equal(new[] { 138, 142, 151 }, db.QueryScalars<int>("SELECT Value FROM TitrationEntry WHERE FKCarePlan = ? AND DataType = 1 ORDER BY Value", plan));
                // The single dose entry, 10 units two days ago, must come over as the plan's only
                // type 2 entry.
                Assert.Equal(10, db.ExecuteScalar<int>("SELECT Value FROM TitrationEntry WHERE FKCarePlan = ? AND DataType = 2", plan));
                // The previous app's preference under its old name is kept under the new one.
                Assert.Contains($"<long name=\"Shared_Preference_Last_Time\" value=\"{PlanExpiryWarningShown}\" />", File.ReadAllText(Path.Combine(dataFolder, "shared_prefs", "xamarin.essentials.xml")));
            }
            finally
            {
                Directory.Delete(dataFolder, true);
            }
        }

        /// <summary>
        /// With no databases folder in the data folder, the migration has nothing to read, but it
        /// still records that it ran.
        /// </summary>
        [Fact]
        public void PhoneWithoutThePreviousAppStartsClean()
        {
            string dataFolder = Directory.CreateTempSubdirectory("mydosecoach-migration-").FullName;
            try
            {
                using (var device = DeviceSession.Start(dataFolder))
                {
                    device.WaitFor("This app is not activated yet.");
                }

                using var db = new SQLiteConnection(Path.Combine(dataFolder, "files", "my_dose_coach.sqlite"));
                // Migrated is set even on a clean start, so the next start does not look for old
                // data again.
                Assert.Equal("1", Setting(db, "Migrated"));
                // The three counts are added into a single number, so data in any one of the
                // tables fails the check.
                Assert.Equal(0, db.ExecuteScalar<int>("SELECT (SELECT COUNT(*) FROM Patient) + (SELECT COUNT(*) FROM CarePlan) + (SELECT COUNT(*) FROM TitrationEntry)"));
            }
            finally
            {
                Directory.Delete(dataFolder, true);
            }
        }

        [Fact]
        public void AnEntryWhoseIntervalIsMissingStopsTheMigrationNamingIt()
        {
            string dataFolder = Directory.CreateTempSubdirectory("mydosecoach-migration-").FullName;
            try
            {
                // No server is started; the host and ids are plain placeholders, because the
                // migration is expected to stop at the broken entry.
                MakePreviousAppData(dataFolder, "localhost", "user", "secret", "p-1", "cp-1", missingInterval: 99);
                using var device = DeviceSession.Start(dataFolder);
                // The added reading refers to interval 99, but the four intervals get ids 1 to 4,
                // so the lookup fails and the message names that id.
                Assert.Contains("Adjustment Interval with ID 99 Not Found", device.WaitFor("Migration Error"));
            }
            finally
            {
                Directory.Delete(dataFolder, true);
            }
        }

        static string Setting(SQLiteConnection db, string name) => db.ExecuteScalar<string>("SELECT Value FROM Settings WHERE SettingName = ?", name);

        /// <summary>
        /// What the previous app did with the server: took the invitation, signed in and activated
        /// the plan. Gives what it kept.
        /// </summary>
        static (string host, string user, string secret, string patientId, string planId) RegisterAsThePreviousApp(CareServerSession server)
        {
            var link = new Uri(server.Invitation);
            // The API base is https on the invitation link's host and port, so the requests reach
            // the same server the app will later use.
            using var http = new HttpClient { BaseAddress = new Uri($"https://{link.Authority}/api/1.0/") };
            // Each call sends a JSON body and blocks on the response; EnsureSuccessStatusCode
            // throws on any non-2xx status, so a refused step fails the test here.
            JObject Send(HttpMethod method, string path, JObject body, string token = null)
            {
                var request = new HttpRequestMessage(method, path) { Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json") };
                if (token != null)
                    request.Headers.Add("X-Auth-Token", token);
                var response = http.Send(request);
                response.EnsureSuccessStatusCode();
                return JObject.Parse(response.Content.ReadAsStringAsync().Result);
            }
            // The invitation's query string, without its leading '?', becomes the last path
            // segment of the identity request.
            var identity = Send(HttpMethod.Post, "identity/" + link.Query.TrimStart('?'), new JObject { ["firstName"] = "Maria", ["lastName"] = "Lopez", ["dob"] = "1961-04-12" });
            string user = (string)identity["meta"]["user"], secret = (string)identity["meta"]["secret"];
            // The patient comes from the response's first "included" item and the plan from the
            // first "data" item.
            string patientId = (string)identity["included"][0]["id"], planId = (string)identity["data"][0]["id"];
            string token = (string)Send(HttpMethod.Post, "authenticate/userpass", new JObject { ["username"] = user, ["password"] = secret })["token"];
            // Only this call carries the token from authenticate/userpass, in the X-Auth-Token
            // header, and it leaves the plan active on the server.
            Send(HttpMethod.Put, $"patient/{patientId}/careplan/{planId}/status", new JObject { ["status"] = "active" }, token);
            // Only the link's authority is kept as the host; the Host setting is later compared
            // with it.
            return (link.Authority, user, secret, patientId, planId);
        }

        /// <summary>
        /// The previous app's data on the phone: its database (no key, so plain) at
        /// DIR/databases/mydosecoach-db, holding an active plan of five days with three readings and
        /// a dose (and, when asked, a reading pointing at an interval it lacks), and its preferences.
        /// </summary>
        static void MakePreviousAppData(string dataFolder, string host, string user, string secret, string patientId, string planId, long? missingInterval = null)
        {
            Directory.CreateDirectory(Path.Combine(dataFolder, "databases"));
            using (var db = new SQLiteConnection(Path.Combine(dataFolder, "databases", "mydosecoach-db")))
            {
                db.Execute("CREATE TABLE PATIENT(_ID INTEGER PRIMARY KEY, DOB, EMAIL, EXTERNAL_ID, FIRST_NAME, GENDER, LAST_NAME, MRN_NUMBER, PHONE, PIN)");
                // Joining the space-separated names with commas gives a column list with no types,
                // which SQLite accepts.
                db.Execute($"CREATE TABLE CARE_PLAN(_id INTEGER PRIMARY KEY, {string.Join(", ", CarePlanColumns.Split(' '))})");
                db.Execute("CREATE TABLE ADJUSTMENT_INTERVAL(_id INTEGER PRIMARY KEY, CARE_PLAN_ID, DOSE_CHANGE, CHANGE_METHOD, MIN_VALUE)");
                db.Execute($"CREATE TABLE TITRATION_ENTRY(_id INTEGER PRIMARY KEY, {string.Join(", ", EntryColumns.Split(' '))})");
                db.Execute("CREATE TABLE DATE_VERIFICATION_ENTRY(_id INTEGER PRIMARY KEY, LOCAL_DATE, LOCAL_DELTA, LOCALIZED_DATE, LOCALIZED_DELTA, REMOTE_DATE)");
                db.Execute("CREATE TABLE HOST(_id INTEGER PRIMARY KEY, HOST)");
                db.Execute("CREATE TABLE SESSION_SIGNING(_id INTEGER PRIMARY KEY, TOKEN, SECRET, USER)");

                // Times are Unix milliseconds, and day is one day in milliseconds, so now - 5 *
                // day is five days before the test runs.
                long day = 86_400_000, now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                db.Execute("INSERT INTO PATIENT VALUES(1, '1961-04-12', 'maria.lopez@example.com', ?, 'Maria', 'female', 'Lopez', 'MRN-100234', '+1 555 010 2030', '')", patientId);
                // The plan was activated five days ago, created and prescribed six days ago, and
                // expires 170 days from now, so it is still current when the app checks it.
                db.Execute("INSERT INTO CARE_PLAN(_id, ACTIVATION_DATE, CREATED_DATE, PRESCRIPTION_DATE, EXPIRATION_DATE, DAILY_DOSE_TIME, DAILY_READING_TIME, TITRATION_DAYS, TITRATION_PAIRS, STARTING_DOSE, BGL_CALCULATION, PLAN_ID, STATUS, HYPO_BGTHRESHOLD, MAX_DOSE, BG_UOM, DOSE_UOM, HYPO_OPTIONS, MEDICATION_BRAND_NAME, MEDICATION_GENERIC_NAME, PENDING_DEACTIVATION, VARIANT, LICENSE_ACTIVE, SHOW_SCIENTIFIC_RESEARCH_PRIVACY_DOCUMENT, COLLECT_ANALYTICS) " +
                    "VALUES(1, ?, ?, ?, ?, 75600, 25200, 3, 2, 10, 'mean', ?, 'active', 70, 60, 'mg/dL', 'units', 1, 'Insulin Glargine U-100', 'insulin glargine', 0, 'US', 1, 1, 0)",
                    now - 5 * day, now - 6 * day, now - 6 * day, now + 170 * day, planId);
                // These four rows get ids 1 to 4, the values an entry's interval reference has to
                // match.
                foreach (var (minValue, doseChange) in new[] { (0, -2), (80, 0), (131, 2), (181, 4) })
                    db.Execute("INSERT INTO ADJUSTMENT_INTERVAL(CARE_PLAN_ID, DOSE_CHANGE, CHANGE_METHOD, MIN_VALUE) VALUES(1, ?, 'fixed', ?)", doseChange, minValue);
                // The activation entry points at its plan through RELEVANT_EVENT_ID; readings (1) and doses (2) through CARE_PLAN_ID.
                const string insertEntry = "INSERT INTO TITRATION_ENTRY(CARE_PLAN_ID, RELEVANT_EVENT_ID, DATA_TYPE, VALUE, UNIT_OF_MEASUREMENT, DATE_RECORDED, DATE_SPECIFIED_BY_USER) VALUES(?, ?, ?, ?, ?, ?, ?)";
                // The activation entry (type 3) leaves CARE_PLAN_ID null and puts plan id 1 in
                // RELEVANT_EVENT_ID.
                db.Execute(insertEntry, null, 1, 3, 0, "", now - 5 * day, now - 5 * day);
                // Readings are written newest last, out of value order, which is why the check
                // later sorts by Value.
                foreach (var (daysAgo, value) in new[] { (3, 142), (2, 151), (1, 138) })
                    db.Execute(insertEntry, 1, 0, 1, value, "mg/dL", now - daysAgo * day, now - daysAgo * day);
                db.Execute(insertEntry, 1, 0, 2, 10, "units", now - 2 * day, now - 2 * day);
                // This reading is only added when asked for, and it names an interval id that no
                // ADJUSTMENT_INTERVAL row has.
                if (missingInterval != null)
                    db.Execute("INSERT INTO TITRATION_ENTRY(CARE_PLAN_ID, DOSE_SUGGESTION_ADJUSTMENT_INTERVAL, DATA_TYPE, VALUE, DATE_RECORDED, DATE_SPECIFIED_BY_USER) VALUES(1, ?, 1, 120, ?, ?)", missingInterval, now - day, now - day);
                // Its localized date is UTC moved back by the zone's offset, as the app's own check writes it.
                long offset = (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMilliseconds;
                // For a zone at UTC-5 the offset is -18,000,000 ms, so LOCALIZED_DATE lies
                // 18,000,000 ms after LOCAL_DATE and LOCALIZED_DELTA is 18000 seconds.
                db.Execute("INSERT INTO DATE_VERIFICATION_ENTRY(LOCAL_DATE, LOCAL_DELTA, LOCALIZED_DATE, LOCALIZED_DELTA, REMOTE_DATE) VALUES(?, 0, ?, ?, ?)", now - day, now - day - offset, -offset / 1000, now - day);
                db.Execute("INSERT INTO HOST(HOST) VALUES(?)", host);
                // The token is left empty and only the secret and user are stored, so the app has
                // to authenticate again to get a token.
                db.Execute("INSERT INTO SESSION_SIGNING(TOKEN, SECRET, USER) VALUES('', ?, ?)", secret, user);
            }
            Directory.CreateDirectory(Path.Combine(dataFolder, "shared_prefs"));
            // The preference is stored under its old key; the first test expects the same value
            // under the new key after migration.
            File.WriteAllText(Path.Combine(dataFolder, "shared_prefs", "xamarin.essentials.xml"),
                $"<?xml version='1.0' encoding='utf-8' standalone='yes' ?>\n<map>\n    <long name=\"cp_expiry_warning\" value=\"{PlanExpiryWarningShown}\" />\n</map>\n");
        }
    }
}
