using Java.Text;
using Java.Util;

using MyDoseCoach.Resources.Localization;

namespace MyDoseCoach.Droid.Services
{
    /// <summary>
    /// The device's locale and its number symbols. Each value is read when asked, so a locale
    /// changed in the device settings shows on the next check (App resume).
    /// </summary>
    public class CustomLocalization : ICustomLocalization
    {
        public string CountryName => Locale.Default.DisplayCountry;

        public string LanguageName => Locale.Default.DisplayLanguage;

        /// <summary>
        /// False when the locale writes its own digits, e.g. Arabic-Indic ones.
        /// </summary>
        public bool UseLatinNumbers => Symbols.ZeroDigit == '0';

        /// <summary>
        /// Language and country joined by an underscore, e.g. "en_US".
        /// </summary>
        public string CultureName => Locale.Default.ToString();

        public string NumberDecimalSeparator => Symbols.DecimalSeparator.ToString();

        public string NumberGroupSeparator => Symbols.GroupingSeparator.ToString();

        public string CurrencyDecimalSeparator => Symbols.MonetaryDecimalSeparator.ToString();

        // Java keeps one grouping separator for numbers and amounts.
        public string CurrencyGroupSeparator => Symbols.GroupingSeparator.ToString();

        // Java has no percent-specific separators: percentages are formatted as numbers.
        public string PercentDecimalSeparator => Symbols.DecimalSeparator.ToString();

        public string PercentGroupSeparator => Symbols.GroupingSeparator.ToString();

        static DecimalFormatSymbols Symbols => new DecimalFormatSymbols(Locale.Default);
    }
}
