// Stand-in for Java.Text.DecimalFormatSymbols (Mono.Android): a locale's number symbols, from the
// locale's culture data.
using Java.Util;

namespace Java.Text
{
    public class DecimalFormatSymbols
    {
        public DecimalFormatSymbols(Locale locale)
        {
            var format = locale.Culture.NumberFormat;
            DecimalSeparator = format.NumberDecimalSeparator[0];
            GroupingSeparator = format.NumberGroupSeparator.Length > 0 ? format.NumberGroupSeparator[0] : ',';
            MonetaryDecimalSeparator = format.CurrencyDecimalSeparator[0];
            ZeroDigit = format.NativeDigits[0][0];
        }

        public char DecimalSeparator { get; }

        public char GroupingSeparator { get; }

        public char MonetaryDecimalSeparator { get; }

        public char ZeroDigit { get; }
    }
}
