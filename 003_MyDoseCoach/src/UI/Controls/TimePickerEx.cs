/*
 * Extends the platform time picker with bindable border, minimum and maximum time values and a
 * Show event that ShowPicker raises.
 */
using System;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    public class TimePickerEx : TimePicker
    {
        /// <summary>
        /// Defaults are HasBorder true and MinimumTime and MaximumTime null, all three binding
        /// two-way. The class only stores the limits and does not check Time against them or
        /// MinimumTime against MaximumTime.
        /// </summary>
        public static readonly BindableProperty HasBorderProperty =
        BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(TimePickerEx), true, BindingMode.TwoWay);
        
        public static readonly BindableProperty MinimumTimeProperty =
        BindableProperty.Create(nameof(MinimumTime), typeof(TimeSpan?), typeof(TimePickerEx), null, BindingMode.TwoWay);
        
        public static readonly BindableProperty MaximumTimeProperty =
        BindableProperty.Create(nameof(MaximumTime), typeof(TimeSpan?), typeof(TimePickerEx), null, BindingMode.TwoWay);

        public event EventHandler Show;

        public bool HasBorder
        {
            get { return (bool)GetValue(HasBorderProperty); }
            set { SetValue(HasBorderProperty, value); }
        }

        public TimeSpan? MinimumTime
        {
            get { return (TimeSpan?)GetValue(MinimumTimeProperty); }
            set { SetValue(MinimumTimeProperty, value); }
        }
        public TimeSpan? MaximumTime
        {
            get { return (TimeSpan?)GetValue(MaximumTimeProperty); }
            set { SetValue(MaximumTimeProperty, value); }
        }        

        public void ShowPicker()
        {            
            // Does nothing when no handler is subscribed; handlers get this picker as sender and
            // empty event args.
            Show?.Invoke(this, new EventArgs());
        }
    }
}
