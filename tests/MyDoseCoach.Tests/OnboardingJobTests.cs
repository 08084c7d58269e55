/*
 * End-to-end onboarding tests. Each test starts a care-server session and a scripted phone, moves
 * through screens by waiting for shown text and then tapping, typing or sending commands, and
 * finally checks the state the server recorded. Repeated screen sequences go through JobFlows
 * helpers. Tests that need an app restart share one phone folder per test instance:
 * RestartActivated starts the app on it twice in turn, and Dispose deletes it. SignsIn checks a
 * password against the server's HTTP login directly, without the app.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MyDoseCoach.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own GUID-named
    /// phoneFolder, and Dispose runs after each test.
    /// </summary>
    public class OnboardingJobTests : IDisposable
    {
        // The data folder of a phone that a test starts more than once.
        readonly string phoneFolder = Path.Combine(Path.GetTempPath(), "mydosecoach-test-device-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The existence check lets tests that never used phoneFolder skip the delete. The
            // recursive flag removes whatever the app sessions left inside the folder.
            if (Directory.Exists(phoneFolder))
                Directory.Delete(phoneFolder, true);
        }

        [Fact]
        public void RegisterFromInvitationStoresThePlanAndActivatesIt()
        {
            // With using var, disposal runs in reverse order, so the device session ends before
            // the server session.
            using var server = new CareServerSession();
            // Start is called without a folder, so this phone's data is kept apart from
            // phoneFolder.
            using var device = DeviceSession.Start();
            // The test waits for the not-activated screen before sending the invitation, so the
            // app is ready to take the link.
            device.WaitFor("This app is not activated yet");
            device.Send("open " + server.Invitation);

            // A wrong date of birth is refused with the app's message; corrected, the same link goes on.
            JobFlows.ConfirmIdentity(device, "Maria", "Lopez", "1961-04-21");
            // The first attempt gave a day of birth that does not match the patient's, so the
            // server refuses it.
            device.WaitFor("Your details could not be confirmed. Please check them and try again.");
            device.Tap("OK");
            device.WaitFor("Please confirm your identity");
            // Number("date:") looks up the numeric handle of the date field, which the date
            // command needs in order to address that field.
            device.Send($"date #{device.Number("date:")} 1961-04-12");
            device.WaitFor("date: Apr 12, 1961");
            device.Tap("Submit");
            // Onboard runs the remaining wizard screens up to the home screen.
            JobFlows.Onboard(device);

            // WaitFor returns the screen text it matched, so the home screen can be searched for
            // the plan's medicine.
            var home = device.WaitFor("Fasting blood sugar");
            Assert.Contains("Insulin Glargine U-100", home);
            // Last() takes the care plan most recently added to the first patient in the server's
            // state.
            var plan = server.State["Patients"][0]["CarePlans"].Last();
            Assert.Equal("active", (string)plan["status"]);

            // The used link, opened on another phone, shows TOKEN_CONSUMED's message.
            using var other = JobFlows.Register(server);
            other.WaitFor("This link has already been used.");
        }

        [Fact]
        public void TermsPrivacyAndResearchDocumentsAreShownInTurnAndTheChoiceReachesTheServer()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.Register(server);

            // The terms screen must also contain the licence heading.
            Assert.Contains("End user licence agreement", device.WaitFor("# Terms of use"));
            device.Tap("I agree");
            device.WaitFor("# Privacy policy");
            device.Tap("Next");
            device.WaitFor("# Scientific research");
            // Declining research still moves on to the routine screen.
            device.Tap("I do not agree");
            device.WaitFor("# Your daily routine");

            // Single() fails unless exactly one consent was recorded, so a duplicate submission
            // would also fail the test.
            Assert.False((bool)server.State["Consents"].Single()["Value"]);
        }

        [Fact]
        public void APlanWithoutResearchDocumentAsksYesOrNo()
        {
            using var server = new CareServerSession(seed => seed["carePlan"]["showScientificResearchPrivacyDocument"] = false);
            using var device = JobFlows.Register(server);
            device.WaitFor("# Terms of use");
            device.Tap("I agree");
            device.WaitFor("# Privacy policy");
            device.Tap("Next");

            device.WaitFor("May your anonymous data be used for scientific research?");
            device.Tap("I agree");
            device.WaitFor("# Your daily routine");

            Assert.True((bool)server.State["Consents"].Single()["Value"]);
        }

        [Fact]
        public void WizardActivatesThePlanAndSchedulesTheChosenReminders()
        {
            // The morning reading is due half a minute after the test starts, so its reminder comes while it runs.
            int readingTime = (int)(DateTime.Now.TimeOfDay.TotalSeconds + 30) % 86400;
            // dailyReadingTime is in seconds after midnight. For example, a start at 86390 s gives
            // (86390+30)%86400 = 20, which is just after midnight.
            using var server = new CareServerSession(seed => seed["carePlan"]["details"]["dailyReadingTime"] = readingTime);
            using var device = JobFlows.ActivateToHome(server, reminders: true);

            var plan = server.State["Patients"][0]["CarePlans"].Last();
            Assert.Equal("active", (string)plan["status"]);
            // The zone offset is sent in hours and minutes, e.g. +05:30.
            Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d[+-]\d\d:\d\d$", (string)plan["activated"]);
            // The 60-second timeout covers the 30-second lead plus the time the reminder takes to
            // arrive.
            device.WaitFor("[notification] My Dose Coach: Time to check your fasting blood sugar.", TimeSpan.FromSeconds(60));
        }

        [Fact]
        public void ATemporaryFirstPasswordIsReplacedAndTheNewOneLogsIn()
        {
            // MobileAuthentication adds a password step to the flow, and the new account starts
            // with a temporary password.
            using var server = new CareServerSession(MobileAuthentication);
            using var device = JobFlows.Register(server);

            JobFlows.SetPassword(device, "Secret#2024");
            device.WaitFor("# Terms of use");

            // After SetPassword, the first account's Temporary flag must be false on the server.
            Assert.False((bool)server.State["Accounts"][0]["Temporary"]);
            Assert.True(SignsIn(server, "Secret#2024"));
        }

        [Fact]
        public void LoginAtStartRefusesAWrongPasswordAndOpensHomeWithTheRightOne()
        {
            using var server = new CareServerSession(MobileAuthentication);
            // The returned session is a second start of an already activated app, so it must open
            // on sign-in.
            using var device = RestartActivated(server, "Secret#2024");

            var signIn = device.WaitFor("Sign in");
            Assert.Contains("Forgot password?", signIn);
            // A phone with no biometric sensor gets no fingerprint button.
            Assert.DoesNotContain("[button", signIn);
            // A wrong password brings up an error dialog, and Cancel returns to the sign-in
            // screen.
            JobFlows.SignIn(device, "Wrong#2024");
            device.WaitFor("The password is not correct.");
            device.Tap("Cancel");
            device.WaitFor("Sign in");
            JobFlows.SignIn(device, "Secret#2024");
            device.WaitFor("# My Dose Coach");
        }

        [Fact]
        public void AForgottenPasswordIsResetFromTheLinkTheServerSends()
        {
            using var server = new CareServerSession(MobileAuthentication);
            using var device = RestartActivated(server, "Secret#2024");

            device.WaitFor("Sign in");
            device.Tap("Forgot password?");
            device.WaitFor("Do you want to reset your password?");
            device.Tap("OK");
            device.WaitFor("A password reset request has been sent.");
            device.Tap("OK");
            // WaitForLine blocks until the server prints a line containing the prefix. Substring
            // then drops the prefix, leaving only the link.
            string link = server.WaitForLine("password reset: ").Substring("password reset: ".Length);

            // The patient leaves the app for the mail and taps the link there.
            device.Send("sleep");
            device.Send("open " + link);
            device.WaitFor("Your password has been reset. Please sign in with the temporary password you received.");
            device.Tap("OK");
            device.WaitFor("Sign in");
            // The temporary password is the last space-separated word of the server's line.
            JobFlows.SignIn(device, server.WaitForLine("temporary password: ").Split(' ').Last());
            // After a reset only the temporary password is set, so a new password must be chosen
            // before home opens.
            JobFlows.SetPassword(device, "Newer#2025");
            device.WaitFor("# My Dose Coach");

            // The old password must no longer sign in after the reset.
            Assert.False(SignsIn(server, "Secret#2024"));
            Assert.True(SignsIn(server, "Newer#2025"));
        }

        [Fact]
        public void ChangePasswordFromMoreChecksTheCurrentOne()
        {
            using var server = new CareServerSession(MobileAuthentication);
            using var device = JobFlows.Register(server);
            JobFlows.SetPassword(device, "Secret#2024");
            JobFlows.Onboard(device);

            device.Tap("More");
            device.WaitFor("# More");
            device.Tap("Reset password");
            device.WaitFor("Enter your current password and a new password.");
            // After each Type, the test waits for the masked echo, so every field has taken its
            // input before the next one is filled.
            device.Type("Current password:", "Wrong#2024");
            device.WaitFor("Current password: *");
            device.Type("New password:", "Newer#2025");
            device.WaitFor("New password: *");
            device.Type("Confirm new password:", "Newer#2025");
            device.WaitFor("Confirm new password: *");
            device.Tap("Change password");
            device.WaitFor("The password is not correct.");
            device.Tap("Cancel");
            device.WaitFor("# Change password");
            // Only the current password is typed again, so the test shows that the new-password
            // fields keep their values after the error dialog.
            device.Type("Current password:", "Secret#2024");
            device.Tap("Change password");
            device.WaitFor("Your password has been changed.");
            device.Tap("OK");
            device.WaitFor("# More");

            Assert.True(SignsIn(server, "Newer#2025"));
        }

        /// <summary>
        /// This seed mutator is passed to CareServerSession to turn on mobile authentication in the
        /// care plan.
        /// </summary>
        static void MobileAuthentication(JObject seed) => seed["carePlan"]["mobileAuthenticationActive"] = true;

        /// <summary>
        /// Registers and activates a plan with mobile authentication on the test's phone, then
        /// starts the app again on that phone.
        /// </summary>
        DeviceSession RestartActivated(CareServerSession server, string password)
        {
            // The first session is disposed when the block ends, before the second start, so the
            // two never run on phoneFolder together.
            using (var first = DeviceSession.Start(phoneFolder))
            {
                first.WaitFor("This app is not activated yet");
                first.Send("open " + server.Invitation);
                // The correct birth date is given here, so identity is confirmed on the first try.
                JobFlows.ConfirmIdentity(first, "Maria", "Lopez", "1961-04-12");
                JobFlows.SetPassword(first, password);
                JobFlows.Onboard(first);
            }
            // The caller owns the returned session and must dispose it.
            return DeviceSession.Start(phoneFolder);
        }

        /// <summary>Whether the server's login takes the patient's user with this password.</summary>
        static bool SignsIn(CareServerSession server, string password)
        {
            using var client = new HttpClient();
            // The username comes from the first account recorded by the server.
            var body = new JObject(new JProperty("username", (string)server.State["Accounts"][0]["User"]), new JProperty("password", password));
            // Result blocks until the response arrives. The port comes from the server session.
            var response = client.PostAsync($"https://localhost:{server.Port}/api/1.0/authenticate/userpass", new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result;
            // Any non-success status, such as a refused login, returns false.
            return response.IsSuccessStatusCode;
        }
    }
}
