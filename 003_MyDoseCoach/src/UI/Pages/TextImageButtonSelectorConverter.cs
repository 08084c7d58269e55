using System;
using System.Globalization;
using MyDoseCoach.UI.Controls;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Pages
{
    /// <summary>
    /// True when the bound page number equals the ButtonId of the ImageTextButton given as the
    /// parameter, so exactly one toolbar button shows as selected.
    /// </summary>
    public class TextImageButtonSelectorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(parameter is ImageTextButton button))
                return false;
            return System.Convert.ToInt32(value) == button.ButtonId;
        }

        /// <summary>
        /// One-way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
