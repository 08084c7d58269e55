/*
 * Reads and writes a JSON array of blood glucose entries with the same Converter.Settings, so each
 * element is handled as in the single-entry methods.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MyDoseCoach.Models.AlgorithmModels
{
    public partial class BloodGlucoseEntryJsonArray
    {
        public static BloodGlucoseEntryJson[] FromJson(string json) => JsonConvert.DeserializeObject<BloodGlucoseEntryJson[]>(json, Converter.Settings);
    }
    
    public static partial class BloodGlucoseEntryJsonArraySerialize
    {
        public static string ToJson(this BloodGlucoseEntryJson[] self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }
}
