/*
 * Stores one localized file in the LocalizedFiles table and reads it from JSON, where Type,
 * Content and Version map onto the FileType, FileContent and Version columns. Json.NET skips ISO2
 * and ISOType, so they must be filled locally after parsing.
 */
using Xamarin.Essentials;
using Newtonsoft.Json;
using SQLite;

namespace MyDoseCoach.Models
{
    [Table("LocalizedFiles")]
    public class LocalizedFile : BaseDbModel
    {
        [JsonProperty("Type")]
        [Column("FileType")]
        public LocalizedFileType FileType { get; set; }

        [JsonProperty("Content")]
        [Column("FileContent")]
        public string FileContent { get; set; }

        [JsonProperty("Version")]
        [Column("Version")]
        public int Version { get; set; }

        [JsonIgnore]
        [Column("ISO2")]
        public string ISO2 { get; set; }

        [JsonIgnore]
        [Column("ISOType")]
        public ISOTypeEnum ISOType { get; set; }

        /// <summary>
        /// Gets the kind of file depending if usingVariant is true or false
        /// </summary>
        public ISOTypeEnum GetFileType(bool usingVariant)
        {
            // Contact files follow the flag. GeneralInformation, its debug form and Patient_IFU
            // are always Language. EULA, PatientConsent, ScientificResearch and any other value
            // are Variant.
            switch(FileType)
            {
                case LocalizedFileType.Contact:
                case LocalizedFileType.Contact_NO_PATIENT:
                    if(usingVariant)
                    {
                        return ISOTypeEnum.Variant;
                    }
                    return ISOTypeEnum.Language;
                case LocalizedFileType.GeneralInformation:
                case LocalizedFileType.GeneralInformation_DEBUG:
                case LocalizedFileType.Patient_IFU:
                    return ISOTypeEnum.Language;
                default:
                    return ISOTypeEnum.Variant;
            }
        }

        /// <summary>
        /// Members are numbered by position, so inserting one in mid-list shifts the numbers of
        /// those after it wherever these values are kept as integers.
        /// </summary>
        public enum LocalizedFileType
        {
            Contact,
            Contact_NO_PATIENT,
            GeneralInformation,
            GeneralInformation_DEBUG,
            Patient_IFU,
            EULA,
            PatientConsent,
            ScientificResearch
        }

        public enum ISOTypeEnum
        {
            Language,
            Variant
        }
    }
}
