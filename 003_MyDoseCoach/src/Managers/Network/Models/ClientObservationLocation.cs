/*
 * Copies a titration entry's longitude, latitude, altitude and accuracy into the JSON location
 * block. The private constructor marked JsonConstructor lets the deserializer create instances.
 * Application code has to build one from an entry.
 */
using Newtonsoft.Json;
using MyDoseCoach.Models;

namespace MyDoseCoach.Managers.Network.Models
{
    public class ClientObservationLocation
    {
        [JsonProperty("longitude")]
        public double Longitude { get; set; }

        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        [JsonProperty("altitude")]
        public double Altitude { get; set; }

        [JsonProperty("accuracy")]
        public double Accuracy { get; set; }

        [JsonConstructor]
        private ClientObservationLocation()
        {
        }

        public ClientObservationLocation(TitrationEntry ti)
        {
            Longitude = ti.LocationLongitude;
            Latitude = ti.LocationLatitude;
            Altitude = ti.LocationAltitude;
            Accuracy = ti.LocationAccuracy;
        }
    }
}
