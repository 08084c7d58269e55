using MyDoseCoach.Models;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryView : Grid
    {
        public List<HistoryItemsGroup> HistoryItems { get; private set; } = new List<HistoryItemsGroup>();

        public HistoryView()
        {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Async void, so callers cannot await it: the iOS branch is still running after the first
        /// await when this returns.
        /// </summary>
        public async void RefreshData()
        {
            // Detach the list before clearing the shared collection so it never renders a
            // half-rebuilt history.
            list.ItemsSource = null;

            HistoryItems.Clear();

            using (var executaionTime = new MyDoseCoach.Utils.ExecutionTime("History Refresh Data"))
            {
                executaionTime.Step("Care Plan Read");

                executaionTime.Step("TitrationEntrys Read");
                
                // Newest first by the user's date, with the recorded time breaking ties, so each
                // group's items are added in display order.
                foreach (var entry in App.MDCDatabase.Titrations.OrderByDescending(x => x.DateSpecifiedByUser).ThenByDescending(x => x.DateRecorded))
                {
                    HistoryItemsGroup record = GetHistoryRecord(entry);
                    switch (entry.DataType)
                    {
                        case (int)MeasurementProtocols.NewDoseCycle:

                            var nddici = record.LastOrDefault();

                            // Any value other than false counts as visible.
                            if (entry.ShowUser != false)
                            {
                                // Because entries arrive in descending order, repeated cycle
                                // starts on the same date are adjacent. Comparing with the group's
                                // last item collapses them into one marker.
                                if(nddici.GetType() != typeof(NewDoseCycleHistoryItem) || nddici.Date != entry.DateSpecifiedByUser)
                                {
                                    record.Add(new NewDoseCycleHistoryItem()
                                    {
                                        Date = entry.DateSpecifiedByUser
                                    });
                                }
                            }
                            break;
                        case (int)MeasurementProtocols.BGLevel:

                            // Low readings get their own item type, which also carries the
                            // recorded time.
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

                            CarePlanEntity carePlan = App.MDCDatabase.CarePlans.Where(x => x.Id == entry.FKCarePlan).FirstOrDefault();
                            // A threshold of 0 or less disables the check. Otherwise a
                            // recommendation below it is shown as -1; for example, with threshold
                            // 2 and expected dose 1, the value is -1.
                            bool recommendedBMinorThanThreshold = carePlan.MinDoseThreshold > 0 && entry.ExpectedDose < carePlan.MinDoseThreshold;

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

                            var carePlanEntries = App.MDCDatabase.CarePlans.Where(x => x.Id == entry.FKCarePlan).FirstOrDefault();

                            if (carePlanEntries != null)
                            {
                                var carePlanItem = new CarePlaneHistoryItem();

                                // Without an activation date the item keeps its default Date.
                                if (carePlanEntries.ActivationDate.HasValue)
                                {
                                    carePlanItem.Date = carePlanEntries.ActivationDate.Value;
                                }
                                               
                                // Care plan times are stored as seconds and converted for display.
                                carePlanItem.DosingTime = TimeUtils.FromSecondsToDateTime(carePlanEntries.DailyDoseTime);
                                carePlanItem.FBGTime = TimeUtils.FromSecondsToDateTime(carePlanEntries.DailyReadingTime);
                                // Brand and generic names are joined with a markup line break, not
                                // a newline.
                                carePlanItem.MedicineName = carePlanEntries.MedicationBrandName + "<br>" + carePlanEntries.MedicationGenericName;
                                record.Add(carePlanItem);
                            }
                            break;
                    }
                }

                executaionTime.Step("History Data refreshed");
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Keep the list invisible while iOS lays it out, so the scroll jumps below are
                    // not seen.
                    list.Opacity = 0;
                    list.ItemsSource = HistoryItems;

                    if(HistoryItems.Count() > 0)
                    {
                        //Delay to avoid scrolling problems
                        await Task.Delay(300);
                        // Scrolling to the end first and then back to the first item forces the
                        // top to be shown once the list has loaded; the delay above gives layout
                        // time to settle.
                        list.ScrollTo(HistoryItems.LastOrDefault()?.LastOrDefault(), null, ScrollToPosition.End, false);
                        list.ScrollTo(HistoryItems.FirstOrDefault()?.FirstOrDefault(), null, ScrollToPosition.Start, false);

                        list.Opacity = 1;
                    }
                    
                }
                else
                {
                    list.ItemsSource = HistoryItems;
                }
                // Each Step call marks a timing checkpoint for this refresh.
                executaionTime.Step("History viewed");
            }
        }

        private void Template_BindingContextChanged(object sender, EventArgs e)
        {
        }
    }
}
