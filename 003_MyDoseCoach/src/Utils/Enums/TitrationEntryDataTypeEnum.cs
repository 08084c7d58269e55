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
        TITRATION_ENTRY_MAX_ENUM,
        // The same types under the names the database and model code use.
        DoseSuggestion = DOSE_SUGGESTION,
        DOSE_SUGGESTION_VALUE = DOSE_SUGGESTION,
        BloodGlucose = BLOOD_GLUCOSE_VALUE,
        Doses = INSULIN_DOSE,
        DOSE_VALUE = INSULIN_DOSE,
        /// <summary>
        /// No entry is stored with this type; the sync leaves such entries out.
        /// </summary>
        Notes = TITRATION_ENTRY_MAX_ENUM + 1
    }

    /// <summary>
    /// The entry types under the names the history list uses.
    /// </summary>
    public enum MeasurementProtocols
    {
        NewDoseCycle = TitrationEntryDataTypeEnum.DOSE_SUGGESTION,
        BGLevel = TitrationEntryDataTypeEnum.BLOOD_GLUCOSE_VALUE,
        DoseTaken = TitrationEntryDataTypeEnum.INSULIN_DOSE,
        CarePlanChange = TitrationEntryDataTypeEnum.CARE_PLAN_ACTIVATION
    }
}
