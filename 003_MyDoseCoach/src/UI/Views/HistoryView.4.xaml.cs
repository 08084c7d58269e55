using System;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.UI.Controls;
using MyDoseCoach.UI.ViewModels;
using MyDoseCoach.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MyDoseCoach.UI.Views
{
    public partial class HistoryView : Grid
    {
        /// <summary>
        /// Builds one history row in code: a 70-unit column for the reading time and a star column
        /// for the value panel, with a fresh name scope per row.
        /// </summary>
        private Grid CreateHistoryItemTemplate()
        {
            var converter = FindConverter("cv");

            var gMain = new Grid
            {
                StyleId = "gMain",
                Padding = new Thickness(2),
                RowSpacing = 2,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(70) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            // Each row gets its own name scope so "gMain" can be registered in every instance
            // without clashing with other rows.
            var nameScope = new NameScope();
            NameScope.SetNameScope(gMain, nameScope);
            ((INameScope)nameScope).RegisterName("gMain", gMain);
            // The handler runs each time a row is given a new entry, so the row can react when its
            // data changes.
            gMain.BindingContextChanged += Template_BindingContextChanged;

            var dateLabel = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            // The converter receives "t" as its parameter and the Date as input; if no "cv"
            // resource exists, the raw value is bound.
            dateLabel.SetBinding(Label.TextProperty, new Binding("Date", converter: converter, converterParameter: "t"));
            gMain.Children.Add(dateLabel);

            var valueLabel = new IconLabel
            {
                BackgroundColor = Color.White
            };
            Grid.SetColumn(valueLabel, 1);
            valueLabel.SetValue(IconLabel.HorizontalTextAlignmentProperty, TextAlignment.Start);
            valueLabel.SetDynamicResource(IconLabel.IconBackgroundColorProperty, "Color_panel_glucose_header");
            valueLabel.SetValue(IconLabel.IconSourceProperty, "icon_fluid_white.png");
            valueLabel.SetValue(IconLabel.LabelMarginProperty, new Thickness(21, 0, 0, 0));
            valueLabel.SetValue(IconLabel.TextColorProperty, Color.FromRgba(0, 0, 0, 150));

            var valueSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 25
            };
            // The stringFormat "{0:0}" rounds to a whole number, so 123.6 shows as "124".
            valueSpan.SetBinding(Span.TextProperty, new Binding("Value", converter: converter, stringFormat: "{0:0}"));

            var unitSpan = new Span
            {
                FontSize = 10
            };
            unitSpan.SetBinding(Span.TextProperty, new Binding("UM"));

            var formattedText = new FormattedString();
            formattedText.Spans.Add(valueSpan);
            // The separate space span keeps the value and its unit apart, as in "124 mg/dL".
            formattedText.Spans.Add(new Span { Text = " " });
            formattedText.Spans.Add(unitSpan);
            valueLabel.SetValue(IconLabel.FormattedTextProperty, formattedText);

            gMain.Children.Add(valueLabel);
            return gMain;
        }

        /// <summary>
        /// Looks in the view's own resources before the application's, so a local entry wins;
        /// returns null when the key is absent or holds no converter.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}
