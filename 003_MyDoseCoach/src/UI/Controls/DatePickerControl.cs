/*
 * A DatePicker that holds appearance settings as plain properties with defaults: placeholder text
 * and colour, border, fill, corner radius, year-first order and date text colour. Nothing here
 * reads them, and the constructor makes the background transparent.
 */
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    public class DatePickerControl : DatePicker
    {
        /// <summary>
        /// Registered under Placeholder's name, with a null default and two-way binding.
        /// </summary>
        public static readonly BindableProperty EnterTextProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(DatePickerControl), null, BindingMode.TwoWay);

        public string Placeholder { get; set; }

        public Color PlaceholderColor { get; set; } = Color.Gray;
        public Color BorderColor { get; set; } = Color.Black;

        public float BorderWidth { get; set; }

        public Color FillColor { get; set; } = Color.Transparent;

        public float CornerRadius { get; set; }

        public bool ShowYearFirst { get; set; }
        public Color DateTextColor { get; set; } = Color.Black;

        public DatePickerControl()
        {
            BackgroundColor = Color.Transparent;
        }
    }
}
