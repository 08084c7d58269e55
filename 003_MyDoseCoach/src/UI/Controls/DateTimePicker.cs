using System;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    /// <summary>
    /// One date and time value edited through a DatePickerControl and a TimePickerEx side by side.
    /// MinimumDate and MaximumDate bound the date part only; MinimumTime and MaximumTime bound the
    /// time of day. The value is kept inside both after every change.
    /// </summary>
    public class DateTimePicker : ContentView
    {
        public static readonly BindableProperty DateTimeProperty = BindableProperty.Create(
            propertyName: nameof(DateTime),
            returnType: typeof(DateTime),
            declaringType: typeof(DateTimePicker),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((DateTimePicker)b).OnDateTimeChanged(),
            defaultValueCreator: b => App.Now);

        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(
            propertyName: nameof(MinimumDate),
            returnType: typeof(DateTime),
            declaringType: typeof(DateTimePicker),
            defaultValue: new DateTime(1900, 1, 1),
            propertyChanged: (b, o, n) => ((DateTimePicker)b).OnDateBoundsChanged());

        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(
            propertyName: nameof(MaximumDate),
            returnType: typeof(DateTime),
            declaringType: typeof(DateTimePicker),
            defaultValue: new DateTime(2100, 12, 31),
            propertyChanged: (b, o, n) => ((DateTimePicker)b).OnDateBoundsChanged());

        /// <summary>
        /// Null means no lower limit on the time of day.
        /// </summary>
        public static readonly BindableProperty MinimumTimeProperty = BindableProperty.Create(
            propertyName: nameof(MinimumTime),
            returnType: typeof(TimeSpan?),
            declaringType: typeof(DateTimePicker),
            defaultValue: null,
            propertyChanged: (b, o, n) => ((DateTimePicker)b).OnTimeBoundsChanged());

        public static readonly BindableProperty MaximumTimeProperty = BindableProperty.Create(
            propertyName: nameof(MaximumTime),
            returnType: typeof(TimeSpan?),
            declaringType: typeof(DateTimePicker),
            defaultValue: null,
            propertyChanged: (b, o, n) => ((DateTimePicker)b).OnTimeBoundsChanged());

        /// <summary>
        /// A format for the whole value, e.g. "MMMM dd, HH:mm tt". It is split at its first hour
        /// specifier: "MMMM dd, " formats the date picker and "HH:mm tt" the time picker.
        /// </summary>
        public static readonly BindableProperty StringFormatProperty = BindableProperty.Create(
            propertyName: nameof(StringFormat),
            returnType: typeof(string),
            declaringType: typeof(DateTimePicker),
            defaultValue: null,
            propertyChanged: (b, o, n) => ((DateTimePicker)b).OnStringFormatChanged((string)n));

        /// <summary>
        /// A format for the date part only; the time picker keeps its own format.
        /// </summary>
        public static readonly BindableProperty StringFormatDateProperty = BindableProperty.Create(
            propertyName: nameof(StringFormatDate),
            returnType: typeof(string),
            declaringType: typeof(DateTimePicker),
            defaultValue: null,
            propertyChanged: (b, o, n) => ((DateTimePicker)b).datePicker.Format = (string)n);

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
            propertyName: nameof(FontSize),
            returnType: typeof(double),
            declaringType: typeof(DateTimePicker),
            defaultValue: 14d,
            propertyChanged: (b, o, n) =>
            {
                var picker = (DateTimePicker)b;
                picker.datePicker.FontSize = (double)n;
                picker.timePicker.FontSize = (double)n;
            });

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            propertyName: nameof(TextColor),
            returnType: typeof(Color),
            declaringType: typeof(DateTimePicker),
            defaultValue: Color.Default,
            propertyChanged: (b, o, n) =>
            {
                var picker = (DateTimePicker)b;
                picker.datePicker.TextColor = (Color)n;
                picker.timePicker.TextColor = (Color)n;
            });

        public DateTime DateTime
        {
            get => (DateTime)GetValue(DateTimeProperty);
            set => SetValue(DateTimeProperty, value);
        }
        /// <summary>
        /// The date part of DateTime.
        /// </summary>
        public DateTime Date => DateTime.Date;
        public DateTime MinimumDate
        {
            get => (DateTime)GetValue(MinimumDateProperty);
            set => SetValue(MinimumDateProperty, value);
        }
        public DateTime MaximumDate
        {
            get => (DateTime)GetValue(MaximumDateProperty);
            set => SetValue(MaximumDateProperty, value);
        }
        public TimeSpan? MinimumTime
        {
            get => (TimeSpan?)GetValue(MinimumTimeProperty);
            set => SetValue(MinimumTimeProperty, value);
        }
        public TimeSpan? MaximumTime
        {
            get => (TimeSpan?)GetValue(MaximumTimeProperty);
            set => SetValue(MaximumTimeProperty, value);
        }
        public string StringFormat
        {
            get => (string)GetValue(StringFormatProperty);
            set => SetValue(StringFormatProperty, value);
        }
        public string StringFormatDate
        {
            get => (string)GetValue(StringFormatDateProperty);
            set => SetValue(StringFormatDateProperty, value);
        }
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        private readonly DatePickerControl datePicker = new DatePickerControl { FontSize = 14 };
        private readonly TimePickerEx timePicker = new TimePickerEx { FontSize = 14, HasBorder = false };
        /// <summary>
        /// Set while this control writes into the inner pickers, so their change events are not
        /// taken for the user's picks.
        /// </summary>
        private bool pushing;
        /// <summary>
        /// Set while DateChanged runs: the time limits it sets are applied together afterwards, so
        /// the value is never clamped to a half-updated window.
        /// </summary>
        private bool inDateChanged;
        /// <summary>
        /// Set by Show, so closing the date dialog opens the time dialog.
        /// </summary>
        private bool showing;

        public DateTimePicker()
        {
            datePicker.DateSelected += (s, e) =>
            {
                if (!pushing)
                    DateTime = e.NewDate.Date + DateTime.TimeOfDay;
            };
            datePicker.Unfocused += (s, e) =>
            {
                if (showing)
                {
                    showing = false;
                    timePicker.Focus();
                }
            };
            timePicker.PropertyChanged += (s, e) =>
            {
                if (!pushing && e.PropertyName == TimePicker.TimeProperty.PropertyName)
                    DateTime = DateTime.Date + timePicker.Time;
            };

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 0,
                Children = { datePicker, timePicker }
            };
            ShowValue();
        }

        /// <summary>
        /// Opens the date dialog, then the time dialog.
        /// </summary>
        public void Show()
        {
            showing = true;
            datePicker.Focus();
        }

        /// <summary>
        /// Runs after the value or the date bounds change, before the value is clamped. The base
        /// shows the value in the inner pickers; subclasses set MinimumTime and MaximumTime for the
        /// new Date here.
        /// </summary>
        internal virtual void DateChanged()
        {
            ShowValue();
        }

        private void OnDateTimeChanged()
        {
            inDateChanged = true;
            try
            {
                DateChanged();
            }
            finally
            {
                inDateChanged = false;
            }
            ApplyLimits();
        }

        private void OnDateBoundsChanged()
        {
            // While a caller moves both bounds one at a time the pair can be crossed; the inner
            // picker refuses crossed bounds, so it gets them once they are in order again.
            if (MinimumDate.Date <= MaximumDate.Date)
            {
                pushing = true;
                if (MinimumDate.Date > datePicker.MaximumDate)
                {
                    datePicker.MaximumDate = MaximumDate.Date;
                    datePicker.MinimumDate = MinimumDate.Date;
                }
                else
                {
                    datePicker.MinimumDate = MinimumDate.Date;
                    datePicker.MaximumDate = MaximumDate.Date;
                }
                pushing = false;
            }
            OnDateTimeChanged();
        }

        private void OnTimeBoundsChanged()
        {
            timePicker.MinimumTime = MinimumTime;
            timePicker.MaximumTime = MaximumTime;
            if (!inDateChanged)
                ApplyLimits();
        }

        /// <summary>
        /// A date outside the bounds moves to the nearest bound first, keeping its time; the
        /// change runs DateChanged for that date, whose time limits then apply on the next pass.
        /// </summary>
        private void ApplyLimits()
        {
            DateTime value = DateTime;
            DateTime date = value.Date;
            if (date < MinimumDate.Date) date = MinimumDate.Date;
            if (date > MaximumDate.Date) date = MaximumDate.Date;

            TimeSpan time = value.TimeOfDay;
            if (date == value.Date)
            {
                if (MinimumTime.HasValue && time < MinimumTime.Value) time = MinimumTime.Value;
                if (MaximumTime.HasValue && time > MaximumTime.Value) time = MaximumTime.Value;
            }

            if (date + time != value)
                DateTime = date + time;
        }

        private void ShowValue()
        {
            pushing = true;
            datePicker.Date = DateTime.Date;
            timePicker.Time = DateTime.TimeOfDay;
            pushing = false;
        }

        private void OnStringFormatChanged(string format)
        {
            if (format == null) return;
            int timeStart = format.IndexOfAny(new[] { 'h', 'H' });
            if (timeStart < 0)
            {
                datePicker.Format = format;
                return;
            }
            datePicker.Format = format.Substring(0, timeStart);
            timePicker.Format = format.Substring(timeStart);
        }
    }
}
