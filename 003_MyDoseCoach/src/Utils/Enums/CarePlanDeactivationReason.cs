using System;
using MyDoseCoach.Extensions;
namespace MyDoseCoach.Utils.Enums
{
    /**
     * Class that encodes and decodes(maps strings to ints) to the provided deactivation reason
     *
     **/
    public class CarePlanDeactivationReason
    {
        public enum CarePlanDeactivationReasons
        {
            [System.ComponentModel.Description("unknown")]
            UNKNOWN = 0,
            [System.ComponentModel.Description("patient_entered_hypo")]
            PATIENT_ENTERED_HYPO = 1,
            [System.ComponentModel.Description("plan_expired")]
            CAREPLAN_EXPIRED = 2,
            [System.ComponentModel.Description("hcp_updated_plan")]
            HCP_UPDATED = 3,
            [System.ComponentModel.Description("hcp_deactivated_plan")]
            HCP_DEACTIVATED_PLAN = 4,
            [System.ComponentModel.Description("hcp_deactivated_patient")]
            HCP_DEACTIVATED_PATIENT = 5,
            [System.ComponentModel.Description("admin_deactivated_clinic")]
            DEACTIVATED_CLINIC = 6,
            [System.ComponentModel.Description("care_plan_corrupt")]
            CAREPLAN_CORRUPTED = 7,
            [System.ComponentModel.Description("patient_activated_other_plan")]
            PATIENT_ACTIVATED_OTHER_PLAN = 8,
            [System.ComponentModel.Description("patient_entered_unsafe_dose")]
            PATIENT_ENTERED_UNSAFE_DOSE = 9,
        }

        //Create a map for our enums
        private static System.Collections.Generic.Dictionary<String, CarePlanDeactivationReasons> map;

        /// <summary>
        /// The map is built lazily on first use from each member's Description text; it is not
        /// guarded against concurrent first calls.
        /// </summary>
        public static CarePlanDeactivationReasons DeactivationReasonToReasonCode(String reason)
        {

            if (map == null)
            {
                map = new System.Collections.Generic.Dictionary<String, CarePlanDeactivationReasons>();
                //Get all the enums available in our CarePlanDeactivationReasons enum class
                var allEnums = Enum.GetValues(typeof(CarePlanDeactivationReasons));

                //Loop through all enums to get the enum value and add it to our custom Dictionary<>
                foreach (CarePlanDeactivationReasons item in allEnums)
                {
                    //We map our enums description to its corresponding int value, for ex: 
                    //Value: CarePlanDeactivationReasons.PATIENT_ENTERED_HYPO, Description "patient_entered_hypo" and int 1
                    map.Add(EnumExtensions.Description(item), item);
                }
            }

            //If the passed value is null
            if (String.IsNullOrWhiteSpace(reason))
            {
                return CarePlanDeactivationReasons.UNKNOWN;
            }

            //Else we find its corresponsing value and return it
            CarePlanDeactivationReasons enumValue;
            // Matching is exact and case-sensitive; any text not listed maps to UNKNOWN, as null
            // or blank input does.
            if (map.TryGetValue(reason, out enumValue))
            {
                return enumValue;
            }
            //Finally we return UNKNOWN since we can't find the corresponding value for the passed in value
            return CarePlanDeactivationReasons.UNKNOWN;
        }

        //returns an enum value from the passed in int
        public static CarePlanDeactivationReasons GetDeactivationReasonEnum(int reason)
        {
            // Mirrors the enum's numeric values; a new member needs a case here too, or it comes
            // back as UNKNOWN.
            switch (reason)
            {
                case 1:
                    return CarePlanDeactivationReasons.PATIENT_ENTERED_HYPO;
                case 2:
                    return CarePlanDeactivationReasons.CAREPLAN_EXPIRED;
                case 3:
                    return CarePlanDeactivationReasons.HCP_UPDATED;
                case 4:
                    return CarePlanDeactivationReasons.HCP_DEACTIVATED_PLAN;
                case 5:
                    return CarePlanDeactivationReasons.HCP_DEACTIVATED_PATIENT;
                case 6:
                    return CarePlanDeactivationReasons.DEACTIVATED_CLINIC;
                case 7:
                    return CarePlanDeactivationReasons.CAREPLAN_CORRUPTED;
                case 8:
                    return CarePlanDeactivationReasons.PATIENT_ACTIVATED_OTHER_PLAN;
                case 9:
                    return CarePlanDeactivationReasons.PATIENT_ENTERED_UNSAFE_DOSE;

                default:
                    return CarePlanDeactivationReasons.UNKNOWN;
            }
        }

    }
}
