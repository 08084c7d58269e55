using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

using MyDoseCoach.UI.Controls;
using MyDoseCoach.Resources.Localization;

namespace MyDoseCoach.UI.Views
{
    public partial class HistoryView : Grid
    {
        private sealed partial class ih
        {
            /// <summary>
            /// Builds the visual tree for one history row: a 3-column grid with captions in row 0
            /// and values in row 1. Column 0 holds only the time, in row 1, so its caption cell
            /// stays empty.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var gMain = new Grid();
                var nameScope = new global::Xamarin.Forms.Internals.NameScope();
                // The name scope is attached to the row root so "gMain" resolves within this row
                // only; each call creates a fresh scope, so repeated rows do not collide on the
                // name.
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(gMain, nameScope);
                ((INameScope)nameScope).RegisterName("gMain", gMain);
                // StyleId is set only when nothing has assigned it yet, so an existing StyleId is
                // kept.
                if (gMain.StyleId == null)
                    gMain.StyleId = "gMain";
                gMain.Padding = new Thickness(2d);
                // The handler on root runs whenever a row is rebound to a different item, which is
                // when per-item adjustments can be made.
                gMain.BindingContextChanged += root.Template_BindingContextChanged;
                gMain.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(70d) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                };
                gMain.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                };
                gMain.RowSpacing = 2d;

                var dateLabel = new Label();
                Grid.SetRow(dateLabel, 1);
                dateLabel.FontSize = 12d;
                dateLabel.HorizontalOptions = LayoutOptions.End;
                // The shared "cv" converter receives "t" as its parameter for the date;
                // FindResource throws if "cv" is not defined in any searched scope.
                dateLabel.SetBinding(Label.TextProperty, new Binding("Date", converter: (IValueConverter)FindResource("cv"), converterParameter: "t"));
                dateLabel.VerticalOptions = LayoutOptions.Center;
                gMain.Children.Add(dateLabel);

                var takenHeaderLabel = new Label();
                Grid.SetColumn(takenHeaderLabel, 1);
                takenHeaderLabel.FontSize = 10d;
                takenHeaderLabel.HorizontalOptions = LayoutOptions.Center;
                takenHeaderLabel.Text = Strings.HISTORY_LIST_TAKEN;
                takenHeaderLabel.VerticalOptions = LayoutOptions.End;
                gMain.Children.Add(takenHeaderLabel);

                var takenLabel = new IconLabel();
                Grid.SetRow(takenLabel, 1);
                Grid.SetColumn(takenLabel, 1);
                takenLabel.BackgroundColor = Color.White;
                // Set through the bindable properties rather than CLR setters, so IconLabel's own
                // property-changed logic applies.
                takenLabel.SetValue(IconLabel.HorizontalTextAlignmentProperty, TextAlignment.Start);
                takenLabel.SetDynamicResource(IconLabel.IconBackgroundColorProperty, "Color_panel_insulin_header");
                takenLabel.SetValue(IconLabel.IconSourceProperty, "icon_pen_white.png");
                // Left margin of 21 keeps the text clear of the pen icon drawn at the label's
                // start.
                takenLabel.SetValue(IconLabel.LabelMarginProperty, new Thickness(21d, 0d, 0d, 0d));
                takenLabel.SetValue(IconLabel.TextColorProperty, Color.Black);

                var valueSpan = new Span();
                valueSpan.FontAttributes = FontAttributes.Bold;
                valueSpan.FontSize = 25d;
                // The "{0:0}" format gives no decimals, so a dose of 4.6 shows as "5" when the
                // converted value is numeric.
                valueSpan.SetBinding(Span.TextProperty, new Binding("Value", converter: (IValueConverter)FindResource("cv"), stringFormat: "{0:0}"));
                valueSpan.SetBinding(Span.TextColorProperty, new Binding("ValueColor"));

                var unitSpan = new Span();
                unitSpan.SetBinding(Span.TextProperty, new Binding("UM"));

                var takenText = new FormattedString();
                takenText.Spans.Add(valueSpan);
                // A literal space span separates the value from its unit; without it they render
                // joined, as "5U".
                takenText.Spans.Add(new Span { Text = " " });
                takenText.Spans.Add(unitSpan);
                takenLabel.SetValue(IconLabel.FormattedTextProperty, takenText);
                gMain.Children.Add(takenLabel);

                var recordedHeaderLabel = new Label();
                Grid.SetColumn(recordedHeaderLabel, 2);
                recordedHeaderLabel.FontSize = 10d;
                recordedHeaderLabel.HorizontalOptions = LayoutOptions.Center;
                recordedHeaderLabel.Text = Strings.HISTORY_LIST_LOW_RECORDED;
                recordedHeaderLabel.VerticalOptions = LayoutOptions.End;
                gMain.Children.Add(recordedHeaderLabel);

                var recommendedFrame = new Frame();
                Grid.SetRow(recommendedFrame, 1);
                Grid.SetColumn(recommendedFrame, 2);
                recommendedFrame.Padding = new Thickness(0d);
                // Alpha 0.6666666865348816 is 2/3 as a single-precision float, giving a
                // semi-transparent white behind the recommended dose.
                recommendedFrame.BackgroundColor = new Color(1d, 1d, 1d, 0.6666666865348816);
                recommendedFrame.HasShadow = false;

                var recommendedLabel = new Label();
                recommendedLabel.Margin = new Thickness(5d, 0d, 0d, 0d);
                // Opacity 1 keeps the text fully opaque; only the frame background is translucent.
                recommendedLabel.Opacity = 1d;
                recommendedLabel.VerticalOptions = LayoutOptions.Center;

                var recommendedValueSpan = new Span();
                recommendedValueSpan.FontAttributes = FontAttributes.Bold;
                recommendedValueSpan.SetBinding(Span.TextProperty, new Binding("DisplayRecommendedValue", converter: (IValueConverter)FindResource("cv")));

                var recommendedUnitSpan = new Span();
                recommendedUnitSpan.FontSize = 10d;
                recommendedUnitSpan.SetBinding(Span.TextProperty, new Binding("RecommendedUM"));

                var recommendedText = new FormattedString();
                recommendedText.Spans.Add(recommendedValueSpan);
                recommendedText.Spans.Add(new Span { Text = " " });
                recommendedText.Spans.Add(recommendedUnitSpan);
                recommendedLabel.FormattedText = recommendedText;

                recommendedFrame.Content = recommendedLabel;
                gMain.Children.Add(recommendedFrame);
                return gMain;
            }

            /// <summary>
            /// Looks up a resource by key, checking each entry of parentValues in order, then
            /// application resources. The first match wins, so closer scopes shadow outer ones.
            /// Throws KeyNotFoundException when no scope defines the key.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // A VisualElement's own Resources are checked only when not null.
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out value))
                            return value;
                        if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out value))
                            return value;
                    }
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
