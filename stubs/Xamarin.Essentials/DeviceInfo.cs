// Stands in for Xamarin.Essentials DeviceInfo, DevicePlatform, DeviceIdiom and DeviceType: the fixed
// facts of the stand-in device, a virtual Android phone.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Fixed values of one virtual Android 11 phone; unlike Xamarin.Essentials, DevicePlatform and
    /// DeviceIdiom offer only Android and Phone, and DeviceType lacks Unknown.
    /// </summary>
    public static class DeviceInfo
    {
        public static string Model => "MyDoseCoach stand-in phone";

        public static string Manufacturer => "Stand-in";

        public static string Name => "stand-in device";

        public static string VersionString => "11";

        public static Version Version => new Version(11, 0);

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public readonly struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString() => name ?? string.Empty;
    }

    public readonly struct DeviceIdiom
    {
        readonly string name;

        DeviceIdiom(string name)
        {
            this.name = name;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public override string ToString() => name ?? string.Empty;
    }

    public enum DeviceType
    {
        Physical,
        Virtual
    }
}
