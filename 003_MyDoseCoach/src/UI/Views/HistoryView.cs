/*
 * Builds a day-grouped, newest-first history of titration records and shows it in a grouped
 * CollectionView whose item templates are all built in code. The constructor runs
 * InitializeComponent, which puts a converter, six templates and a HistoryDataTemplateSelector
 * into the view's resources and creates the list. RefreshData writes to that list, so it can only
 * run after construction. RefreshData walks the stored titrations in descending date order, asks
 * GetHistoryRecord for each entry's day group (adding gap groups for days without entries), and
 * turns each entry into a typed history item. The selector picks a template from each item's
 * ModelType, and the templates fetch the shared "cv" converter from the resources when an item is
 * realized.
 */
using MyDoseCoach.Models;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.Utils;
using MyDoseCoach.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyDoseCoach.UI.Controls;
using MyDoseCoach.UI.Converters;
using Xamarin.Forms.Internals;

namespace MyDoseCoach.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryView : Grid
    {
        /// <summary>
        /// Day groups in descending date order, rebuilt from empty by each RefreshData.
        /// GetHistoryRecord appends to this list and depends on that order.
        /// </summary>
        public List<HistoryItemsGroup> HistoryItems { get; private set; } = new List<HistoryItemsGroup>();

        /// <summary>
        /// Both references are set by InitializeComponent. list is the grouped CollectionView that
        /// RefreshData fills.
        /// </summary>
        private HistoryView self;
        private CollectionView list;

        public HistoryView()
        {
            // This is the hand-built method below, not a generated one. It must run before
            // RefreshData because it creates list.
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Because this is async void, callers cannot await it. On iOS it returns to the caller at
        /// the delay, and the scroll and reveal run afterwards.
        /// </summary>
        public async void RefreshData()
        {
            // HistoryItems is the same List instance on every refresh, and a plain List raises no
            // change notifications. Nulling the source first makes the later reassignment an
            // actual change, so the CollectionView reloads.
            list.ItemsSource = null;

            HistoryItems.Clear();

            // The timer wraps the whole refresh and records a named step at each stage.
            using (var executionTime = new MyDoseCoach.Utils.ExecutionTime("History Refresh Data"))
            {
                executionTime.Step("Care Plan Read");

                executionTime.Step("TitrationEntrys Read");
                
                // Sorted by the user's date, then by record time, both descending. The newest
                // day's group is created first, and every later entry falls on the same day as the
                // last group or an earlier one, which GetHistoryRecord's gap check relies on.
                foreach (var entry in App.MDCDatabase.Titrations.OrderByDescending(x => x.DateSpecifiedByUser).ThenByDescending(x => x.DateRecorded))
                {
                    // The group is fetched before the switch, so a day gets its group even when
                    // its entry adds no item, such as a hidden new dose cycle or a care plan
                    // change whose plan is gone.
                    HistoryItemsGroup record = GetHistoryRecord(entry);
                    switch (entry.DataType)
                    {
                        case (int)MeasurementProtocols.NewDoseCycle:

                            // The last item already in this day's group, used below to avoid
                            // repeating a marker.
                            var lastItem = record.LastOrDefault();

                            // Only an explicit false hides the marker; any other value shows it.
                            if (entry.ShowUser != false)
                            {
                                // A marker is added unless the group already ends with a marker
                                // for the exact same date and time. For example, two new-cycle
                                // entries stamped 08:00 on one day give one marker, while 08:00
                                // and 09:00 give two.
                                if(lastItem.GetType() != typeof(NewDoseCycleHistoryItem) || lastItem.Date != entry.DateSpecifiedByUser)
                                {
                                    record.Add(new NewDoseCycleHistoryItem()
                                    {
                                        Date = entry.DateSpecifiedByUser
                                    });
                                }
                            }
                            break;
                        // Glucose readings split on the hypoglycemic flag. Low events also carry
                        // the recording time and go to the LBS template; the others go to the FBG
                        // template.
                        case (int)MeasurementProtocols.BGLevel:

                            if (entry.BgHypoglycemic)
                            {
                                var lbsHistoryItem = new LBSHistoryItem
                                {
                                    Date = entry.DateSpecifiedByUser,
                                    UM = MyDoseCoach.Managers.CarePlanManager.GetLocalizedBgUom(entry.UnitOfMeasurement),
                                    Value = entry.VisualizationValue,
                                    RecordedDate = entry.DateRecorded
                                };

                                record.Add(lbsHistoryItem);
                            }
                            else
                            {
                                var historyItem = new FBGHistoryItem
                                {
                                    Date = entry.DateSpecifiedByUser,
                                    UM = MyDoseCoach.Managers.CarePlanManager.GetLocalizedBgUom(entry.UnitOfMeasurement),
                                    Value = entry.VisualizationValue
                                };

                                record.Add(historyItem);
                            }

                            break;
                        case (int)MeasurementProtocols.DoseTaken:

                            // Looks up the plan by the entry's foreign key; the result may be
                            // null, which the ?. below allows for.
                            CarePlanEntity carePlan = App.MDCDatabase.CarePlans.Where(x => x.Id == entry.FKCarePlan).FirstOrDefault();
                            // A threshold of 0 or less, or a plan no longer stored, disables the
                            // check. Otherwise a recommendation below it is shown as -1; for
                            // example, with threshold 2 and expected dose 1, the value is -1.
                            bool recommendedBMinorThanThreshold = carePlan?.MinDoseThreshold > 0 && entry.ExpectedDose < carePlan.MinDoseThreshold;

                            // The value is black when the taken dose equals the expected dose,
                            // otherwise the noncompliant color. The application resources must
                            // define that color key, because the indexer is used without a check.
                            // The -1 in RecommendedValue is a marker value; the insulin template
                            // binds DisplayRecommendedValue, not this property.
                            record.Add(new InsulinHistoryItem
                            {
                                Date = entry.DateSpecifiedByUser,
                                UM = Strings.units,
                                Value = entry.Value,
                                ValueColor = (entry.Value == entry.ExpectedDose) ? Color.Black : (Color)Application.Current.Resources["Color_history_noncompliant_dose"],
                                RecommendedUM = Strings.units,
                                RecommendedValue = recommendedBMinorThanThreshold ? -1 : entry.ExpectedDose
                            });


                            break;
                        case (int)MeasurementProtocols.CarePlanChange:

                            // Same lookup as for a dose. When no plan matches, the change adds no
                            // item, but the day's group has already been created.
                            var carePlanEntries = App.MDCDatabase.CarePlans.Where(x => x.Id == entry.FKCarePlan).FirstOrDefault();

                            if (carePlanEntries != null)
                            {
                                var carePlanItem = new CarePlanHistoryItem();

                                // Without an activation date, the item's Date keeps its initial
                                // value instead of the entry's date.
                                if (carePlanEntries.ActivationDate.HasValue)
                                {
                                    carePlanItem.Date = carePlanEntries.ActivationDate.Value;
                                }
                                               
                                // Both daily times are turned from stored second counts into
                                // DateTime values by TimeUtils.
                                carePlanItem.DosingTime = TimeUtils.FromSecondsToDateTime(carePlanEntries.DailyDoseTime);
                                carePlanItem.FBGTime = TimeUtils.FromSecondsToDateTime(carePlanEntries.DailyReadingTime);
                                // Brand and generic names are joined with an HTML line-break tag,
                                // not a newline.
                                carePlanItem.MedicineName = carePlanEntries.MedicationBrandName + "<br>" + carePlanEntries.MedicationGenericName;
                                record.Add(carePlanItem);
                            }
                            break;
                    }
                }

                executionTime.Step("History Data refreshed");
                // On iOS the list is hidden, filled, and given a short delay. Then it is scrolled
                // to the very end and back to the start, both without animation, before being
                // shown. The user sees only the final position at the top, which holds the newest
                // day.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    list.Opacity = 0;
                    list.ItemsSource = HistoryItems;

                    // With no groups the block is skipped, and the list stays at opacity 0 until a
                    // later refresh that has data.
                    if(HistoryItems.Count() > 0)
                    {
                        //Delay to avoid scrolling problems
                        await Task.Delay(300);
                        // If the last group has no items, such as a day whose only entry added
                        // nothing, the ?. and LastOrDefault pass null as the item here.
                        list.ScrollTo(HistoryItems.LastOrDefault()?.LastOrDefault(), null, ScrollToPosition.End, false);
                        list.ScrollTo(HistoryItems.FirstOrDefault()?.FirstOrDefault(), null, ScrollToPosition.Start, false);

                        list.Opacity = 1;
                    }
                    
                }
                else
                {
                    // Other platforms show the items at once, with no hiding or scroll adjustment.
                    list.ItemsSource = HistoryItems;
                }
                executionTime.Step("History viewed");
            }
        }

        /// <summary>
        /// Attached to the root of every item template. Its body is empty, so a binding change
        /// triggers no extra work.
        /// </summary>
        private void Template_BindingContextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Does the work a XAML file would: name scope, resources, templates, selector and the
        /// grouped list. Every template except no-info is a DataTemplate over a loader method, so
        /// the loader runs only when an item is realized, after Resources has been assigned here.
        /// That is why the loaders' lookups of "cv" find the converter. The same template instances
        /// are registered both as resources and on the selector. With IsGrouped set, each
        /// HistoryItemsGroup becomes a section headed by LoadGroupHeaderTemplate.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            var cultureConverter = new CultureValueConverter();
            var noInfoTemplate = LoadNoInfoTemplate();
            var fbgTemplate = new DataTemplate(LoadFbgTemplate);
            var lbsTemplate = new DataTemplate(LoadLbsTemplate);
            var insulinTemplate = new DataTemplate(LoadInsulinTemplate);
            var newDoseCycleTemplate = new DataTemplate(LoadNewDoseCycleTemplate);
            var carePlanTemplate = new DataTemplate(LoadCarePlanTemplate);

            var dataTemplateSelector = new HistoryDataTemplateSelector
            {
                CarePlanTemplate = carePlanTemplate,
                FBGTemplate = fbgTemplate,
                InsulinTemplate = insulinTemplate,
                LBSTemplate = lbsTemplate,
                NewDoseCycleTemplate = newDoseCycleTemplate,
                NoInfoTemplate = noInfoTemplate
            };

            var resources = new ResourceDictionary();
            resources.Add("cv", cultureConverter);
            resources.Add("noInfoTemplate", noInfoTemplate);
            resources.Add("fbgTemplate", fbgTemplate);
            resources.Add("lbsTemplate", lbsTemplate);
            resources.Add("insulinTemplate", insulinTemplate);
            resources.Add("newDoseCycleTemplate", newDoseCycleTemplate);
            resources.Add("carePlanTemplate", carePlanTemplate);
            resources.Add("dataTemplateSelector", dataTemplateSelector);
            Resources = resources;

            var collectionView = new CollectionView
            {
                Margin = new Thickness(20, 0, 20, 0),
                IsGrouped = true,
                ItemTemplate = dataTemplateSelector,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 1 },
                GroupHeaderTemplate = new DataTemplate(LoadGroupHeaderTemplate)
            };

            nameScope.RegisterName("self", this);
            if (StyleId == null)
            {
                StyleId = "self";
            }
            nameScope.RegisterName("list", collectionView);
            if (collectionView.StyleId == null)
            {
                collectionView.StyleId = "list";
            }

            self = this;
            list = collectionView;

            Children.Add(collectionView);
        }

        /// <summary>
        /// Returns the group for the entry's calendar day, creating it when absent. A gap group is
        /// inserted first when days are skipped, so empty stretches still get a heading.
        /// </summary>
        private HistoryItemsGroup GetHistoryRecord( TitrationEntry entry)
        {
            // Compares dates only, so entries at any time on the same day share one group.
            var foundGroup = HistoryItems.Where( x => x.DateStart.Date == entry.DateSpecifiedByUser.Date).FirstOrDefault();

            if (foundGroup == null )
            {

                // handle addition of non existent group heading for days with no entries
                var lastGroup = HistoryItems.LastOrDefault();
                // For the first entry there is no earlier group, so no gap is checked.
                if (  lastGroup != null )
                {
                    // Because entries arrive newest first, this counts the days from the entry up
                    // to the last group. For example, a last group on the 10th and an entry on the
                    // 7th give 3.
                    var daysDifference = ( lastGroup.DateStart.Date - entry.DateSpecifiedByUser.Date ).TotalDays;

                    if ( daysDifference > 1)
                    {
                        // Gap group from the day after the entry: with the 10th and the 7th it
                        // starts on the 8th and gets the 9th as its second value. With the 10th
                        // and the 8th (difference 2) it covers only the 9th, and the second value
                        // is null. A difference of 1 means consecutive days, so no gap group is
                        // added.
                        HistoryItems.Add(new HistoryItemsGroup(entry.DateSpecifiedByUser.Date.AddDays(1), 
                            daysDifference == 2 ? (DateTime?)null : lastGroup.DateStart.AddDays(-1)));

                    }
                }

                // The gap group, if any, was added just before this one, so the list stays in
                // descending date order.
                foundGroup = new HistoryItemsGroup(entry.DateSpecifiedByUser.Date, null);
                HistoryItems.Add(foundGroup);
            }

            return foundGroup;
        }

        /// <summary>
        /// A fixed, centered, bold message with no bindings. The selector falls back to it for any
        /// ModelType it does not handle.
        /// </summary>
        private DataTemplate LoadNoInfoTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Padding = new Thickness(5),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = Strings.HISTORY_LIST_NO_INFO_TEXT,
                    TextColor = Color.Black
                };
                label.BindingContextChanged += Template_BindingContextChanged;
                return label;
            });
        }

        /// <summary>
        /// Fasting glucose row: a 70-unit column holding the time and a star column holding an icon
        /// label with the value and unit.
        /// </summary>
        private Grid LoadFbgTemplate()
        {
            // Resolved when the template is realized. It is null if "cv" is not found, and the
            // bindings then run without a converter.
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
            var nameScope = new NameScope();
            NameScope.SetNameScope(gMain, nameScope);
            ((INameScope)nameScope).RegisterName("gMain", gMain);
            gMain.BindingContextChanged += Template_BindingContextChanged;

            var dateLabel = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            // Passes "t" to the converter as its parameter.
            dateLabel.SetBinding(Label.TextProperty, new Binding("Date", converter: converter, converterParameter: "t"));
            gMain.Children.Add(dateLabel);

            var valueLabel = new IconLabel
            {
                BackgroundColor = Color.White
            };
            // Goes in the star column; the date label stays in column 0, the default.
            Grid.SetColumn(valueLabel, 1);
            valueLabel.SetValue(IconLabel.HorizontalTextAlignmentProperty, TextAlignment.Start);
            valueLabel.SetDynamicResource(IconLabel.IconBackgroundColorProperty, "Color_panel_glucose_header");
            valueLabel.SetValue(IconLabel.IconSourceProperty, "icon_fluid_white.png");
            valueLabel.SetValue(IconLabel.LabelMarginProperty, new Thickness(21, 0, 0, 0));
            // Alpha 150 out of 255 makes the text a partly transparent black.
            valueLabel.SetValue(IconLabel.TextColorProperty, Color.FromRgba(0, 0, 0, 150));

            var valueSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 25
            };
            // The converter's output is then formatted with "{0:0}", which shows a number with no
            // decimals.
            valueSpan.SetBinding(Span.TextProperty, new Binding("Value", converter: converter, stringFormat: "{0:0}"));

            var unitSpan = new Span
            {
                FontSize = 10
            };
            unitSpan.SetBinding(Span.TextProperty, new Binding("UM"));

            // Value, a space and the unit form a single line in the icon label.
            var formattedText = new FormattedString();
            formattedText.Spans.Add(valueSpan);
            formattedText.Spans.Add(new Span { Text = " " });
            formattedText.Spans.Add(unitSpan);
            valueLabel.SetValue(IconLabel.FormattedTextProperty, formattedText);

            gMain.Children.Add(valueLabel);
            return gMain;
        }

        /// <summary>
        /// Searches the view's own resources, then the application's. It returns null when the key
        /// is absent or the value is not a converter, unlike the nested templates' lookups, which
        /// throw.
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

        /// <summary>
        /// A fresh builder is made for each realized item. root gives it the view's resources and
        /// event handler.
        /// </summary>
        private object LoadLbsTemplate() => new LowEventTemplate { root = this }.LoadDataTemplate();

        private sealed partial class LowEventTemplate
        {
            internal HistoryView root;

            internal object LoadDataTemplate()
            {
                // The type converter parses "70,*" into a 70-unit column and a star column, the
                // same layout as the fasting glucose row.
                var mainGrid = new Grid {
                    Padding = new Thickness(2),
                    ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("70,*"),
                    RowSpacing = 2
                };
                var nameScope = new NameScope();
                NameScope.SetNameScope(mainGrid, nameScope);
                ((INameScope)nameScope).RegisterName("gMain", mainGrid);
                // Sets the StyleId only if none is set yet, mirroring the name registered in the
                // scope.
                if (mainGrid.StyleId is null) {
                    mainGrid.StyleId = "gMain";
                }
                mainGrid.BindingContextChanged += root.Template_BindingContextChanged;
                {
                    var dateLabel = new Label {
                        FontSize = 13, HorizontalOptions = LayoutOptions.End
                    };
                    dateLabel.SetBinding(Label.TextProperty, new Binding("Date", converter: FindConverter("cv"), converterParameter: "t"));
                    dateLabel.VerticalOptions = LayoutOptions.Center;
                    mainGrid.Children.Add(dateLabel);
                }
                {
                    var eventLabel = new IconLabel {
                        BackgroundColor = Color.White, HorizontalTextAlignment = TextAlignment.Start
                    };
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
                        valueSpan.SetBinding(Span.TextProperty, new Binding("Value", converter: FindConverter("cv"), stringFormat: "{0:0}"));
                        // The value and the low caption share the "HYPO_Event" dynamic color, so
                        // both follow any change to that resource.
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
                        // Splits the label into two lines: value, unit and low caption first, then
                        // the recorded caption and recording time.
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
                        // The recording time goes through the converter with no parameter, unlike
                        // the entry time, which passes "t".
                        recordedDateSpan.SetBinding(Span.TextProperty, new Binding("RecordedDate", converter: FindConverter("cv")));
                        formattedText.Spans.Add(recordedDateSpan);
                    }
                    eventLabel.SetValue(IconLabel.FormattedTextProperty, formattedText);
                    mainGrid.Children.Add(eventLabel);
                }
                return mainGrid;
            }

            /// <summary>
            /// Checks the view's resources first. Otherwise the application indexer throws when the
            /// key is missing, and the cast throws when the value is not a converter.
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

        /// <summary>
        /// parentValues holds this view, so FindResource searches the view's resources before the
        /// application's.
        /// </summary>
        private object LoadInsulinTemplate() => new InsulinTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate();

        private sealed partial class InsulinTemplate
        {
            internal HistoryView root;
            internal object[] parentValues;

            /// <summary>
            /// Dose row laid out as a 2-by-3 grid: row 0 holds the taken and suggested headers over
            /// columns 1 and 2, and row 1 holds the time, the taken value and the recommended
            /// value.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var gMain = new Grid();
                var nameScope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(gMain, nameScope);
                ((INameScope)nameScope).RegisterName("gMain", gMain);
                if (gMain.StyleId == null)
                    gMain.StyleId = "gMain";
                gMain.Padding = new Thickness(2d);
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
                // The time sits in row 1 beside the values, leaving the first cell of row 0 empty.
                Grid.SetRow(dateLabel, 1);
                dateLabel.FontSize = 12d;
                dateLabel.HorizontalOptions = LayoutOptions.End;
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
                takenLabel.SetValue(IconLabel.HorizontalTextAlignmentProperty, TextAlignment.Start);
                takenLabel.SetDynamicResource(IconLabel.IconBackgroundColorProperty, "Color_panel_insulin_header");
                takenLabel.SetValue(IconLabel.IconSourceProperty, "icon_pen_white.png");
                takenLabel.SetValue(IconLabel.LabelMarginProperty, new Thickness(21d, 0d, 0d, 0d));
                takenLabel.SetValue(IconLabel.TextColorProperty, Color.Black);

                var valueSpan = new Span();
                valueSpan.FontAttributes = FontAttributes.Bold;
                valueSpan.FontSize = 25d;
                valueSpan.SetBinding(Span.TextProperty, new Binding("Value", converter: (IValueConverter)FindResource("cv"), stringFormat: "{0:0}"));
                // The color comes from the ValueColor that RefreshData set by comparing the taken
                // dose with the expected one.
                valueSpan.SetBinding(Span.TextColorProperty, new Binding("ValueColor"));

                var unitSpan = new Span();
                unitSpan.SetBinding(Span.TextProperty, new Binding("UM"));

                var takenText = new FormattedString();
                takenText.Spans.Add(valueSpan);
                takenText.Spans.Add(new Span { Text = " " });
                takenText.Spans.Add(unitSpan);
                takenLabel.SetValue(IconLabel.FormattedTextProperty, takenText);
                gMain.Children.Add(takenLabel);

                var recordedHeaderLabel = new Label();
                Grid.SetColumn(recordedHeaderLabel, 2);
                recordedHeaderLabel.FontSize = 10d;
                recordedHeaderLabel.HorizontalOptions = LayoutOptions.Center;
                recordedHeaderLabel.Text = Strings.HISTORY_LIST_SUGGESTED;
                recordedHeaderLabel.VerticalOptions = LayoutOptions.End;
                gMain.Children.Add(recordedHeaderLabel);

                var recommendedFrame = new Frame();
                Grid.SetRow(recommendedFrame, 1);
                Grid.SetColumn(recommendedFrame, 2);
                recommendedFrame.Padding = new Thickness(0d);
                // Semi-transparent white background behind the recommended value.
                recommendedFrame.BackgroundColor = new Color(1d, 1d, 1d, 0.6666666865348816);
                recommendedFrame.HasShadow = false;

                var recommendedLabel = new Label();
                recommendedLabel.Margin = new Thickness(5d, 0d, 0d, 0d);
                recommendedLabel.Opacity = 1d;
                recommendedLabel.VerticalOptions = LayoutOptions.Center;

                var recommendedValueSpan = new Span();
                recommendedValueSpan.FontAttributes = FontAttributes.Bold;
                // Binds DisplayRecommendedValue rather than the RecommendedValue that RefreshData
                // fills.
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
            /// Searches each parent in turn, as either an element's resources or a dictionary, then
            /// the application. It throws KeyNotFoundException when none has the key.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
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

		/// <summary>
		/// Divider row: a centered caption with a one-unit black line on each side.
		/// </summary>
		private View LoadNewDoseCycleTemplate()
		{
			// The two star columns split the leftover width evenly, so the lines are equal in
			// length and the auto-sized caption stays centered.
			var grid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star }
				},
				ColumnSpacing = 0
			};
			grid.BindingContextChanged += Template_BindingContextChanged;

			var leftLine = new BoxView
			{
				HeightRequest = 1,
				VerticalOptions = LayoutOptions.Center,
				Color = Color.Black
			};
			grid.Children.Add(leftLine);

			var label = new Label
			{
				Margin = new Thickness(20, 0, 20, 0),
				Padding = new Thickness(5),
				FontAttributes = FontAttributes.Bold,
				FontFamily = "Light",
				FontSize = 14,
				HorizontalTextAlignment = TextAlignment.Center,
				Text = Strings.HISTORY_LIST_NEW_DOSE_PLAN,
				TextColor = Color.Black
			};
			Grid.SetColumn(label, 1);
			grid.Children.Add(label);

			var rightLine = new BoxView
			{
				HeightRequest = 1,
				VerticalOptions = LayoutOptions.Center,
				Color = Color.Black
			};
			Grid.SetColumn(rightLine, 2);
			grid.Children.Add(rightLine);

			return grid;
		}

		/// <summary>
		/// Care plan row: an HTML-capable label inside a shadowless, clipped frame.
		/// </summary>
		private View LoadCarePlanTemplate()
		{
			var grid = new Grid();
			grid.BindingContextChanged += Template_BindingContextChanged;

			// The negative bottom margin pulls the frame's lower edge up into the label.
			var label = new LabelHtml
			{
				Margin = new Thickness(8, 8, 8, -10),
				HorizontalTextAlignment = TextAlignment.Center
			};
			// Binds the item's Text property by path.
			label.SetBinding(Label.TextProperty, "Text");

			var frame = new Frame
			{
				Margin = new Thickness(0, 10, 0, 10),
				Padding = new Thickness(1),
				HasShadow = false,
				IsClippedToBounds = true,
				Content = label
			};
			grid.Children.Add(frame);

			return grid;
		}

		/// <summary>
		/// Section header for each day group, bound to the group's Header in white text.
		/// </summary>
		private View LoadGroupHeaderTemplate()
		{
			var label = new Label
			{
				TextColor = Color.White
			};
			label.SetBinding(Label.TextProperty, "Header");
			return label;
		}
    }

	/// <summary>
	/// Maps each history item to one of the templates that InitializeComponent builds.
	/// </summary>
	public class HistoryDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate CarePlanTemplate { get; set; }
		public DataTemplate InsulinTemplate { get; set; }
		public DataTemplate LBSTemplate { get; set; }
		public DataTemplate FBGTemplate { get; set; }
		public DataTemplate NoInfoTemplate { get; set; }
		public DataTemplate NewDoseCycleTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			// Each handled ModelType has its own template; any other value gets NoInfoTemplate.
			switch ((item as BaseHistoryItem).ModelType)
			{
				case BaseHistoryItem.HistoryItemType.CarePlan:
					return CarePlanTemplate;

				case BaseHistoryItem.HistoryItemType.Insulin:
					return InsulinTemplate;

				case BaseHistoryItem.HistoryItemType.LBS:
					return LBSTemplate;

				case BaseHistoryItem.HistoryItemType.FBG:
					return FBGTemplate;

				case BaseHistoryItem.HistoryItemType.NewDoseCycle:
					return NewDoseCycleTemplate;

				default:
					return NoInfoTemplate;
			}
		}
	}
}
