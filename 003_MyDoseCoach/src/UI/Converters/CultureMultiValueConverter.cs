using System;
using System.Globalization;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Converters
{
    /// <summary>
    /// CultureValueConverter for a MultiBinding: the values arrive as the array that
    /// CultureValueConverter reads as a double and its unit ("mmol/L" shows one decimal).
    /// </summary>
    public class CultureMultiValueConverter : IMultiValueConverter
    {
        readonly CultureValueConverter converter = new CultureValueConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return converter.Convert(values, targetType, parameter, culture);
        }

        /// <summary>
        /// One-way only.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
