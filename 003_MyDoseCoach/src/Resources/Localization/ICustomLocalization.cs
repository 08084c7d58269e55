/*
 * Platform-supplied locale facts: country, language and culture names, whether Latin digits are
 * used, and the number, currency and percent separators.
 */
namespace MyDoseCoach.Resources.Localization
{
    public interface ICustomLocalization
    {
        string CountryName { get; }
        string LanguageName { get; }
        bool UseLatinNumbers { get; }
        string CultureName { get; }
        string NumberDecimalSeparator { get; }
        string NumberGroupSeparator { get; }
        string CurrencyDecimalSeparator { get; }
        string CurrencyGroupSeparator { get; }
        string PercentDecimalSeparator { get; }
        string PercentGroupSeparator { get; }
    }
}
