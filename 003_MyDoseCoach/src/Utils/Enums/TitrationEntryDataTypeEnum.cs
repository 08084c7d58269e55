namespace MyDoseCoach.Utils.Enums
{
    public enum TitrationEntryDataTypeEnum
    {
        DOSE_SUGGESTION,
        BLOOD_GLUCOSE_VALUE,
        INSULIN_DOSE,
        CARE_PLAN_ACTIVATION,
        /// <summary>
        /// Equals the count of the members before it, 4.
        /// </summary>
        TITRATION_ENTRY_MAX_ENUM
    }
}
