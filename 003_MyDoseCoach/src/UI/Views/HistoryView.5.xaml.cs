using MyDoseCoach.Resources.Localization;
using MyDoseCoach.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MyDoseCoach.UI.Views
{
    public partial class HistoryView : Grid
    {
        private sealed partial class LowEventTemplate
        {
            internal object LoadDataTemplate()
            {
                var mainGrid = new Grid {
                    Padding = new Thickness(2),
                    ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("70,*"),
                    RowSpacing = 2
                };
                // The row gets its own name scope so "gMain" is registered once per row and does
                // not clash with the same name in other rows.
                var nameScope = new NameScope();
                NameScope.SetNameScope(mainGrid, nameScope);
                ((INameScope)nameScope).RegisterName("gMain", mainGrid);
                // A StyleId that is already set is kept, so "gMain" is only a default.
                if (mainGrid.StyleId is null) {
                    mainGrid.StyleId = "gMain";
                }
                // Each row reports binding context changes to the owning view through root.
                mainGrid.BindingContextChanged += root.Template_BindingContextChanged;
                {
                    var dateLabel = new Label {
                        FontSize = 13, HorizontalOptions = LayoutOptions.End
                    };
                    // The "t" parameter is handed to the shared "cv" converter when it formats
                    // Date.
                    dateLabel.SetBinding(Label.TextProperty, new Binding("Date", converter: FindConverter("cv"), converterParameter: "t"));
                    dateLabel.VerticalOptions = LayoutOptions.Center;
                    mainGrid.Children.Add(dateLabel);
                }
                {
                    var eventLabel = new IconLabel {
                        BackgroundColor = Color.White, HorizontalTextAlignment = TextAlignment.Start
                    };
                    // Column 1 is the "*" column, so the panel takes all the width left after the
                    // 70-unit date column.
                    Grid.SetColumn(eventLabel, 1);
                    eventLabel.SetDynamicResource(IconLabel.IconBackgroundColorProperty, "Color_panel_glucose_header");
                    eventLabel.IconSource = "icon_fluid_white.png";
                    eventLabel.LabelMargin = new Thickness(21.0, 0.0, 0.0, 0.0);
                    eventLabel.LabelPadding = new Thickness(2.0);
                    eventLabel.TextColor = Color.Black;
                    var formattedText = new FormattedString();
                    {
                        var valueSpan = new Span {
                            FontAttributes = FontAttributes.Bold, FontSize = 25
                        };
                        // "{0:0}" shows the converted value with no decimals, e.g. 3.6 becomes
                        // "4".
                        valueSpan.SetBinding(Span.TextProperty, new Binding("Value", converter: FindConverter("cv"), stringFormat: "{0:0}"));
                        // Dynamic resources follow theme changes at run time, so the value and the
                        // "low" caption keep the same event colour.
                        valueSpan.SetDynamicResource(Span.TextColorProperty, "HYPO_Event");
                        formattedText.Spans.Add(valueSpan);
                    }
                    {
                        var space1 = new Span {
                            Text = " "
                        };
                        formattedText.Spans.Add(space1);
                    }
                    {
                        var unitSpan = new Span {
                            FontSize = 10
                        };
                        unitSpan.SetBinding(Span.TextProperty, new Binding("UM"));
                        formattedText.Spans.Add(unitSpan);
                    }
                    {
                        var space2 = new Span {
                            Text = " "
                        };
                        formattedText.Spans.Add(space2);
                    }
                    {
                        var lowSpan = new Span {
                            FontFamily = "Regular", FontSize = 15, Text = Strings.HISTORY_LIST_LOW_BG
                        };
                        lowSpan.SetDynamicResource(Span.TextColorProperty, "HYPO_Event");
                        formattedText.Spans.Add(lowSpan);
                    }
                    {
                        // The line break puts the recorded caption and date on a second line under
                        // the value, unit and "low" text.
                        var lineBreak = new Span {
                            Text = "\n"
                        };
                        formattedText.Spans.Add(lineBreak);
                    }
                    {
                        var recordedCaptionSpan = new Span {
                            FontSize = 9, Text = Strings.HISTORY_LIST_LOW_RECORDED
                        };
                        formattedText.Spans.Add(recordedCaptionSpan);
                    }
                    {
                        var space3 = new Span {
                            Text = " "
                        };
                        formattedText.Spans.Add(space3);
                    }
                    {
                        var recordedDateSpan = new Span {
                            FontSize = 11
                        };
                        recordedDateSpan.SetBinding(Span.TextProperty, new Binding("RecordedDate", converter: FindConverter("cv")));
                        formattedText.Spans.Add(recordedDateSpan);
                    }
                    // The spans are assigned only once the whole list is built, so the label gets
                    // the finished text in one step.
                    eventLabel.SetValue(IconLabel.FormattedTextProperty, formattedText);
                    mainGrid.Children.Add(eventLabel);
                }
                return mainGrid;
            }

            /// <summary>
            /// A converter in the view's own resources wins over one in the application resources.
            /// If neither has the key, the application lookup throws KeyNotFoundException. A
            /// resource that is not an IValueConverter throws InvalidCastException.
            /// </summary>
            private IValueConverter FindConverter(string key)
            {
                object value;
                if (root.Resources != null && root.Resources.TryGetValue(key, out value)) {
                    return (IValueConverter)value;
                }
                return (IValueConverter)Application.Current.Resources[key];
            }
        }
    }
}
