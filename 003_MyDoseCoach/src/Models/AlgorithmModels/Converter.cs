using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MyDoseCoach.Models.AlgorithmModels
{
    /// <summary>
    /// The one set of settings every FromJson/ToJson of the algorithm models uses. Dates keep their
    /// kind: a local time is written with its offset and read back as local time, an unspecified
    /// one (as read from the database) is written and read without an offset.
    /// </summary>
    internal static class Converter
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.RoundtripKind }
            },
        };
    }
}
