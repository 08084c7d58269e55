using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MyDoseCoach.Tests
{
    /// <summary>
    /// The home jobs through the device: readings, doses, the dose suggestion, the tabs,
    /// reminders and sync. The sample plan allows readings 04:00-10:00 and doses 18:00-24:00, so
    /// the tests move the app's clock with the mock date of DeveloperSettings, days after the
    /// activation, and the server's clock along with it (else the app reports a wrong time).
    /// </summary>
    public class HomeJobTests
    {
        static readonly CultureInfo En = CultureInfo.InvariantCulture;

        // The day after the activation: its morning is a reading time, its evening a dose time.
        static readonly DateTime Day1 = DateTime.Today.AddDays(1);

        [Fact]
        public void HomeScreenShowsTodayTilesReminderAndTabs()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server);

            var home = MoveClock(server, device, Day1.AddHours(7.5));
            Assert.Contains(Day1.ToString("dddd, MMMM d", En), home);
            Assert.Contains("Fasting blood sugar", home);
            Assert.Contains("Insulin Glargine U-100", home);
            Assert.Contains("Enter your fasting blood sugar", home);

            device.Tap("History");
            device.WaitFor("Dose plan activated on");
            device.Tap("More");
            device.WaitFor("Reminders");
            device.Tap("Home");
            device.WaitFor("# My Dose Coach");

            // At dose time the reminder gives the current recommendation: the starting dose.
            home = MoveClock(server, device, Day1.AddHours(21).AddMinutes(10));
            if (home.Contains("# New dose suggestion"))
            {
                device.Tap("No");
                home = device.WaitFor("Your dose is");
            }
            Assert.Contains("Your dose is 10 units", home);
        }

        [Fact]
        public void InstructionsShowThePlansTimesAndInstructions()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server);

            device.Tap("Instructions");
            // The times are formatted with the culture's (narrow) space before AM/PM.
            var instructions = device.WaitFor("Take your insulin at:\n9:00");
            Assert.Contains("Check your fasting blood sugar every morning before breakfast.", instructions);
            Assert.Contains("Check your fasting blood sugar at:\n7:00", instructions);
        }

        [Fact]
        public void FastingReadingIsCheckedSavedEditedAndSynced()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server);
            MoveClock(server, device, Day1.AddHours(7.5));

            TapTile(device, "Fasting blood sugar");
            var page = device.WaitFor("Target range:");
            // The mg/dL plan's range is shown as it is, not multiplied by 18.
            Assert.Contains("Target range: 80 mg/dL - 130 mg/dL", page);

            device.Send($"type #{device.Number(" : ")} 900");
            device.WaitFor("Reading out of range");
            device.Tap("OK");
            device.WaitFor("Target range:");

            EnterValue(device, "60");
            device.Tap("Save");
            device.WaitFor("which is a low blood sugar");
            device.Tap("No");
            device.WaitFor("Target range:");

            EnterValue(device, "120");
            device.Tap("Save");
            device.WaitFor("\n  120\n");
            var reading = WaitForObservation(server, "FBGL", 120);
            // Its times reach the server as the instants entered, in any zone (TZ=Asia/Kolkata too).
            foreach (var time in new[] { "effective", "recorded" })
                Assert.InRange(DateTimeOffset.Parse((string)reading["Body"][time], En) - new DateTimeOffset(Day1.AddHours(7.5)), TimeSpan.Zero, TimeSpan.FromMinutes(5));

            TapTile(device, "Fasting blood sugar");
            device.WaitFor("Change reading");
            device.Tap("Change reading");
            device.WaitFor("Target range:");
            EnterValue(device, "140");
            device.Tap("Save");
            device.WaitFor("\n  140\n");
            var edited = WaitForObservation(server, "FBGL", 140);
            Assert.Equal((string)reading["DeviceDataId"], (string)edited["DeviceDataId"]);
            Assert.Single(Observations(server, "FBGL"));
        }

        [Fact]
        public void ReadingWindowStaysOnItsDayWhenTheDoseWindowStartsTheDayBefore()
        {
            // A 01:00 dose has its window from 22:00 the day before; the 07:00 reading keeps its day.
            using var server = new CareServerSession(seed => seed["carePlan"]["details"]["dailyDoseTime"] = 3600);
            using var device = JobFlows.ActivateToHome(server);

            var home = MoveClock(server, device, Day1.AddHours(7.5));
            Assert.Contains("Enter your fasting blood sugar", home);
        }

        [Fact]
        public void ReadingEnteredWhileTheServerIsDownIsSentOnResume()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server);
            MoveClock(server, device, Day1.AddHours(7.5));

            server.Stop();
            TapTile(device, "Fasting blood sugar");
            device.WaitFor("Target range:");
            EnterValue(device, "120");
            device.Tap("Save");
            device.WaitFor("The app could not reach the server.");

            server.Restart(state => { });
            Assert.Empty(Observations(server, "FBGL"));
            device.Send("sleep");
            device.Send("resume");
            device.WaitFor("\n  120\n");
            WaitForObservation(server, "FBGL", 120);
        }

        [Fact]
        public void LowBloodSugarDaysBackIsSavedAndInHistory()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server);
            MoveClock(server, device, Day1.AddHours(12));

            device.Tap("Low blood sugar");
            device.WaitFor("A low blood sugar is below 69 mg/dL.");
            device.Send($"type #{device.Number(" : ")} 90");
            device.WaitFor("Reading out of range");
            device.Tap("OK");
            device.WaitFor("A low blood sugar is below");

            // A day inside the window takes any time, also one later in the day than now.
            var day = Day1.AddDays(-3);
            device.Send($"type #{device.Number(" : ")} 55");
            device.WaitFor("--- date dialog ---");
            device.Send($"date #{ItemAfter(device, "--- date dialog ---")} {day:yyyy-MM-dd}");
            device.WaitFor("--- time dialog ---");
            device.Send($"time #{ItemAfter(device, "--- time dialog ---")} 18:45");
            device.WaitFor(":45 PM");
            device.Tap("Save");
            device.WaitFor("which is a low blood sugar");
            device.Tap("Yes");
            device.WaitFor("Call your healthcare provider");
            device.Tap("Cancel");
            device.WaitFor("# My Dose Coach");
            var low = WaitForObservation(server, "BGL", 55);
            Assert.Equal(1, (int)low["Body"]["meta"]["hypo"]);

            device.Tap("History");
            var history = device.WaitFor("55 mg/dL Low blood sugar");
            Assert.Contains(day.ToString("ddd, MMMM d", En) + "\n", history);
        }

        [Fact]
        public void UnsafeDoseWarnsAndASecondOneDeactivatesThePlan()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server);

            // A safe dose other than the suggestion offers a new baseline.
            OpenInsulinPage(server, device, Day1);
            EnterValue(device, "12");
            device.Tap("Save");
            var offer = device.WaitFor("Cancel");
            Assert.Contains("12", offer);
            device.Send("back");
            device.WaitFor("Save");

            EnterValue(device, "25");
            device.Tap("Save");
            device.WaitFor("Are you sure you took 25 units?");
            device.Tap("OK");
            device.WaitFor("A dose of 25 units is outside the limits of your dose plan.");
            device.Tap("OK");
            device.WaitFor("\n  25\n");
            WaitForObservation(server, "DOSE", 25);

            OpenInsulinPage(server, device, Day1.AddDays(1));
            EnterValue(device, "26");
            device.Tap("Save");
            device.WaitFor("Are you sure you took 26 units?");
            device.Tap("OK");
            device.WaitFor("More information");
            WaitForObservation(server, "DOSE", 26);
            var plan = WaitFor(() => server.State["Patients"][0]["CarePlans"].Last(), p => (string)p["status"] == "inactive");
            Assert.False(string.IsNullOrEmpty((string)plan["reasonEnded"]));
        }

        [Fact]
        public void AdherentReadingsGiveANewDoseThatConfirmingMakesCurrent()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server);

            // The starting dose is the first suggestion; taking it confirms it.
            OpenInsulinPage(server, device, Day1);
            Assert.Contains("Your suggested dose is 10 units", device.Screen);
            EnterValue(device, "10");
            device.Tap("Save");
            device.WaitFor("# My Dose Coach");

            foreach (var (day, value) in new[] { (Day1.AddDays(1), "150"), (Day1.AddDays(2), "160") })
            {
                MoveClock(server, device, day.AddHours(7.5));
                TapTile(device, "Fasting blood sugar");
                device.WaitFor("Target range:");
                EnterValue(device, value);
                device.Tap("Save");
                device.WaitFor($"\n  {value}\n");
            }

            // The period (3 titration days after the confirmation) ends on day 4: mean 155 mg/dL
            // lies in the 131 range, +2 units.
            var suggestion = MoveClock(server, device, Day1.AddDays(3).AddHours(21).AddMinutes(10));
            Assert.Contains("New dose 12 units", suggestion);
            Assert.Contains("Previous dose: 10 units", suggestion);
            device.Tap("Confirm");
            device.WaitFor("Your suggested dose is 12 units");
            EnterValue(device, "12");
            device.Tap("Save");
            device.WaitFor("\n  12\n");
            WaitForObservation(server, "DOSE", 12);
            WaitForObservation(server, "DOSE_SUGGESTION", 12);

            device.Tap("History");
            var history = device.WaitFor("Suggested");
            Assert.Contains("Taken", history);
            Assert.Contains("160 mg/dL", history);
        }

        [Fact]
        public void RemindersFireAtTheirTimesAndStopWhenTurnedOff()
        {
            // Reminders run on the phone's real clock: the plan's times are set just ahead of now.
            var now = DateTime.Now;
            var reading = now.AddSeconds(100);
            var dose = now.AddSeconds(160);
            if (dose.Date != now.Date)
                return; // too close to midnight for one day's reminders
            using var server = new CareServerSession(seed =>
            {
                seed["carePlan"]["details"]["dailyReadingTime"] = (int)reading.TimeOfDay.TotalSeconds;
                seed["carePlan"]["details"]["dailyDoseTime"] = (int)dose.TimeOfDay.TotalSeconds;
            });
            using var device = JobFlows.ActivateToHome(server);

            device.WaitFor("[notification] My Dose Coach: Time to check your fasting blood sugar.", TimeSpan.FromSeconds(170));
            Assert.True(DateTime.Now >= reading.AddSeconds(-1));

            device.Tap("More");
            device.WaitFor("Reminders");
            device.Send($"toggle #{ItemAfter(device, "  Reminders")}");
            device.WaitFor("Reminders");
            Thread.Sleep(dose - DateTime.Now + TimeSpan.FromSeconds(5));
            device.Send("show");
            Assert.DoesNotContain("Time to take your insulin dose.", device.WaitFor("Reminders"));
        }

        // ---- steps ----

        /// <summary>
        /// Sets the app's clock to <paramref name="at"/> in DeveloperSettings (the server's clock
        /// along with it), goes Home and returns the home screen, or the dose suggestion the
        /// engine shows; alerts shown on the way (missed entries) are closed with OK.
        /// </summary>
        static string MoveClock(CareServerSession server, DeviceSession device, DateTime at)
        {
            Thread.Sleep(2000);
            device.Tap("More");
            device.WaitFor("Developers");
            device.Tap("Developers");
            device.WaitFor("Mock Dates");
            device.Send($"date #{device.Number("date:")} {at:yyyy-MM-dd}");
            device.Send($"time #{device.Number("time:")} {at:HH:mm}");
            // The picker may already show that date or time, and then prints nothing new.
            device.Send("show");
            Assert.Contains(at.ToString("MMMM dd", En), device.WaitFor("time: " + at.ToString("HH:mm", En)));
            server.SetClock(at);
            device.Tap("Save");
            device.WaitFor("# More");
            device.Tap("Home");
            return JobFlows.Home(device, false, screen =>
            {
                if (screen.Contains("The date or time on your device is wrong"))
                {
                    // An answer sent before the server's clock moved: reopening checks again.
                    device.Send("sleep");
                    device.Send("resume");
                    return true;
                }
                if (!screen.Contains("# My Dose Coach") && screen.Contains(") OK"))
                {
                    device.Tap("OK");
                    return true;
                }
                return false;
            });
        }

        /// <summary>At 21:10 of the day: the insulin page, through the suggestion if one shows.</summary>
        static void OpenInsulinPage(CareServerSession server, DeviceSession device, DateTime day)
        {
            var screen = MoveClock(server, device, day.AddHours(21).AddMinutes(10));
            if (screen.Contains("# New dose suggestion"))
                device.Tap("Confirm");
            else
            {
                TapTile(device, "Insulin Glargine U-100");
                if (WaitFor(() => device.Screen, x => x.Contains("I took") || x.Contains("# New dose suggestion")).Contains("# New dose suggestion"))
                    device.Tap("Confirm");
            }
            device.WaitFor("I took");
        }

        /// <summary>Types a value; the reading's date and time dialogs that follow are closed.</summary>
        static void EnterValue(DeviceSession device, string value)
        {
            device.Send($"type #{device.Number(" : ")} {value}");
            device.WaitFor("--- date dialog ---");
            device.Send("back");
            device.WaitFor("--- time dialog ---");
            device.Send("back");
            device.WaitFor("Save");
        }

        /// <summary>Taps the home screen's tile titled <paramref name="title"/>.</summary>
        static void TapTile(DeviceSession device, string title)
        {
            var match = System.Text.RegularExpressions.Regex.Match(device.Screen, @"\(#(\d+)\) \[tap\]\n  " + System.Text.RegularExpressions.Regex.Escape(title));
            if (!match.Success)
                throw new InvalidOperationException("no tile \"" + title + "\" on the screen:\n" + device.Screen);
            device.Send("tap #" + match.Groups[1].Value);
        }

        /// <summary>The number of the first item after the screen line <paramref name="line"/>.</summary>
        static int ItemAfter(DeviceSession device, string line)
        {
            var match = System.Text.RegularExpressions.Regex.Match(device.Screen, System.Text.RegularExpressions.Regex.Escape(line) + @"\n[^\n]*?[\(\[]#(\d+)[\)\]]");
            if (!match.Success)
                throw new InvalidOperationException("nothing after \"" + line + "\" on the screen:\n" + device.Screen);
            return int.Parse(match.Groups[1].Value);
        }

        static JObject[] Observations(CareServerSession server, string category) =>
            server.State["Observations"].Cast<JObject>().Where(o => (string)o["Body"]["category"] == category).ToArray();

        static JObject WaitForObservation(CareServerSession server, string category, double value) =>
            WaitFor(() => Observations(server, category).FirstOrDefault(o => (double)o["Body"]["value"] == value), o => o != null);

        static T WaitFor<T>(Func<T> read, Func<T, bool> done)
        {
            var until = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                var value = read();
                if (done(value))
                    return value;
                if (DateTime.UtcNow > until)
                    throw new TimeoutException("the server did not get it: " + value);
                Thread.Sleep(500);
            }
        }
    }
}
