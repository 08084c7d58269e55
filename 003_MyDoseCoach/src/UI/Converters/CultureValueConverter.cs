/*
 * Formats bound numbers and dates as strings for display and passes each result through the
 * ToStringCulture extension. Convert accepts either a single value with the binding parameter or a
 * two-element array whose string item acts as the parameter. GetValue chooses the formatting by
 * runtime type, and conversion back is not supported.
 */
using MyDoseCoach.Extensions;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Converters
{
    public class CultureValueConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value == null) return null;
            if (value.GetType() == typeof(object[])) {
                object[] values = (object[])value;
                // Only an exact [double, string] pair is formatted, for example [6.04, "mmol/L"];
                // any other array falls through to null.
                if (values.Length == 2 && values[0] != null && values[1] != null && values[1].GetType() == typeof(string) && values[0].GetType() == typeof(double)) 
                    return GetValue(values[0], values[1]);
            }
            else {
                return GetValue(value, parameter);
            }
            return null;
        }
        object GetValue(object value, object parameter) {
            if (value == null) return null;

            if (value.GetType() == typeof(double)) {
                string parameters = parameter as string;
                if (string.IsNullOrWhiteSpace(parameters)) {
                    // An empty parameter uses the double overload of ToStringCulture instead of
                    // the string overload.
                    return ((double)value).ToStringCulture();
                }
                else {
                    if (parameters == "mmol/L") {
                        // The "0.0" format keeps one decimal, so 6.04 becomes "6.0" before the
                        // culture step.
                        return ((double)value).ToString("0.0").ToStringCulture();
                    }
                    else {
                        return ((double)value).ToString().ToStringCulture();
                    }
                }

            }
            else if (value.GetType() == typeof(int)) {
                return ((int)value).ToStringCulture();
            }
            else if (value.GetType() == typeof(DateTime)) {
                string parameters = parameter as string;
                if (string.IsNullOrWhiteSpace(parameters)) {
                    return ((DateTime)value).ToString().ToStringCulture();
                }
                else {
                    // A non-empty parameter is used as the DateTime format string, such as
                    // "HH:mm".
                    return ((DateTime)value).ToString(parameters).ToStringCulture();
                }

            }
            // Types other than double, int and DateTime, such as strings, are returned unchanged.
            return value;
        }

        /// <summary>
        /// The converter is one-way, and edits never flow back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return null;
        }
    }
}
