using System.Linq;
using Xunit;

namespace MyDoseCoach.Tests
{
    public class OnboardingJobTests
    {
        [Fact]
        public void RegisterFromInvitationStoresThePlanAndActivatesIt()
        {
            using var server = new CareServerSession();
            using var device = JobFlows.ActivateToHome(server);

            var home = device.WaitFor("Fasting blood sugar");
            Assert.Contains("Insulin Glargine U-100", home);
            var plan = server.State["Patients"][0]["CarePlans"].Last();
            Assert.Equal("active", (string)plan["status"]);
        }
    }
}
