/*
 * Starts a device on a new temporary data folder, waits for the not-activated message, checks that
 * the database key is absent from the plain preferences file, then opens the More information page
 * and checks its two links.
 */
using System.IO;
using Xunit;

namespace MyDoseCoach.Tests
{
    public class DeviceStartTests
    {
        [Fact]
        public void FreshDeviceShowsTheActivationMessageAndItsMoreInformationPage()
        {
            using var device = DeviceSession.Start();

            device.WaitFor("This app is not activated yet. Please ask your healthcare provider for an activation link.");
            // The database's key is in the secure storage, not among the plain preferences.
            string preferences = Path.Combine(device.DataFolder, "shared_prefs", "xamarin.essentials.xml");
            Assert.False(File.Exists(preferences) && File.ReadAllText(preferences).Contains("DbKey"));

            device.Tap("More information");
            // Only screens printed after the tap can match here.
            var more = device.WaitFor("# More");
            Assert.Contains("Terms of use", more);
            Assert.Contains("Privacy policy", more);
        }
    }
}
