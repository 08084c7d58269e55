/*
 * Converts blood glucose readings between mg/dL and mmol/L with a factor of 18. It also formats
 * mmol values for display and turns a typed entry into a whole mg/dL number, whichever unit the
 * care plan uses.
 */
using System;
using System.Globalization;
using MyDoseCoach.Extensions;
using MyDoseCoach.Models;

 namespace MyDoseCoach.Utils
 {
     public class BgUomConversions
     {
        //mg/dL value => 75 
        //mmol/L value => 4.2

        public static double? ConvertValue(string value, BgUomConversionTypeEnum conversionType)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;

            double doubleValue = value.ToDouble();

            switch (conversionType)
            {
                case BgUomConversionTypeEnum.FROMMGTOMMOL:
                    // Rounded to one decimal: 75 mg/dL gives 75 / 18 = 4.1666 and returns 4.2.
                    return Math.Round(doubleValue / 18, 1);

                case BgUomConversionTypeEnum.FROMMMOLTOMG:
                    // Rounded to a whole number: 4.2 mmol/L gives 75.6 and returns 76, so
                    // converting 75 to mmol/L and back ends at 76, not 75.
                    return Math.Round(doubleValue * 18);                                 

                case BgUomConversionTypeEnum.NONE:
                    return doubleValue;                    
            }
            return null;
        }

        /// <summary>
        /// In MMOL we must show always a 0.0 (0) or 0.5(1) format. For the ones displayed dynamically we need this kind of conversion
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string DisplayMmolBasedOnCultureInfo(double val)
        {
            return val.ToString("0.0").ToStringCulture().Replace(".", CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator);
        }

        public static int GetEntryValueBasedOnBgUOM(string val, CarePlanEntity cp)
        {
            int convertedVal = 0;

            if (cp.BgUOM == Constants.MMOL)
            {
                // A null conversion result, as from a blank entry, becomes 0 through
                // GetValueOrDefault.
                convertedVal = (int)ConvertValue(val, BgUomConversionTypeEnum.FROMMMOLTOMG).GetValueOrDefault();
            }
            else
            {
                convertedVal = val.ToInt();
            }

            return convertedVal;
        }

    }
}
