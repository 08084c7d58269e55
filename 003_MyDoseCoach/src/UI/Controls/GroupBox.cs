/*
 * Builds a two-row grid: an auto-height title bar above a ContentView that holds GroupBoxContent.
 * The bar is itself a grid with an auto-width icon column and a star-width text column. Each
 * bindable property's change callback copies its new value into one of those private inner views,
 * so callers style the parts only through these properties. Those callbacks run only when a value
 * changes, which is why the inner views' field initializers repeat the property defaults instead
 * of waiting for them.
 */
using System;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    /// <summary>
    /// A box with a coloured title bar (icon and text) above GroupBoxContent. The box's own
    /// BackgroundColor shows behind the content.
    /// </summary>
    public class GroupBox : TappableContentView
    {
        /// <summary>
        /// The view goes into body, the star row, so it fills whatever height the title bar leaves;
        /// a new value replaces the previous view, and null leaves the area under the title bar
        /// empty.
        /// </summary>
        public static readonly BindableProperty GroupBoxContentProperty = BindableProperty.Create(
            propertyName: nameof(GroupBoxContent),
            returnType: typeof(View),
            declaringType: typeof(GroupBox),
            defaultValue: null,
            propertyChanged: (b, o, n) => ((GroupBox)b).body.Content = (View)n);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            propertyName: nameof(Text),
            returnType: typeof(string),
            declaringType: typeof(GroupBox),
            defaultValue: null,
            propertyChanged: (b, o, n) => ((GroupBox)b).title.Text = (string)n);

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            propertyName: nameof(TextColor),
            returnType: typeof(Color),
            declaringType: typeof(GroupBox),
            defaultValue: Color.White,
            propertyChanged: (b, o, n) => ((GroupBox)b).title.TextColor = (Color)n);

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
            propertyName: nameof(FontSize),
            returnType: typeof(double),
            declaringType: typeof(GroupBox),
            defaultValue: 14d,
            propertyChanged: (b, o, n) => ((GroupBox)b).title.FontSize = (double)n);

        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(
            propertyName: nameof(HorizontalTextAlignment),
            returnType: typeof(TextAlignment),
            declaringType: typeof(GroupBox),
            defaultValue: TextAlignment.Start,
            propertyChanged: (b, o, n) => ((GroupBox)b).title.HorizontalTextAlignment = (TextAlignment)n);

        /// <summary>
        /// Spaces the title text from the icon column and the bar's edges; the default of 5 matches
        /// the label's initial margin.
        /// </summary>
        public static readonly BindableProperty LabelMarginProperty = BindableProperty.Create(
            propertyName: nameof(LabelMargin),
            returnType: typeof(Thickness),
            declaringType: typeof(GroupBox),
            defaultValue: new Thickness(5),
            propertyChanged: (b, o, n) => ((GroupBox)b).title.Margin = (Thickness)n);

        /// <summary>
        /// The Transparent default lets the box's own BackgroundColor show through the title bar as
        /// well as behind the content.
        /// </summary>
        public static readonly BindableProperty TitleBackgroundColorProperty = BindableProperty.Create(
            propertyName: nameof(TitleBackgroundColor),
            returnType: typeof(Color),
            declaringType: typeof(GroupBox),
            defaultValue: Color.Transparent,
            propertyChanged: (b, o, n) => ((GroupBox)b).titleBar.BackgroundColor = (Color)n);

        /// <summary>
        /// -1, the default, lets the bar size itself to its icon and text.
        /// </summary>
        public static readonly BindableProperty TitleHeightRequestProperty = BindableProperty.Create(
            propertyName: nameof(TitleHeightRequest),
            returnType: typeof(double),
            declaringType: typeof(GroupBox),
            defaultValue: -1d,
            propertyChanged: (b, o, n) => ((GroupBox)b).titleBar.HeightRequest = (double)n);

        /// <summary>
        /// Strings from XAML and theme resources convert to file sources. The icon takes no room
        /// while unset.
        /// </summary>
        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(
            propertyName: nameof(IconSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(GroupBox),
            defaultValue: null,
            propertyChanged: (b, o, n) =>
            {
                var box = (GroupBox)b;
                box.icon.Source = (ImageSource)n;
                // Hiding the image takes it out of layout, so the auto-width column shrinks to
                // nothing and the title starts at the bar's left edge; when shown, the 25-wide
                // icon plus a margin of 5 on each side takes 35 units.
                box.icon.IsVisible = n != null;
            });

        public View GroupBoxContent
        {
            get => (View)GetValue(GroupBoxContentProperty);
            set => SetValue(GroupBoxContentProperty, value);
        }
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }
        public TextAlignment HorizontalTextAlignment
        {
            get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
            set => SetValue(HorizontalTextAlignmentProperty, value);
        }
        public Thickness LabelMargin
        {
            get => (Thickness)GetValue(LabelMarginProperty);
            set => SetValue(LabelMarginProperty, value);
        }
        public Color TitleBackgroundColor
        {
            get => (Color)GetValue(TitleBackgroundColorProperty);
            set => SetValue(TitleBackgroundColorProperty, value);
        }
        public double TitleHeightRequest
        {
            get => (double)GetValue(TitleHeightRequestProperty);
            set => SetValue(TitleHeightRequestProperty, value);
        }
        public ImageSource IconSource
        {
            get => (ImageSource)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        /// <summary>
        /// Starts with the same font size, colour and margin as the property defaults, since
        /// setting a property to its default never runs its callback; vertical centring keeps the
        /// text level with a taller icon.
        /// </summary>
        private readonly Label title = new Label
        {
            FontSize = 14,
            TextColor = Color.White,
            Margin = new Thickness(5),
            VerticalTextAlignment = TextAlignment.Center
        };
        /// <summary>
        /// Fixed at 25 by 25 with a margin of 5, so a visible icon makes the auto-height bar at
        /// least 35 units tall unless TitleHeightRequest says otherwise; hidden to match the null
        /// IconSource default.
        /// </summary>
        private readonly Image icon = new Image
        {
            HeightRequest = 25,
            WidthRequest = 25,
            Margin = new Thickness(5),
            Aspect = Aspect.AspectFit,
            IsVisible = false
        };
        /// <summary>
        /// Column 0 sizes to the icon and column 1, the title, takes all the remaining width.
        /// </summary>
        private readonly Grid titleBar = new Grid
        {
            ColumnSpacing = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };
        private readonly ContentView body = new ContentView();

        public GroupBox()
        {
            // The arguments are view, column, row: the icon goes in column 0 and the title in
            // column 1, both in row 0.
            titleBar.Children.Add(icon, 0, 0);
            titleBar.Children.Add(title, 1, 0);

            var layout = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            // Here the indices put the title bar in row 0 and the body in row 1 of the single
            // column; zero row spacing keeps them flush.
            layout.Children.Add(titleBar, 0, 0);
            layout.Children.Add(body, 0, 1);
            // Callers put their view in GroupBoxContent rather than Content, since assigning
            // Content would replace this whole grid, title bar included.
            Content = layout;
        }
    }
}
