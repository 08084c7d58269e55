// Stands in for Plugin.Fingerprint's platform implementation, on a device with no biometric sensor:
// nothing is available and every authentication fails.
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    sealed class NoSensorFingerprint : IFingerprint
    {
        const string NoSensorMessage = "This device has no biometric sensor.";

        public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false)
        {
            return Task.FromResult(FingerprintAvailability.NoSensor);
        }

        public Task<AuthenticationType> GetAuthenticationTypeAsync()
        {
            return Task.FromResult(AuthenticationType.None);
        }

        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
        {
            return Task.FromResult(new FingerprintAuthenticationResult { Authenticated = false, ErrorMessage = NoSensorMessage });
        }
    }
}
