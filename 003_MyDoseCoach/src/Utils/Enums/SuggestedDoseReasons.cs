/*
 * Integer codes and string keys that say why a dose was suggested, plus three enums that reuse
 * some of those codes under other names. The enums take their values from the constants, so
 * casting between them keeps the number. For example, DoseSuggestionStatus.INCREASE and
 * DoseSuggestionReason.CARE_PLAN_DOSE_INCREMENT are both 7.
 */
namespace MyDoseCoach.Utils.Enums
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal. The public enums below still
    /// compile because they only copy its constant values.
    /// </summary>
    class SuggestedDoseReasons
    {
        public const int HYPOGLYCEMIC_EVENT_OCCURRED = 0;
        public const int INTERVAL_COMPLETE_HIGH = 1;
        public const int INTERVAL_COMPLETE_LOW = 2;
        public const int INTERVAL_COMPLETE_NORMAL = 3;
        public const int NON_ADHERENT = 4;
        public const int NEW_CAREPLAN = 5;
        public const int TIME_DISCREPANCY = 6;
        public const int NEW_BASELINE_INCREASE = 7;
        public const int NEW_BASELINE_DECREASE = 8;
        public const int UNSAFE_NONADHERENT = 9;
        public const int DOSE_OFF_LABEL = 10;

        /// <summary>
        /// There is one new_baseline key for the two baseline codes, 7 and 8, and no key for
        /// TIME_DISCREPANCY.
        /// </summary>
        public const string suggested_dose_reason_hypoglycemia = "suggested_dose_reason_hypoglycemia";
        public const string suggested_dose_reason_interval_complete_high = "suggested_dose_reason_interval_complete_high";
        public const string suggested_dose_reason_interval_complete_low = "suggested_dose_reason_interval_complete_low";
        public const string suggested_dose_reason_interval_complete_normal = "suggested_dose_reason_interval_complete_normal";
        public const string suggested_dose_reason_new_care_plan = "suggested_dose_reason_new_care_plan";
        public const string suggested_dose_reason_new_baseline = "suggested_dose_reason_new_baseline";
        public const string suggested_dose_reason_nonadherent = "suggested_dose_reason_nonadherent";
        public const string suggested_dose_reason_unsafe_nonadherent = "suggested_dose_reason_unsafe_nonadherent";
        public const string suggested_dose_reason_dose_off_label = "suggested_dose_reason_dose_off_label";
    }

    /// <summary>
    /// The reason codes above under the names the dose pages use: a dose the patient set as a
    /// new baseline, and a plan paused off label.
    /// </summary>
    public enum DoseSuggestionReason
    {
        CARE_PLAN_DOSE_INCREMENT = SuggestedDoseReasons.NEW_BASELINE_INCREASE,
        CARE_PLAN_DOSE_DECREMENT = SuggestedDoseReasons.NEW_BASELINE_DECREASE,
        /// <summary>
        /// This member and DoseReason.DOSE_PAUSED share code 10, so the same stored number reads as
        /// either one.
        /// </summary>
        CARE_PLAN_DEACTIVATED_BASELINE_0 = SuggestedDoseReasons.DOSE_OFF_LABEL
    }

    public enum DoseSuggestionStatus
    {
        INCREASE = SuggestedDoseReasons.NEW_BASELINE_INCREASE,
        REDUCE = SuggestedDoseReasons.NEW_BASELINE_DECREASE
    }

    public enum DoseReason
    {
        DOSE_PAUSED = SuggestedDoseReasons.DOSE_OFF_LABEL
    }
}
