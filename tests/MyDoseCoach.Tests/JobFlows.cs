using System;
using System.Threading;

namespace MyDoseCoach.Tests
{
    /// <summary>
    /// The steps a user takes that several job tests start from.
    /// </summary>
    public static class JobFlows
    {
        /// <summary>
        /// Opens the server's invitation on a fresh device, once the app has shown its first
        /// screen, and confirms the identity given.
        /// </summary>
        public static DeviceSession Register(CareServerSession server, string firstName = "Maria", string lastName = "Lopez", string dob = "1961-04-12")
        {
            var device = DeviceSession.Start();
            device.WaitFor("This app is not activated yet");
            device.Send("open " + server.Invitation);
            ConfirmIdentity(device, firstName, lastName, dob);
            return device;
        }

        public static void ConfirmIdentity(DeviceSession device, string firstName, string lastName, string dob)
        {
            device.WaitFor("Please confirm your identity");
            device.Type("First name", firstName);
            device.WaitFor("First name: " + firstName);
            device.Type("Last name", lastName);
            device.WaitFor("Last name: " + lastName);
            device.Send($"date #{device.Number("date:")} {dob}");
            device.WaitFor("date: " + System.DateTime.Parse(dob).ToString("MMM d, yyyy", System.Globalization.CultureInfo.InvariantCulture));
            device.Tap("Submit");
        }

        /// <summary>
        /// The password a plan with mobile authentication asks for after its temporary first login.
        /// </summary>
        public static void SetPassword(DeviceSession device, string password)
        {
            device.WaitFor("# Set password");
            device.Type("New password:", password);
            device.WaitFor("New password: *");
            device.Type("Confirm new password:", password);
            device.WaitFor("Confirm new password: *");
            device.Tap("Set password");
        }

        /// <summary>The Sign in page of a plan with mobile authentication.</summary>
        public static void SignIn(DeviceSession device, string password)
        {
            device.Type("Password:", password);
            device.WaitFor("Password: *");
            device.Tap("Sign in");
        }

        /// <summary>
        /// From a confirmed identity through the terms, privacy, research consent and the
        /// onboarding wizard to the home screen of the activated plan.
        /// </summary>
        public static void Onboard(DeviceSession device, bool reminders = true)
        {
            device.WaitFor("# Terms of use");
            device.Tap("I agree");
            device.WaitFor("# Privacy policy");
            device.Tap("Next");
            device.WaitFor("# Scientific research");
            device.Tap("I agree");
            device.WaitFor("# Your daily routine");
            device.Tap("Next");
            device.WaitFor("# How your dose changes");
            device.Tap("Next");
            device.WaitFor("# Reminders");
            if (reminders)
            {
                device.Tap("Turn on reminders");
                device.WaitFor("Confirm");
                device.Tap("Confirm");
            }
            else
            {
                device.Tap("Not now");
            }
            device.WaitFor("# Your instructions");
            device.Tap("Next");
            // The sample seed's trial licence is announced once at activation.
            device.WaitFor("Your trial ends in");
            device.Tap("OK");
            Home(device);
        }

        /// <summary>
        /// Waits until the home screen is idle and unchanged for two seconds. In the dose window
        /// (three hours either side of the dose time) home offers the unconfirmed dose at once:
        /// the patient puts it off with "No", or with <paramref name="putOffDose"/> false the offer
        /// is returned. <paramref name="answer"/> may deal with any other screen, saying if it did.
        /// </summary>
        public static string Home(DeviceSession device, bool putOffDose = true, Func<string, bool> answer = null)
        {
            var until = DateTime.UtcNow.AddSeconds(90);
            string last = null;
            while (DateTime.UtcNow < until)
            {
                Thread.Sleep(2000);
                string screen = device.Screen;
                if (screen.Contains("# New dose suggestion"))
                {
                    if (!putOffDose)
                        return screen;
                    device.Tap("No");
                    last = null;
                }
                else if (answer != null && answer(screen))
                    last = null;
                else if (screen.Contains("# My Dose Coach") && !screen.Contains("[busy]") && screen == last)
                    return screen;
                else
                    last = screen;
            }
            throw new TimeoutException("no home screen:\n" + device.Screen);
        }

        public static DeviceSession ActivateToHome(CareServerSession server, bool reminders = true)
        {
            var device = Register(server);
            Onboard(device, reminders);
            return device;
        }
    }
}
