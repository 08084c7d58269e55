/*
 * Provides small comparison helpers and ToStringCulture overloads for numbers. Each number is
 * first formatted by ToString() in the current culture, then handed to the string overload, which
 * swaps its digits for the chosen culture's native digits. The nullable overloads return null when
 * they hold no value.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using SQLite;
using System.Numerics;

namespace MyDoseCoach.Extensions
{
    public static class ValueTypeExtensions
    {
        public static bool IsOneOf<T>(this T value, params T[] values) where T :struct
        {
            // Uses default equality, so an empty list always gives false.
            return values.Contains(value);
        }

        public static bool IsBetween<T>(this T value, T lower, T upper) where T : IComparable<T>
        {
            // Both bounds are inclusive: 5.IsBetween(1, 5) is true and 0.IsBetween(1, 5) is false.
            return value.CompareTo(lower) >= 0 && value.CompareTo(upper) <= 0;
        }

        public static string ToStringCulture(this double? source, CultureInfo culture = null)
        {
            if (!source.HasValue)
                return null;

            return source.Value.ToStringCulture(culture);
        }
        public static string ToStringCulture(this double source, CultureInfo culture = null)
        {
            // Only the digit glyphs follow the given culture. The decimal separator and number
            // layout come from the current culture that ToString() uses.
            return source.ToString().ToStringCulture(culture);
        }

        public static string ToStringCulture(this int source, CultureInfo culture = null)
        {
            return source.ToString().ToStringCulture(culture);
        }

        public static string ToStringCulture(this int? source, CultureInfo culture = null)
        {
            if(!source.HasValue)
                return null;

            return source.Value.ToStringCulture(culture);
        }

        public static string ToStringCulture(this float? source, CultureInfo culture = null)
        {
            if (!source.HasValue)
                return null;

            return source.Value.ToStringCulture(culture);
        }

        public static string ToStringCulture(this float source, CultureInfo culture = null)
        {
            return source.ToString().ToStringCulture(culture);
        }
    }
}
