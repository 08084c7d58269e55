// Stands in for Plugin.Fingerprint CrossFingerprint: the stand-in device has no biometric sensor.
// Current can be replaced only by code (a test's own call); no setting, variable or file does it.
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; set; } = new NoSensorFingerprint();
    }
}
