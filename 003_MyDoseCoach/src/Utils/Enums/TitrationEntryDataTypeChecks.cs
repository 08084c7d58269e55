/*
 * Turns a stored titration entry data-type integer from 0 to 4 into its name. Any other value
 * gives an empty string, so an empty result means the code was out of range.
 */
namespace MyDoseCoach.Utils.Enums
{
    public class TitrationEntryDataTypeChecks
    {
        public static string GetTitrationEntryDataType(int dataType)
        {
            switch (dataType)
            {
                case 0:
                    return "DOSE_SUGGESTION";
                case 1:
                    return "BLOOD_GLUCOSE_VALUE";
                case 2:
                    return "INSULIN_DOSE";
                case 3:
                    return "CARE_PLAN_ACTIVATION";
                case 4:
                    return "TITRATION_ENTRY_MAX_ENUM";
                default:
                    return "";
            }
        }

    }
}
