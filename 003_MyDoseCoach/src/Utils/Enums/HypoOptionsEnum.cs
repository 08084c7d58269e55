/*
 * Maps the three hypoglycemia option strings to integer codes, and builds the lookup the first
 * time it is called.
 */
using System.Collections.Generic;

namespace MyDoseCoach.Utils.Enums
{
    public class HypoOptionsEnum
    {
        public const string CALL_PROVIDER_AND_CONTINUE = "call_provider_and_continue";
        public const string CALL_PROVIDER_AND_END = "call_provider_and_end";
        public const string CONTINUE = "continue";

        private static Dictionary<string, int> map;

        public static int GetHypoOptionsFromString(string hypo)
        {
            if (map == null)
            {
                map = new Dictionary<string, int>()
                {
                    { CALL_PROVIDER_AND_CONTINUE, 0 },
                    { CALL_PROVIDER_AND_END, 1 },
                    { CONTINUE, 2 }
                };
            }
            // A null option gives 1, the same code as call-provider-and-end. Any unrecognised
            // non-null string gives the int default 0 from GetValueOrDefault.
            if (hypo == null)
            {
                return 1;
            }
            return map.GetValueOrDefault(hypo);
        }
    }
}
