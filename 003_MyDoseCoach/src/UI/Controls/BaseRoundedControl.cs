/*
 * Keeps the control square and round: a Size change copies the value to both size requests and
 * half of it to CornerRadius, and the constructor centres it.
 */
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    /// <summary>
    /// A BaseControl drawn as a circle of diameter Size, centred in its space.
    /// </summary>
    public class BaseRoundedControl : BaseControl
    {
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(
            propertyName: nameof(Size),
            returnType: typeof(double),
            declaringType: typeof(BaseRoundedControl),
            defaultValue: -1d,
            propertyChanged: (b, o, n) =>
            {
                var control = (BaseRoundedControl)b;
                double size = (double)n;
                // Size 40 gives a 40 by 40 request and radius 20; the default -1 is never pushed
                // here, since the callback runs only on a change.
                control.WidthRequest = size;
                control.HeightRequest = size;
                control.CornerRadius = (float)(size / 2);
            });

        public double Size
        {
            get => (double)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public BaseRoundedControl()
        {
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
        }
    }
}
