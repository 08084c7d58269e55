/*
 * Models one analytics event using the field names of Amplitude's HTTP API, serialized through
 * Newtonsoft.Json attributes. Construction gathers identity, device, app-version and locale data
 * from the local database, the registered device-ID service, Xamarin.Essentials and the culture
 * helper. Callers supply the event type and the action and label.
 * AmplitudeRestClient.RegisterEvent sets the variant just before sending. Other fields stay null
 * unless something sets them.
 */
using MyDoseCoach.Managers.AnalyticsInterface;
using MyDoseCoach.Resources.Localization;
using Newtonsoft.Json;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace MyDoseCoach.Managers.Amplitude
{
    public class AmplitudeEvent
    {
        [JsonProperty("user_id")]
        public string UserId { get; set; }

        [JsonProperty("device_id")]
        public string DeviceId { get; set; }

        [JsonProperty("event_type")]
        public string EventType { get; set; }

        [JsonProperty("variant")]
        public string Variant { get; set; }

        /// <summary>
        /// Computed on every read, so it records when the event is serialized, not when it was
        /// built, as Unix milliseconds in UTC.
        /// </summary>
        [JsonProperty("time")]
        public long Time
        {
            get
            {
                return new DateTimeOffset(DateTime.UtcNow).ToUnixTimeMilliseconds();
            }
        }

        [JsonProperty("event_properties")]
        public EventProperty EventProperty { get; set; }

        [JsonProperty("user_properties")]
        public UserProperty UserProperties { get; set; }

        [JsonProperty("app_version")]
        public string AppVersion { get; set; }

        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("os_name")]
        public string OSName { get; set; }

        [JsonProperty("os_version")]
        public string OSVersion { get; set; }

        [JsonProperty("device_brand")]
        public string DeviceBrand { get; set; }

        [JsonProperty("device_manufacturer")]
        public string DeviceManufacturer { get; set; }

        [JsonProperty("device_model")]
        public string DeviceModel { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }

        [JsonProperty("carrier")]
        public string Carrier { get; set; }

        [JsonProperty("dma")]
        public string Dma { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("location_lat")]
        public string LocationLat { get; set; }

        [JsonProperty("location_lng")]
        public string LocationLng { get; set; }

        [JsonProperty("device_family")]
        public string DeviceFamily { get; set; }

        [JsonProperty("device_type")]
        public string DeviceType { get; set; }

        /// <summary>
        /// App.MDCDatabase must be ready, and an IDeviceIDInterface must be registered with
        /// DependencyService, before an event is created.
        /// </summary>
        public AmplitudeEvent()
        {
            // The patient's ExternalId serves as both user_id and hashedUserID. With no stored
            // patient, both are null.
            UserProperties = new UserProperty()
            {
                HostName = App.MDCDatabase.GetSetting(Database.DbSettings.Host),
                HashedUserID = App.MDCDatabase.Patient()?.ExternalId
            };

            DeviceId = DependencyService.Get<IDeviceIDInterface>().GetDeviceID();
            UserId = App.MDCDatabase.Patient()?.ExternalId;

            AppVersion = VersionTracking.CurrentVersion;
            Platform = DeviceInfo.Platform.ToString();

            DeviceType = DeviceInfo.Idiom.ToString();
            // Joins platform and version, so Android with version 11 gives "Android 11", while
            // OSVersion keeps only "11".
            OSName = $"{DeviceInfo.Platform} {DeviceInfo.VersionString}";
            OSVersion = DeviceInfo.VersionString;
            DeviceManufacturer = DeviceInfo.Manufacturer;
            DeviceModel = DeviceInfo.Model;

            Country = CultureRegionHelper.CountryName;
            Language = CultureRegionHelper.LanguageName;
        }
    }
}
