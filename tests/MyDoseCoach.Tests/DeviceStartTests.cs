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

            device.Tap("More information");
            var more = device.WaitFor("# More");
            Assert.Contains("Terms of use", more);
            Assert.Contains("Privacy policy", more);
        }
    }
}
