/*
 * Builds and installs the app's culture from the locale name the platform reports, and supplies
 * culture-dependent date patterns, a typeface choice and digit conversions. SetCultureInfo gets an
 * ICustomLocalization from the Xamarin.Forms DependencyService and normalizes its culture name. It
 * builds a CultureInfo through CreateCultureInfo, which checks the name with Exists and forces a
 * Gregorian calendar, then applies region and platform number overrides. Finally it publishes the
 * result as the process, thread and Strings culture and in the static properties. The date pattern
 * properties and GetSKTypeface read CultureInfo.CurrentCulture, so their results depend on what
 * SetCultureInfo last installed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using SkiaSharp;
using Xamarin.Forms;

namespace MyDoseCoach.Resources.Localization
{
    public static class CultureRegionHelper
    {
        /// <summary>
        /// Two-letter codes that FallbackLanguage accepts as they are; any other language falls
        /// back to "en".
        /// </summary>
        public static readonly string[] DocumentLanguages = new string[] { "de", "fr", "es", "ar", "en" };

        /// <summary>
        /// Each pattern property switches on the current culture's two-letter code. German patterns
        /// put the day before the month with a period after the day, and Arabic and every other
        /// language share the month-first form.
        /// </summary>
        public static string ShortDateFormat
        {
            get
            {
                switch (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "ar":
                        return "dddd, MMMM dd"; // Arabia   
                    case "de":
                        return "dddd, dd. MMMM"; // Germany
                    default:
                        return "dddd, MMMM dd";  // ENGLISH LIKE 
                }
            }
        }
        public static string HistoryDateFormat
        {
            get
            {
                switch (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "ar":
                        return "ddd, MMMM dd"; // Arabia   
                    case "de":
                        return "ddd, dd. MMMM"; // Germany
                    default:
                        return "ddd, MMMM dd";  // ENGLISH LIKE 
                }
            }
        }
        public static string LongDateFormat
        {
            get
            {
                switch (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "ar":
                        return "MMM dd, yyyy"; // Arabia   
                    case "de":
                        return "dd. MMM, yyyy"; // Germany
                    default:
                        return "MMM dd, yyyy";  // ENGLISH LIKE 
                }
            }
        }
        public static string LongDateTimeFormat
        {
            get
            {
                switch (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "ar":
                        return "MMMM dd, HH:mm tt"; // Arabia   
                    case "de":
                        return "dd. MMMM, HH:mm tt"; // Germany
                    default:
                        return "MMMM dd, HH:mm tt";  // ENGLISH LIKE 
                }
            }
        }

        public static string ShortDateEntry
        {
            get
            {
                switch (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "ar":
                        return "MMMM dd,"; // Arabia   
                    case "de":
                        return "dd. MMMM"; // Germany
                    default:
                        return "MMMM dd,";  // ENGLISH LIKE 
                }
            }
        }

        /// <summary>
        /// Raw name last read from the platform, compared on each SetCultureInfo call to detect a
        /// change; it is null until the first call.
        /// </summary>
        static string NativeCultureName { get; set; }

        /// <summary>
        /// Built once when the type initializes, because enumerating all cultures on every Exists
        /// call would repeat the same work.
        /// </summary>
        static readonly HashSet<string> CultureNames = CreateCultureNames();

        /// <summary>
        /// Stays false until SetCultureInfo copies the platform setting.
        /// </summary>
        public static bool UseLatinNumbers { get; private set; }

        public static CultureInfo CurrentCultureInfo { get; private set; }

        public static string CountryName { get; private set; }

        public static string LanguageName { get; private set; }

        public static string FallbackLanguage
        {
            get
            {
                // Uses the language of Strings.Culture, not CurrentCulture. For example, "fr" is
                // returned unchanged, while "it" is not in DocumentLanguages and yields "en".
                return DocumentLanguages.Contains(Strings.Culture.TwoLetterISOLanguageName) ? Strings.Culture.TwoLetterISOLanguageName : "en";
            }
        }

        public static void SetGregorianCalendar(CultureInfo culture)
        {
            // Only an exact GregorianCalendar type counts as already done; any other calendar is
            // replaced.
            if (culture.Calendar.GetType() == typeof(GregorianCalendar))
            {
                return;
            }

            var gregorianCalendar = new GregorianCalendar();
            // Each private member is looked up by name through reflection, and a member the
            // runtime lacks is skipped silently through ?. or the null checks, so the method never
            // fails on a missing member.
            typeof(DateTimeFormatInfo).GetField("calendar", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)
                ?.SetValue(culture.DateTimeFormat, gregorianCalendar);
            // On runtimes that have this record, its UseCurrentCalendar method is invoked with the
            // Gregorian calendar's internal ID so the cached culture data matches the new
            // calendar.
            var field = typeof(DateTimeFormatInfo).GetField("m_cultureTableRecord", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            if (field != null)
            {
                var cultureTableRecord = field.GetValue(culture.DateTimeFormat);
                var useCurrentCalendarMethod = cultureTableRecord.GetType().GetMethod("UseCurrentCalendar", BindingFlags.Instance | BindingFlags.NonPublic);
                if (useCurrentCalendarMethod != null)
                {
                    var idProperty = gregorianCalendar.GetType().GetProperty("ID", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (idProperty != null)
                    {
                        useCurrentCalendarMethod.Invoke(cultureTableRecord, new[] { idProperty.GetValue(gregorianCalendar, null) });
                    }
                }
            }

            // The CultureInfo's own calendar field is set as well, so culture.Calendar reports the
            // same calendar that DateTimeFormat now uses.
            typeof(CultureInfo).GetField("calendar", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)
                ?.SetValue(culture, gregorianCalendar);
            typeof(CultureInfo).GetField("calendar", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)
                ?.SetValue(culture, gregorianCalendar);
        }

        public static CultureInfo CreateCultureInfo(string lcid)
        {
            try
            {
                // Exists is checked first so an unknown name returns null rather than relying on
                // the constructor to throw. Names such as "en" or "en-US" pass in any letter case.
                if (Exists(lcid))
                {
                    // The true argument lets user overrides from the operating system apply to the
                    // new culture.
                    var r = new CultureInfo(lcid, true);
                    SetGregorianCalendar(r);
                    return r;
                };
                return null;
            }
            catch
            {
                // A failure in the constructor or in the reflection inside SetGregorianCalendar is
                // reported as null, the same as an unknown name.
                return null;
            }
        }

        public static SKTypeface GetSKTypefaceNumeric()
        {
            // With Latin numbers the embedded font is not needed for digits, so null is returned
            // instead of the Arabic typeface.
            if (UseLatinNumbers)
            {
                return null;
            }
            return GetSKTypeface();
        }

        public static SKTypeface GetSKTypeface()
        {
            // Only Arabic loads the embedded Amiri font from resources; each call creates a new
            // typeface from a fresh stream.
            if(CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ar")
            {
                return SKTypeface.FromStream(ResourceLoader.GetEmbeddedResourceStream("Amiri-Regular.ttf"));
            }
            else
            {
                return null;
            }
        }

        public static string FromEnglishToArabicNumber(string input)
        {
            // You could use some LINQ here and (int) c - 48, but this reads more clearly.
            var d = new UTF8Encoding().GetDecoder();
            var sb = new StringBuilder();
            var ca = new char[1];
            // Two-byte UTF-8 sequence whose second byte is replaced for each digit and decoded to
            // one char.
            var ba = new byte[] { 0xd9, 0xa0 };
            foreach (char c in input.ToCharArray())
            {
                if (char.IsDigit(c))
                {
                    // The digit's numeric value is added to 0xa0. For example, '7' sets the second
                    // byte to 0xa7, and '0' leaves it at 0xa0.
                    ba[1] = Convert.ToByte(0xa0 + char.GetNumericValue(c));
                    d.GetChars(ba, 0, 2, ca, 0);
                    sb.Append(ca[0]);
                    continue;
                }
                else
                {
                    // Every non-digit character is copied through unchanged.
                    sb.Append(c);
                }
            }


            return sb.ToString();
        }

        public static string FromAnyCultureToEnglishNumber(string input)
        {
            string result = "";
            for (int i = 0; i < input.Length; i++)
            {
                // char.IsDigit accepts any Unicode decimal digit, so digits from any script become
                // their numeric value. A digit with value 3 appends the number 3, and other
                // characters are copied as they are.
                if (char.IsDigit(input[i]))
                {
                    result += char.GetNumericValue(input, i);
                }
                else
                {
                    result += input[i];
                }
            }
            return result;
        }

        public static bool Exists(string name)
        {
            return CultureNames.Contains(name);
        }

        static HashSet<string> CreateCultureNames()
        {
            // Cultures with an empty name, such as the invariant culture, are left out.
            var array = CultureInfo.GetCultures(CultureTypes.AllCultures).Where(x => !string.IsNullOrEmpty(x.Name)).ToArray();
            // The comparer is case-insensitive and the set holds both two-letter codes and full
            // names, so "EN", "en" and "en-us" all match.
            var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            result.UnionWith(array.Select(x => x.TwoLetterISOLanguageName));
            result.UnionWith(array.Select(x => x.Name));
            return result;
        }

        public static bool SetCultureInfo()
        {
            var localization = DependencyService.Get<ICustomLocalization>();

            // The method returns false when the name is unchanged. This includes a first call
            // where the platform name is null, because the stored name also starts as null.
            if (NativeCultureName == localization.CultureName)
            {
                return false;
            }

            // The name is stored before validation, so after an exception a later call with the
            // same name returns false instead of throwing again.
            NativeCultureName = localization.CultureName;

            if (string.IsNullOrWhiteSpace(NativeCultureName))
            {
                ThrowException();
            }

            var cultureName = NativeCultureName;
            // A suffix after "@" is dropped, but only when "@" is not the first character. For
            // example, "de_DE@euro" becomes "de_DE", then "de-DE".
            var index = cultureName.IndexOf("@");
            if (index > 0)
            {
                cultureName = cultureName.Substring(0, index);
            }

            cultureName = cultureName.Replace("_", "-");
            var split = cultureName.Split("-");
            // Only a language-region pair is accepted. For example, "en" alone or a three-part
            // name throws an ArgumentException.
            if (split.Length != 2)
            {
                ThrowException();
            }

            var language = split[0];
            var region = split[1];

            CultureInfo regionCultureInfo;
            var cultureInfo = CreateCultureInfo(cultureName);
            if (cultureInfo == null)
            {
                // When the full name is unknown, the culture falls back to the language alone. The
                // number and time formats then come from the first culture, in GetCultures order,
                // whose name ends with the region code.
                cultureInfo = CreateCultureInfo(language);
                if (cultureInfo == null)
                {
                    ThrowException();
                }

                regionCultureInfo = CultureInfo.GetCultures(CultureTypes.AllCultures).Where(x => x.Name.EndsWith(region)).FirstOrDefault();
            }
            else
            {
                regionCultureInfo = cultureInfo;
            }

            // This local function is in scope for the whole method, so the calls above it can use
            // it.
            void ThrowException() => throw new ArgumentException("Invalid Culture and/or Region");

            if (regionCultureInfo != null)
            {
                // When the full name resolved, regionCultureInfo is the same object, so this
                // assignment keeps its own formats.
                cultureInfo.NumberFormat = regionCultureInfo.NumberFormat;
                cultureInfo.DateTimeFormat.ShortTimePattern = regionCultureInfo.DateTimeFormat.ShortTimePattern;

                // Each separator the platform supplies overrides the region default, and a blank
                // value keeps the default.
                if (!string.IsNullOrWhiteSpace(localization.NumberDecimalSeparator))
                {
                    cultureInfo.NumberFormat.NumberDecimalSeparator = localization.NumberDecimalSeparator;
                }

                if (!string.IsNullOrWhiteSpace(localization.NumberGroupSeparator))
                {
                    cultureInfo.NumberFormat.NumberGroupSeparator = localization.NumberGroupSeparator;
                }

                if (!string.IsNullOrWhiteSpace(localization.CurrencyDecimalSeparator))
                {
                    cultureInfo.NumberFormat.CurrencyDecimalSeparator = localization.CurrencyDecimalSeparator;
                }

                if (!string.IsNullOrWhiteSpace(localization.CurrencyGroupSeparator))
                {
                    cultureInfo.NumberFormat.CurrencyGroupSeparator = localization.CurrencyGroupSeparator;
                }

                if (!string.IsNullOrWhiteSpace(localization.PercentDecimalSeparator))
                {
                    cultureInfo.NumberFormat.PercentDecimalSeparator = localization.PercentDecimalSeparator;
                }

                if (!string.IsNullOrWhiteSpace(localization.PercentGroupSeparator))
                {
                    cultureInfo.NumberFormat.PercentGroupSeparator = localization.PercentGroupSeparator;
                }


                // This is set for every language, so culture-aware renderers may substitute native
                // digits.
                cultureInfo.NumberFormat.DigitSubstitution = DigitShapes.NativeNational;
                if (language == "ar")
                {
                    if (!localization.UseLatinNumbers)
                    {
                        cultureInfo.NumberFormat.DigitSubstitution = DigitShapes.NativeNational;
                        var arabicNumbers = FromEnglishToArabicNumber("0123456789");
                        // NativeDigits takes ten single-digit strings, produced here by converting
                        // "0123456789" one character at a time.
                        cultureInfo.NumberFormat.NativeDigits = arabicNumbers.Select(x => x.ToString()).ToArray();
                    }

                    // Month and day names are replaced only for these two culture names. Other
                    // Arabic regional cultures keep their own names.
                    if (cultureInfo.Name == "ar" || cultureInfo.Name == "ar-SA")
                    {

                        // Arabic Months
                        string[] monthNames = { "يناير", "فبراير", "مارس", "إبريل", "مايو", "يونيه", "يوليه", "أغسطس", "سبتمبر", "أكتوبر", "نوفمبر", "ديسمبر", "" };
                        // Arabic Days
                        string[] days = { "الأحَد", "الإثْنَين", "الثَلاثاء", "الأربَعاء", "الخَميس", "الجُمُعة", "السَبْت" };
                        // DateTimeFormatInfo requires 13 month entries with an empty last one, and
                        // the same array serves the full, genitive and abbreviated forms. The day
                        // arrays start at Sunday.
                        cultureInfo.DateTimeFormat.MonthNames = monthNames;
                        cultureInfo.DateTimeFormat.MonthGenitiveNames = monthNames;
                        cultureInfo.DateTimeFormat.AbbreviatedMonthNames = monthNames;
                        cultureInfo.DateTimeFormat.AbbreviatedMonthGenitiveNames = monthNames;
                        cultureInfo.DateTimeFormat.AbbreviatedDayNames = new string[] { "ح", "ن", "ث", "ر", "خ", "ج", "س" };
                        cultureInfo.DateTimeFormat.ShortestDayNames = new string[] { "ح", "ن", "ث", "ر", "خ", "ج", "س" };
                        cultureInfo.DateTimeFormat.DayNames = days;


                        cultureInfo.DateTimeFormat.AMDesignator = "ص";
                        cultureInfo.DateTimeFormat.PMDesignator = "م";
                    }

                }
            }

            UseLatinNumbers = localization.UseLatinNumbers;
            CountryName = localization.CountryName;
            LanguageName = localization.LanguageName;
            CurrentCultureInfo = cultureInfo;
            // CurrentCulture is set before Strings.Culture is read from CurrentUICulture two lines
            // below, which the thread assignment has just set to the same culture.
            CultureInfo.CurrentCulture = cultureInfo;
            System.Threading.Thread.CurrentThread.CurrentCulture = CurrentCultureInfo;
            System.Threading.Thread.CurrentThread.CurrentUICulture = CurrentCultureInfo;
            Strings.Culture = CultureInfo.CurrentUICulture;
            return true;
        }
    }
}
