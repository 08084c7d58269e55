/*
 * Serializable metadata for a client observation, built from a titration entry. The constructor
 * copies the expected dose, wraps the entry's location data and maps the numeric suggestion reason
 * to a fixed string key.
 */
using Newtonsoft.Json;
using MyDoseCoach.Models;

namespace MyDoseCoach.Managers.Network.Models {
    public class ClientObservationMeta {
        [JsonProperty("deviceID")]
        public string DeviceID { get; set; }

        [JsonProperty("fasting")]
        public int Fasting { get; set; }

        [JsonProperty("location")]
        public ClientObservationLocation Location { get; set; }

        [JsonProperty("hypo")]
        public int Hypo { get; set; }

        [JsonProperty("suggested_dose")]
        public int SuggestedDose { get; set; }

        [JsonProperty("suggested_dose_reason")]
        public string SuggestedDoseReason { get; set; }

        /// <summary>
        /// Private parameterless constructor marked for Json.NET, so deserialization does not need
        /// a TitrationEntry.
        /// </summary>
        [JsonConstructor]
        private ClientObservationMeta() { }

        /// <summary>
        /// DeviceID is left null by this constructor.
        /// </summary>
        public ClientObservationMeta(TitrationEntry ti) {
            // Booleans are sent as integers: true becomes 1, false becomes 0.
            Fasting = ti.BgFasting? 1 : 0;
            Location = new ClientObservationLocation(ti);
            Hypo = ti.BgHypoglycemic? 1 : 0;
            SuggestedDose = ti.ExpectedDose;

            // Each enum value is cast to int to match the entry's integer reason; a reason not
            // listed leaves SuggestedDoseReason null.
            switch(ti.DoseSuggestionReason) {
                case (int) TitrationEntry.SuggestionReason.HYPOGLYCEMIA:
                    SuggestedDoseReason = "suggested_dose_reason_hypoglycemia";
                    break;
                
                case (int) TitrationEntry.SuggestionReason.INTERVAL_COMPLETE_HIGH:
                    SuggestedDoseReason = "suggested_dose_reason_interval_complete_high";
                    break;
                
                case (int) TitrationEntry.SuggestionReason.INTERVAL_COMPLETE_LOW:
                    SuggestedDoseReason = "suggested_dose_reason_interval_complete_low";
                    break;

                case (int) TitrationEntry.SuggestionReason.INTERVAL_COMPLETE_NORMAL:
                    SuggestedDoseReason = "suggested_dose_reason_interval_complete_normal";
                    break;

                // High and low baselines share one key, so the string sent does not say which
                // direction applied.
                case (int) TitrationEntry.SuggestionReason.NEW_BASELINE_HIGH:
                    SuggestedDoseReason = "suggested_dose_reason_new_baseline";
                    break;

                case (int) TitrationEntry.SuggestionReason.NEW_BASELINE_LOW:
                    SuggestedDoseReason = "suggested_dose_reason_new_baseline";
                    break;

                case (int) TitrationEntry.SuggestionReason.NEW_CAREPLAN:
                    SuggestedDoseReason = "suggested_dose_reason_new_care_plan";
                    break;

                case (int) TitrationEntry.SuggestionReason.NON_ADHERENT_DATA:
                    SuggestedDoseReason = "suggested_dose_reason_nonadherent";
                    break;

                case (int) TitrationEntry.SuggestionReason.NON_ADHERENT_DATA_UNSAFE:
                    SuggestedDoseReason = "suggested_dose_reason_unsafe_nonadherent";
                    break;

                case (int) TitrationEntry.SuggestionReason.OFF_LABEL_DOSE:
                    SuggestedDoseReason = "suggested_dose_reason_dose_off_label";
                    break;
            }
        }
    }
}
