using MyDoseCoach.Resources.Localization;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace MyDoseCoach.Extensions
{
    public static class StringExtensions
    {
        public static int ToInt(this string value)
        {
            // Null, empty or blank input gives 0 rather than a parse error.
            if (string.IsNullOrWhiteSpace(value))
                return 0;

            return int.Parse(CultureRegionHelper.FromAnyCultureToEnglishNumber(value));
        }

        public static double ToDouble(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return 0.0d;

            return double.Parse(CultureRegionHelper.FromAnyCultureToEnglishNumber(value));
        }

        public static string ToStringCulture(this string source, CultureInfo culture = null)
        {
            if (source == null)
                return null;

            if (culture == null) culture = CultureInfo.CurrentCulture;

            if (culture == null)
                return source;

            // Cultures listing fewer than ten native digits fall back to the invariant digits.
            string[] digits = culture.NumberFormat.NativeDigits.Length >= 10 ?
                culture.NumberFormat.NativeDigits :
                CultureInfo.InvariantCulture.NumberFormat.NativeDigits;

            // GetNumericValue returns a double, and adding 0.5 before the cast rounds it, so '7'
            // indexes digits[7]. Separators and other non-digits pass through unchanged.
            return string.Concat(source.Select(c => char.IsDigit(c) ? digits[(int)(Char.GetNumericValue(c) + 0.5)] : c.ToString()));
        }
    }
}
