/*
 * Range checks for user-entered values against bounds held in Constants. Both ends are inclusive,
 * so a value equal to a bound passes.
 */
namespace MyDoseCoach.Utils
{
    public static class ValidityUtils
    {
        public static bool IsValidFBGRange(int entry, bool isFbg)
        {
            return CheckValue(entry, Constants.FBGLowBound, Constants.FBGHighBound);
        }
        /// <summary>
        /// The soliqua flag chooses a different upper bound, and the lower bound is the same in
        /// both cases.
        /// </summary>
        public static bool IsValidInsulineRange(int entry, bool soliqua)
        {
            if (soliqua)
            {
                return CheckValue(entry, Constants.DoseLowBound, Constants.DoseHighBoundSoliqua);
            }
            else
            {
                return CheckValue(entry, Constants.DoseLowBound, Constants.DoseHighBoundNotSoliqua);
            }
        }

        private static bool CheckValue(int value, int lowerBound, int upperBound)
        {
            bool valid = false;
            if (value >= lowerBound && value <= upperBound)
            {
                valid = true;
            }
            return valid;
        }


    }
}
