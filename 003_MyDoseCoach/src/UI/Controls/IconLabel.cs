/*
 * Lays out one grid row: an auto-width Frame around an Image, then a star-width Label taking the
 * rest. Each bindable property's change callback pushes its value straight into the label, the
 * image or the frame. IconSize, IconMargin and RoundedBackground instead all go through
 * UpdateIcon, which sets size, padding and corner radius together because the radius is derived
 * from the other two. The constructor wires the frame and label into the row once; after that only
 * property changes alter them.
 */
using System;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    /// <summary>
    /// A label with an icon at its start. The icon sits on IconBackgroundColor, a circle when
    /// RoundedBackground is set. Content is the inner row, so hiding it keeps the control's place.
    /// </summary>
    public class IconLabel : TappableContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            propertyName: nameof(Text),
            returnType: typeof(string),
            declaringType: typeof(IconLabel),
            defaultValue: null,
            propertyChanged: (b, o, n) => ((IconLabel)b).label.Text = (string)n);

        /// <summary>
        /// Handed to the inner Label, which becomes its parent, so the spans' bindings use this
        /// control's binding context.
        /// </summary>
        public static readonly BindableProperty FormattedTextProperty = BindableProperty.Create(
            propertyName: nameof(FormattedText),
            returnType: typeof(FormattedString),
            declaringType: typeof(IconLabel),
            defaultValue: null,
            propertyChanged: (b, o, n) => ((IconLabel)b).label.FormattedText = (FormattedString)n);

        /// <summary>
        /// Color.Default leaves the label with the platform's own text colour.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            propertyName: nameof(TextColor),
            returnType: typeof(Color),
            declaringType: typeof(IconLabel),
            defaultValue: Color.Default,
            propertyChanged: (b, o, n) => ((IconLabel)b).label.TextColor = (Color)n);

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
            propertyName: nameof(FontSize),
            returnType: typeof(double),
            declaringType: typeof(IconLabel),
            defaultValue: 14d,
            propertyChanged: (b, o, n) => ((IconLabel)b).label.FontSize = (double)n);

        /// <summary>
        /// Defaults to Center, unlike GroupBox's Start, and the label's initializer repeats that so
        /// the first layout agrees with the property.
        /// </summary>
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(
            propertyName: nameof(HorizontalTextAlignment),
            returnType: typeof(TextAlignment),
            declaringType: typeof(IconLabel),
            defaultValue: TextAlignment.Center,
            propertyChanged: (b, o, n) => ((IconLabel)b).label.HorizontalTextAlignment = (TextAlignment)n);

        /// <summary>
        /// TextType.Html has the label render Text as HTML markup instead of plain characters.
        /// </summary>
        public static readonly BindableProperty LabelTypeProperty = BindableProperty.Create(
            propertyName: nameof(LabelType),
            returnType: typeof(TextType),
            declaringType: typeof(IconLabel),
            defaultValue: TextType.Text,
            propertyChanged: (b, o, n) => ((IconLabel)b).label.TextType = (TextType)n);

        /// <summary>
        /// The 10-unit left and right defaults separate the text from the icon frame and from the
        /// control's far edge.
        /// </summary>
        public static readonly BindableProperty LabelMarginProperty = BindableProperty.Create(
            propertyName: nameof(LabelMargin),
            returnType: typeof(Thickness),
            declaringType: typeof(IconLabel),
            defaultValue: new Thickness(10, 0, 10, 0),
            propertyChanged: (b, o, n) => ((IconLabel)b).label.Margin = (Thickness)n);

        public static readonly BindableProperty LabelPaddingProperty = BindableProperty.Create(
            propertyName: nameof(LabelPadding),
            returnType: typeof(Thickness),
            declaringType: typeof(IconLabel),
            defaultValue: default(Thickness),
            propertyChanged: (b, o, n) => ((IconLabel)b).label.Padding = (Thickness)n);

        /// <summary>
        /// Theme resources name icons as strings; ImageSource's implicit conversion turns them into
        /// file sources.
        /// </summary>
        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(
            propertyName: nameof(IconSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(IconLabel),
            defaultValue: null,
            propertyChanged: (b, o, n) => ((IconLabel)b).icon.Source = (ImageSource)n);

        /// <summary>
        /// Both the Image's width and height requests follow IconSize, so the icon area is always
        /// square before padding.
        /// </summary>
        public static readonly BindableProperty IconSizeProperty = BindableProperty.Create(
            propertyName: nameof(IconSize),
            returnType: typeof(double),
            declaringType: typeof(IconLabel),
            defaultValue: 25d,
            propertyChanged: (b, o, n) => ((IconLabel)b).UpdateIcon());

        /// <summary>
        /// Becomes the frame's padding rather than the image's margin, so IconBackgroundColor fills
        /// the margin area too.
        /// </summary>
        public static readonly BindableProperty IconMarginProperty = BindableProperty.Create(
            propertyName: nameof(IconMargin),
            returnType: typeof(Thickness),
            declaringType: typeof(IconLabel),
            defaultValue: new Thickness(5),
            propertyChanged: (b, o, n) => ((IconLabel)b).UpdateIcon());

        /// <summary>
        /// Colours only the frame around the image; Transparent lets the control's own background
        /// show.
        /// </summary>
        public static readonly BindableProperty IconBackgroundColorProperty = BindableProperty.Create(
            propertyName: nameof(IconBackgroundColor),
            returnType: typeof(Color),
            declaringType: typeof(IconLabel),
            defaultValue: Color.Transparent,
            propertyChanged: (b, o, n) => ((IconLabel)b).iconFrame.BackgroundColor = (Color)n);

        /// <summary>
        /// When true the frame's corner radius is half its width, giving a circle; when false the
        /// corners are square.
        /// </summary>
        public static readonly BindableProperty RoundedBackgroundProperty = BindableProperty.Create(
            propertyName: nameof(RoundedBackground),
            returnType: typeof(bool),
            declaringType: typeof(IconLabel),
            defaultValue: false,
            propertyChanged: (b, o, n) => ((IconLabel)b).UpdateIcon());

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        public FormattedString FormattedText
        {
            get => (FormattedString)GetValue(FormattedTextProperty);
            set => SetValue(FormattedTextProperty, value);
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
        public TextType LabelType
        {
            get => (TextType)GetValue(LabelTypeProperty);
            set => SetValue(LabelTypeProperty, value);
        }
        public Thickness LabelMargin
        {
            get => (Thickness)GetValue(LabelMarginProperty);
            set => SetValue(LabelMarginProperty, value);
        }
        public Thickness LabelPadding
        {
            get => (Thickness)GetValue(LabelPaddingProperty);
            set => SetValue(LabelPaddingProperty, value);
        }
        public ImageSource IconSource
        {
            get => (ImageSource)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }
        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }
        public Thickness IconMargin
        {
            get => (Thickness)GetValue(IconMarginProperty);
            set => SetValue(IconMarginProperty, value);
        }
        public Color IconBackgroundColor
        {
            get => (Color)GetValue(IconBackgroundColorProperty);
            set => SetValue(IconBackgroundColorProperty, value);
        }
        public bool RoundedBackground
        {
            get => (bool)GetValue(RoundedBackgroundProperty);
            set => SetValue(RoundedBackgroundProperty, value);
        }

        /// <summary>
        /// Starts with the same font size, alignment and margin as the property defaults, because
        /// callbacks never run for a default value.
        /// </summary>
        private readonly Label label = new Label
        {
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            Margin = new Thickness(10, 0, 10, 0)
        };
        /// <summary>
        /// AspectFit scales the picture to fit the square request without cropping or stretching.
        /// </summary>
        private readonly Image icon = new Image { Aspect = Aspect.AspectFit };
        /// <summary>
        /// Clipping to bounds trims the image to the rounded corners; vertical centring keeps the
        /// icon level with a label taller than it.
        /// </summary>
        private readonly Frame iconFrame = new Frame
        {
            HasShadow = false,
            IsClippedToBounds = true,
            BackgroundColor = Color.Transparent,
            VerticalOptions = LayoutOptions.Center
        };

        public IconLabel()
        {
            iconFrame.Content = icon;
            // The geometry defaults (size 25, margin 5, not rounded) never trigger UpdateIcon on
            // their own, so without this call the image would have no size request and the frame
            // would keep its own default padding.
            UpdateIcon();

            // Column 0 is as wide as the icon frame; column 1 gives the label the rest.
            var row = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            row.Children.Add(iconFrame, 0, 0);
            row.Children.Add(label, 1, 0);
            // Text and icon are reached through the properties; assigning Content from outside
            // would drop both inner views.
            Content = row;
        }

        /// <summary>
        /// IconMargin is the frame's padding, so a rounded background is a circle of IconSize plus
        /// that padding.
        /// </summary>
        private void UpdateIcon()
        {
            // Rerun on every geometry change so size, padding and radius always agree.
            icon.WidthRequest = IconSize;
            icon.HeightRequest = IconSize;
            iconFrame.Padding = IconMargin;
            // Worked example: IconSize 25 and IconMargin 5 make a 35-wide frame, so the radius is
            // 17.5. Only the horizontal margins enter the sum; the frame's height is IconSize plus
            // the vertical margins, so it is a true circle only when those add up to the same.
            iconFrame.CornerRadius = RoundedBackground ? (float)((IconSize + IconMargin.HorizontalThickness) / 2) : 0;
        }
    }
}
