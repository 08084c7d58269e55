/*
 * These tests run the More tab's jobs and the app's status screens on a device against a care
 * server. The server is often seeded or restarted with changed state, and the test then checks
 * what the app shows after a sleep and resume. Most tests start from JobFlows' activation to the
 * home screen. Some rebuild the server between steps, and the device picks up the change on
 * resume. Assertions either read the device's screen and the preferences file in its data folder,
 * or read the server's recorded state and request log. Helpers find rows by the number the screen
 * gives them, since several rows share their wording with a switch.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using MyDoseCoach.Data;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MyDoseCoach.Tests
{
    /// <summary>
    /// The More tab's jobs (documents, switches, log out, payer code, export, developer settings),
    /// the status screens, sleep and resume, and themes, run on the device against the care server.
    /// </summary>
    public class MoreJobTests
    {
        /// <summary>
        /// This password is set during activation and used again to sign back in after signing out.
        /// </summary>
        const string Password = "Secret#2024a";

        // The app's stored preference, as the device keeps it in its data folder.
        static string Preference(DeviceSession device, string name)
        {
            var file = Path.Combine(device.DataFolder, "shared_prefs", "xamarin.essentials.xml");
            // The name attribute of each child of the preferences map is matched, and the first
            // match's value is returned; a missing name gives null.
            return (string)XDocument.Load(file).Root.Elements().FirstOrDefault(e => (string)e.Attribute("name") == name)?.Attribute("value");
        }

        // A More row whose title sits on the line under its number ("(#n) [tap]") and its switch
        // on the line after ("[#m] switch: on").
        static (int row, int toggle) SwitchRow(DeviceSession device, string title)
        {
            var lines = device.Screen.Split('\n');
            int at = Array.FindIndex(lines, l => l.Trim() == title);
            int Num(string line) => int.Parse(Regex.Match(line, @"#(\d+)").Groups[1].Value);
            // With lines "(#7) [tap]", "Reminders", "[#8] switch: on" this returns (7, 8); a title
            // not on screen makes FindIndex return -1, and the index then falls outside the array.
            return (Num(lines[at - 1]), Num(lines[at + 1]));
        }

        static void OpenMore(DeviceSession device)
        {
            device.Tap("More");
            device.WaitFor("# More");
        }

        static void OpenDevelopers(DeviceSession device)
        {
            OpenMore(device);
            // The Developers row is tapped by its number rather than by its text.
            device.Send("tap #" + device.Number("Developers"));
            device.WaitFor("# Developers");
        }

        static void Back(DeviceSession device)
        {
            // This is only used from pages opened from More, so going back must return there.
            device.Send("back");
            device.WaitFor("# More");
        }

        static string SleepAndResume(DeviceSession device, string expected)
        {
            device.Send("sleep");
            device.Send("resume");
            // The screen text that contains expected is returned, so callers can assert more on
            // the same page.
            return device.WaitFor(expected);
        }

        // Registration of a plan with mobile authentication: the patient sets a password first.
        static DeviceSession ActivateWithPassword(CareServerSession server)
        {
            var device = JobFlows.Register(server);
            // The seeded plan needs a password before onboarding can begin, so SetPassword must
            // come between Register and Onboard.
            JobFlows.SetPassword(device, Password);
            JobFlows.Onboard(device);
            return device;
        }

        /// <summary>
        /// This is the newest care plan of the first patient, so once a plan has been added to the
        /// list it refers to the added one.
        /// </summary>
        static JObject Plan(JObject state) => (JObject)state["Patients"][0]["CarePlans"].Last();

        [Fact]
        public void DocumentsOpenWithTheServersTextAndRevokingPrivacyClearsTheDevice()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server);
            OpenMore(device);

            device.Tap("User guide");
            Assert.Contains("Every morning", device.WaitFor("# User guide"));
            Back(device);
            device.Tap("Contact us");
            Assert.Contains("support@example.com", device.WaitFor("# Contact us"));
            Back(device);
            device.Tap("General information");
            var general = device.WaitFor("# General information");
            Assert.Contains("care server API 1.0", general);
            Assert.Contains("Third-party components", general);
            Back(device);
            device.Tap("Terms of use");
            Assert.Contains("End user licence agreement", device.WaitFor("# Terms of use"));
            Back(device);

            device.Tap("Privacy policy");
            device.WaitFor("Privacy notice");
            // Withdrawing privacy consent deletes the device's data, so the app falls back to its
            // unactivated first screen.
            device.Tap("Withdraw consent");
            device.WaitFor("your data on this device will be deleted");
            device.Tap("OK");
            device.WaitFor("This app is not activated yet");
        }

        [Fact]
        public void ResearchConsentReachesTheServerAndTheRemindersSwitchIsSaved()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server, reminders: true);
            OpenMore(device);

            // The title row opens the consent page; the switch number is not used here.
            device.Send("tap #" + SwitchRow(device, "Scientific research").row);
            device.WaitFor("# Scientific research");
            device.Tap("Withdraw consent");
            device.WaitFor("# More");
            // Consents is the server's record of consent changes, and its last item is the change
            // just made.
            Assert.False((bool)server.State["Consents"].Last()["Value"]);
            device.Send("tap #" + SwitchRow(device, "Scientific research").row);
            device.WaitFor("# Scientific research");
            device.Tap("I agree");
            device.WaitFor("# More");
            Assert.True((bool)server.State["Consents"].Last()["Value"]);

            // Activation turned reminders on, so the preference reads "true" before the switch is
            // toggled.
            Assert.Equal("true", Preference(device, "reminders"));
            device.Send("toggle #" + SwitchRow(device, "Reminders").toggle);
            device.WaitFor("switch: off");
            Assert.Equal("false", Preference(device, "reminders"));
        }

        [Fact]
        public void LogOutOfAPlanWithMobileAuthenticationBringsBackTheLogin()
        {
            // This seed turns on mobile authentication, so activation asks for a password first
            // and signing out leads to a login page.
            using var server = new CareServerSession(seed => seed["carePlan"]["mobileAuthenticationActive"] = true);
            using var device = ActivateWithPassword(server);
            OpenMore(device);

            device.Tap("Sign out");
            device.WaitFor("Do you want to sign out?");
            device.Tap("OK");
            // The login page is recognised by its Forgot password? link.
            device.WaitFor("Forgot password?");

            // Signing in again with the right password brings Home back over the Sign in page.
            JobFlows.SignIn(device, Password);
            JobFlows.Home(device);
        }

        [Fact]
        public void PayerCodeListsTheServersLicencesAndShowsTheRefusal()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server);
            OpenMore(device);

            device.Tap("Payer code");
            device.WaitFor("TRIAL-7F3K-2Q9M");
            device.Tap("Activate payer code");
            device.WaitFor("Enter your payer code.");
            device.Send("type #1 PAYER-1234");
            device.WaitFor("PAYER-1234");
            device.Tap("OK");
            device.WaitFor("The payer code could not be activated.");
            var patient = (string)server.State["Patients"][0]["Id"];
            // The code is refused by the server with status 422, and the app shows that as the
            // refusal message.
            Assert.EndsWith("-> 422", server.WaitForLine($"request: POST /api/1.0/patient/{patient}/license"));
        }

        [Fact]
        public void APlanWhoseOnlyLicenceHasLapsedStopsAtTheTrialEndedScreen()
        {
            // The seed's licence list is replaced with one trial licence, so activation ends at
            // the trial-ended screen instead of the trial notice that JobFlows.Onboard waits for.
            using var server = new CareServerSession(seed => seed["patient"]["licenses"] = JArray.Parse(
                "[{ 'license': 'TRIAL-OLD-0001', 'type': 'trial', 'activationDate': '2026-01-01T00:00:00Z', 'expirationDate': '2026-03-01T00:00:00Z' }]"));
            using var device = JobFlows.Register(server);
            // The onboarding steps are tapped here one by one, because Onboard would wait for a
            // trial notice that never comes.
            foreach (var (screen, button) in new[] { ("# Terms of use", "I agree"), ("# Privacy policy", "Next"), ("# Scientific research", "I agree"),
                ("# Your daily routine", "Next"), ("# How your dose changes", "Next"), ("# Reminders", "Not now"), ("# Your instructions", "Next") })
            {
                device.WaitFor(screen);
                device.Tap(button);
            }

            device.WaitFor("Your trial has ended");
            device.Tap("tap here");
            device.WaitFor("TRIAL-OLD-0001");
            // Going back from the licence list returns to the trial-ended screen, so it does not
            // let the user through.
            device.Send("back");
            device.WaitFor("Your trial has ended");
        }

        [Fact]
        public void ExportSendsTheEmailAndFormatAndAMalformedEmailSendsNothing()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server);
            OpenMore(device);

            device.Tap("Export data");
            device.WaitFor("# Export data");
            device.Type("email", "maria@");
            // An address with no domain keeps the Export button disabled, and nothing can be sent.
            device.WaitFor("Export (disabled)");
            device.Type("email", "maria@example.org");
            device.WaitFor("maria@example.org");
            device.Tap("Data file (CSV)");
            device.WaitFor("(o) Data file (CSV)");
            device.Tap("Export");
            device.WaitFor("Your data has been exported.");

            var export = (JObject)server.State["Exports"].Single();
            Assert.Equal("maria@example.org", (string)export["Email"]);
            // Export type 0 is what the server records when the CSV option was chosen.
            Assert.Equal(0, (int)export["ExportType"]);
        }

        [Fact]
        public void DeveloperSettingsMockTheDateRemoveEntriesAndRunTheInAppTest()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server);
            OpenDevelopers(device);

            device.Tap("Remove Entries");
            device.WaitFor("CARE_PLAN_ACTIVATION");
            device.Tap("CARE_PLAN_ACTIVATION");
            device.Send("show");
            Assert.DoesNotContain("CARE_PLAN_ACTIVATION", device.WaitFor("# Titration Entries"));
            device.Send("back");
            device.WaitFor("# Developers");

            device.Tap("Dummy error");
            device.WaitFor("Dummy Error");
            device.Tap("Login TEST");
            device.WaitFor("Forgot password?");
            device.Send("back");
            device.WaitFor("# Developers");

            // The server's clock moves with the phone's mock date, so the app's clock check agrees.
            var mocked = DateTime.Now.AddDays(2);
            // The server's clock is set before the phone's date, so the app's clock check after
            // resume finds the two in agreement.
            server.SetClock(mocked);
            device.Send($"date #{device.Number("date:")} {mocked:yyyy-MM-dd}");
            device.WaitFor(mocked.ToString("MMMM dd", CultureInfo.InvariantCulture));
            device.Tap("Save");
            device.WaitFor("# More");
            device.Tap("Home");
            // The document refresh requests are counted before resume, so the wait below only
            // returns on a newer one.
            int documents = server.CountLines("request: POST /api/1.0/mobileassets");
            SleepAndResume(device, mocked.ToString("dddd, MMMM d", CultureInfo.InvariantCulture));

            // Two days on, the home screen notes the missed entries once its refresh is done; the
            // in-app test shares the app's database, so it starts after that.
            device.WaitFor("Missed entries");
            server.WaitForLine("request: POST /api/1.0/mobileassets", documents);
            // Each missed-entries dialog is dismissed, and the screen is read again until none is
            // left.
            while (device.Screen.Contains("Missed entries"))
            {
                device.Tap("OK");
                device.Send("show");
                device.WaitFor("\n");
            }
            OpenDevelopers(device);
            device.Tap("Start Unit Testing");
            // The in-app test runs on the app's own database, which is why it only starts after
            // the refresh above has finished.
            Assert.Contains("Succeded: True", device.WaitFor("TestRulesEngine_AMH-2581.csv"));
        }

        [Fact]
        public void DeviceChecksShowTheirMessagesAndOpenTheDevicesSettings()
        {
            using var server = new CareServerSession();
            // No data folder is given; the flags make the device report no screen lock and battery
            // optimization turned on, so both checks show before identity confirmation.
            using var device = DeviceSession.Start(null, server.Invitation, "--no-screen-lock", "--battery-optimized");

            Assert.DoesNotContain("More information", device.WaitFor("needs a screen lock"));
            device.Tap("set a screen lock");
            device.WaitFor("# Security");
            device.Tap("Set screen lock");
            // The battery check comes next, with its own links (none left from the lock screen's).
            Assert.Contains("More information", device.WaitFor("Battery optimization may stop your reminders"));
            device.Tap("More information");
            device.WaitFor("# More");
            device.Send("back");
            device.WaitFor("Battery optimization");
            device.Tap("turn off battery optimization");
            device.WaitFor("always run in background?");
            device.Tap("Allow");
            device.WaitFor("Please confirm your identity");
        }

        [Fact]
        public void ClientChecksAndALostServerShowTheirMessages()
        {
            // The seed blocks client version 1.0, so the app shows the blocked message before
            // anything else.
            using var server = new CareServerSession(seed => seed["settings"]["clients"]["1.0"] = "blocked");
            using var device = DeviceSession.Start(null, server.Invitation);

            var blocked = device.WaitFor("This device has been blocked");
            Assert.Contains("user guide", blocked);
            Assert.Contains("contact customer service", blocked);

            // The restarted server keeps its state except for this change, and the device sees the
            // change on its next resume.
            server.Restart(state => state["Settings"]["Clients"]["1.0"] = "unsupported");
            SleepAndResume(device, "This device is not supported");
            device.Tap("Continue");
            device.WaitFor("Please confirm your identity");

            // Once the server is stopped, the resume check cannot reach it.
            server.Stop();
            SleepAndResume(device, "The app could not reach the server");
        }

        [Fact]
        public void CarePlanChecksShowTheirMessagesAndALinkToAnotherServerOffersTheSwitch()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server, reminders: false);

            // A plan deactivated for this reason gives the clinic-stopped message.
            server.Restart(state => { var plan = Plan(state); plan["status"] = "inactive"; plan["reasonEnded"] = "admin_deactivated_clinic"; });
            SleepAndResume(device, "Your clinic has stopped using this app");

            server.Restart(state => { var plan = Plan(state); plan["status"] = "active"; plan["expires"] = "2026-01-01T00:00:00Z"; });
            SleepAndResume(device, "Your dose plan has expired");
            // The plan's phone number is a link, and the device reports the tel: address it
            // opened.
            device.Tap("+1 555 010 9000");
            device.WaitFor("opened tel:+1 555 010 9000");

            // The clinic's newer plan: its summary, then the home screen of the new plan.
            server.Restart(state =>
            {
                // The copy has a new id, is pending, has a 14-unit starting dose and no
                // activation, so the app treats it as a newer plan to take up.
                var plan = (JObject)Plan(state).DeepClone();
                plan["id"] = "cp-newer";
                plan["status"] = "pending";
                plan["expires"] = DateTime.UtcNow.AddDays(180).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                plan["details"]["startingDose"] = 14;
                plan.Remove("activated");
                ((JArray)state["Patients"][0]["CarePlans"]).Add(plan);
            });
            Assert.Contains("14units", SleepAndResume(device, "# Your instructions"));
            device.Tap("Next");
            device.WaitFor("# My Dose Coach");
            // After Next the added plan, now the last in the list, is active on the server.
            Assert.Equal("active", (string)Plan(server.State)["status"]);

            // Opening a second server's invitation on an activated device asks first whether to
            // delete the local data.
            using var other = new CareServerSession();
            device.Send("open " + other.Invitation);
            device.WaitFor("deletes all data stored on this device");
            device.Tap("OK");
            device.WaitFor("Please confirm your identity");
        }

        [Fact]
        public void ResumeRefreshesStatusAndDocumentsAndKeepsARecentLogin()
        {
            using var server = new CareServerSession(seed => seed["carePlan"]["mobileAuthenticationActive"] = true);
            using var device = ActivateWithPassword(server);

            // The counts are taken before sleeping, so each wait below only returns on a request
            // made after resume.
            int checks = server.CountLines("request: GET /api/1.0/patient/");
            int documents = server.CountLines("request: POST /api/1.0/mobileassets");
            device.Send("sleep");
            device.Send("resume");
            server.WaitForLine("request: GET /api/1.0/patient/", checks);
            server.WaitForLine("request: POST /api/1.0/mobileassets", documents);
            device.Send("show");
            // The login was recent, so resume goes back to the home screen without the sign-in
            // page.
            Assert.DoesNotContain("Forgot password?", device.WaitFor("# My Dose Coach"));
        }

        [Fact]
        public void TheMedicationsBrandPicksItsTheme()
        {
            using var server = new CareServerSession(seed => seed["carePlan"]["details"]["medication"]["brandName"] = "Toujeo Max SoloStar");
            using var device = JobFlows.ActivateToHome(server);

            device.Send("show");
            device.WaitFor("Toujeo Max SoloStar");
            // The theme preference holds the product enum's number, which is stored as a string.
            Assert.Equal(((int)LocalDb.ProductType.Toujeo).ToString(), Preference(device, "currentTheme"));
        }
    }
}
