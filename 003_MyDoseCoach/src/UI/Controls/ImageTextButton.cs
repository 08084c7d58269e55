/*
 * A toolbar control that stacks an icon above a caption. Each bindable property's change callback
 * copies its new value into the private Image or Label. For Selected, the callback sets the
 * stack's opacity instead. A tap reads ButtonId at that moment and passes it to the OnClick
 * listeners.
 */
using System;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    /// <summary>
    /// A toolbar button: icon above text. A tap raises OnClick with ButtonId; a button that is not
    /// Selected is shown dimmed.
    /// </summary>
    public class ImageTextButton : ContentView
    {
        /// <summary>
        /// This property has no change callback, so nothing is redrawn when it changes. Its current
        /// value is only read on each tap.
        /// </summary>
        public static readonly BindableProperty ButtonIdProperty = BindableProperty.Create(
            propertyName: nameof(ButtonId),
            returnType: typeof(int),
            declaringType: typeof(ImageTextButton),
            defaultValue: 0);

        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(
            propertyName: nameof(IconSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(ImageTextButton),
            defaultValue: null,
            propertyChanged: (b, o, n) => ((ImageTextButton)b).icon.Source = (ImageSource)n);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            propertyName: nameof(Text),
            returnType: typeof(string),
            declaringType: typeof(ImageTextButton),
            defaultValue: null,
            propertyChanged: (b, o, n) => ((ImageTextButton)b).label.Text = (string)n);

        /// <summary>
        /// True sets the stack's opacity to 1 and false sets it to 0.5. The callback fires only on
        /// a change, so the default false depends on the constructor starting the stack dimmed.
        /// </summary>
        public static readonly BindableProperty SelectedProperty = BindableProperty.Create(
            propertyName: nameof(Selected),
            returnType: typeof(bool),
            declaringType: typeof(ImageTextButton),
            defaultValue: false,
            propertyChanged: (b, o, n) => ((ImageTextButton)b).Content.Opacity = (bool)n ? 1 : UnselectedOpacity);

        private const double UnselectedOpacity = 0.5;

        public int ButtonId
        {
            get => (int)GetValue(ButtonIdProperty);
            set => SetValue(ButtonIdProperty, value);
        }
        public ImageSource IconSource
        {
            get => (ImageSource)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        public bool Selected
        {
            get => (bool)GetValue(SelectedProperty);
            set => SetValue(SelectedProperty, value);
        }

        /// <summary>
        /// The argument is ButtonId.
        /// </summary>
        public event EventHandler<int> OnClick;

        private readonly Image icon = new Image
        {
            HeightRequest = 25,
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.Center
        };
        /// <summary>
        /// The caption is kept to one line. A caption too wide for the button is cut at its end.
        /// </summary>
        private readonly Label label = new Label
        {
            FontSize = 12,
            TextColor = Color.White,
            HorizontalTextAlignment = TextAlignment.Center,
            MaxLines = 1,
            LineBreakMode = LineBreakMode.TailTruncation
        };

        public ImageTextButton()
        {
            var tap = new TapGestureRecognizer();
            // With no listeners, a tap does nothing. ButtonId is read when the tap happens, so a
            // later change applies to the next tap.
            tap.Tapped += (s, e) => OnClick?.Invoke(this, ButtonId);
            GestureRecognizers.Add(tap);

            // Opacity starts at UnselectedOpacity to match Selected's default of false, because no
            // change callback runs for a default value.
            Content = new StackLayout
            {
                Spacing = 2,
                Opacity = UnselectedOpacity,
                Children = { icon, label }
            };
        }
    }
}
