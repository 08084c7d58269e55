// Stand-in for Java.Util.Locale (Mono.Android): the phone's locale. The stand-in phone is set to
// the locale of the process that runs it (LANG); a process with none (C, POSIX) or with a language
// only gives the phone en_US.
using System.Globalization;

namespace Java.Util
{
    public sealed class Locale
    {
        Locale(CultureInfo culture, RegionInfo region)
        {
            Culture = culture;
            Region = region;
        }

        public static Locale Default
        {
            get
            {
                var culture = CultureInfo.InstalledUICulture;
                RegionInfo region = null;
                if (!string.IsNullOrEmpty(culture.Name) && culture.Name.Contains("-"))
                {
                    try
                    {
                        region = new RegionInfo(culture.Name);
                    }
                    catch (System.ArgumentException)
                    {
                    }
                }
                if (region == null)
                {
                    culture = new CultureInfo("en-US");
                    region = new RegionInfo("en-US");
                }
                return new Locale(culture, region);
            }
        }

        internal CultureInfo Culture { get; }

        internal RegionInfo Region { get; }

        public string Language => Culture.TwoLetterISOLanguageName;

        public string Country => Region.TwoLetterISORegionName;

        /// <summary>The language's name in the locale's own language, as Java gives it for the default locale.</summary>
        public string DisplayLanguage => new CultureInfo(Culture.TwoLetterISOLanguageName).NativeName;

        public string DisplayCountry => Region.NativeName;

        /// <summary>language_COUNTRY, e.g. en_US.</summary>
        public override string ToString() => Language + "_" + Country;
    }
}
