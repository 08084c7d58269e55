/*
 * Lets the user enter a new FBG value or change an existing TitrationEntry, shows it on a gauge
 * against the care plan's target range, and saves it. The constructor converts the start and stop
 * range into the plan's unit for the bindable properties, sets up the gauge and the entry's input
 * pattern, and fills in the text of an entry being edited. Typing moves the gauge. Completing the
 * entry validates it and then opens the time picker. Saving validates again, asks for confirmation
 * below the hypo threshold, and then creates or updates the entry and calls observation sync and
 * notification refresh. The cp and isEdit fields are set once in the constructor and steer every
 * later handler.
 */
using System;
using MyDoseCoach.UI.Controls;
using MyDoseCoach.Utils;

using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using MyDoseCoach.Extensions;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using MyDoseCoach.Models;
using MyDoseCoach.Managers;
using MyDoseCoach.UI.Views;
using MyDoseCoach.Resources.Localization;

namespace MyDoseCoach.UI.Pages {
    [XamlCompilation (XamlCompilationOptions.Compile)]

	public partial class EditFBGPage : BaseTitlePage
    {

        /// <summary>
        /// Holds the range start in the plan's display unit: converted to mmol/L when cp.BgUOM is
        /// "mmol/L", otherwise the raw start; the binding is two-way.
        /// </summary>
        public static readonly BindableProperty FbgStartProperty =
            BindableProperty.Create(nameof(FbgStart), typeof(double), typeof(double),
                default(double), BindingMode.TwoWay);
        public double FbgStart
        {
            get => (double)GetValue(FbgStartProperty);
            set => SetValue(FbgStartProperty, value);
        }

        public static readonly BindableProperty FbgStopProperty =
            BindableProperty.Create(nameof(FbgStop), typeof(double), typeof(double),
                default(double), BindingMode.TwoWay);
        public double FbgStop
        {
            get => (double)GetValue(FbgStopProperty);
            set => SetValue(FbgStopProperty, value);
        }

        public static readonly BindableProperty BgUomProperty =
            BindableProperty.Create(nameof(BgUom), typeof(string), typeof(string),
                "", BindingMode.TwoWay);
        public string BgUom
        {
            get => (string)GetValue(BgUomProperty);
            set => SetValue(BgUomProperty, value);
        }

        CarePlanEntity cp;
        TitrationEntry fbgToEdit = null;
        bool isEdit = false;

        /// <summary>
        /// start and stop are treated as mg-based integers. The BgUOM argument only sets BgUom,
        /// while conversions, the gauge unit and the input pattern all follow cp.BgUOM.
        /// </summary>
        public EditFBGPage(TitrationEntry ti, CarePlanEntity cp, string BgUOM, int start, int stop)
        {

            BindingContext = this;
            this.cp = cp;
            this.BgUom = BgUOM;

            var conversionType = cp.BgUOM == "mmol/L"
                ? BgUomConversionTypeEnum.FROMMGTOMMOL
                : BgUomConversionTypeEnum.NONE;
   
            var convertedStart = BgUomConversions.ConvertValue(start.ToString(), conversionType);
            var convertedStop = BgUomConversions.ConvertValue(stop.ToString(), conversionType);
            // A null conversion result falls back to 0.
            FbgStart = convertedStart ?? 0;
            FbgStop = convertedStop ?? 0;
            // The properties are assigned before InitializeComponent, and the named controls used
            // below exist only after it.
            InitializeComponent();

            //  Initialize Interval
            timePicker.Initialize(App.Now, DatePickerIntervalControl.RecordType.FBG);

            vGauge.Unit = cp.BgUOM;
            vGauge.MaxValue = 300;
            // The range limits take the raw mg-based start and stop, while the visualization
            // limits take the converted values. The gauge therefore compares in mg while showing
            // the plan's unit.
            vGauge.RangeMinValue = start; 
            vGauge.RangeMaxValue = stop;    
            vGauge.RangeMinVisualizationValue = (float) FbgStart;
            vGauge.RangeMaxVisualizationValue = (float) FbgStop;


            // Outside mmol/L, the pattern allows at most three digits and rejects a leading zero.
            editFBG.RegexPattern = cp.BgUOM == "mmol/L" ? Constants.EntryDecimalPattern : @"^(?![0])\d{0,3}";

            // A non-null entry puts the page in edit mode and prefills its VisualizationValue.
            if(ti != null) {
                fbgToEdit = ti;
                editFBG.Text = fbgToEdit.VisualizationValue;
                isEdit = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            editFBG.Focus();
        }

        private async void Editor_Completed(object sender, EventArgs e)
        {
            // The time picker opens only after the value passes CheckValue.
            if (await CheckValue())
                timePicker.Show();
        }

        /// <summary>
        /// Reduces the text to an integer mg value. mmol text is converted to mg and truncated by
        /// the cast, so 99.9 becomes 99, and a null conversion gives 0. Blank mg text also gives 0,
        /// which then goes through the range check. An out-of-range value shows the dialog, clears
        /// the text and returns false. A valid mmol value is converted back from the truncated mg
        /// integer and rewritten in the culture's mmol format.
        /// </summary>
        private async Task<bool> CheckValue() {

            var intval = (cp.BgUOM == "mmol/L") ?
                (int)BgUomConversions.ConvertValue(editFBG.Text, BgUomConversionTypeEnum.FROMMMOLTOMG).GetValueOrDefault() 
                : String.IsNullOrWhiteSpace(editFBG.Text) ? 0 : editFBG.Text.ToInt();

            if (!ValidityUtils.IsValidFBGRange(intval, true)) {
                await FBGDialogUtils.ShowOutOfBoundsDialog(cp);
                editFBG.Text = "";
                return false;
            } else if (cp.BgUOM == "mmol/L") {
                var convertedToMMOL = BgUomConversions.ConvertValue(intval.ToStringCulture(), BgUomConversionTypeEnum.FROMMGTOMMOL);
                editFBG.Text = BgUomConversions.DisplayMmolBasedOnCultureInfo(convertedToMMOL.GetValueOrDefault());
            }
            return true;
        }

        private void editFBG_TextChanged(object sender, TextChangedEventArgs e) {

            // The gauge always receives an mg-based value, matching its mg range limits.
            var value = (cp.BgUOM == "mmol/L") ?
                BgUomConversions.ConvertValue(editFBG.Text, BgUomConversionTypeEnum.FROMMMOLTOMG).GetValueOrDefault() 
                : editFBG.Text.ToDouble();

            // Skips assigning an unchanged value to the gauge.
            if(vGauge.Value == value) {
                return;
            }
            vGauge.Value = value;
        }

        async void OnSaveClicked(object sender, EventArgs e)
        {
            try
            {
                //  Disable to not hit twice
                btnSave.IsEnabled = false;

                // Blank text gets the same out-of-bounds dialog and clearing as an out-of-range
                // value.
                if (!String.IsNullOrWhiteSpace(editFBG.Text)) {

                    if (!await CheckValue())
                        return;

                    //  Ok, what do we have to save ??
                    int val = BgUomConversions.GetEntryValueBasedOnBgUOM(editFBG.Text, cp);

                    // A value below the plan's hypo threshold needs confirmation. If confirmed, it
                    // is saved with the hypo flag, CheckHypoOptions runs, and sync and
                    // notification refresh follow. If declined, the text is cleared.
                    if (val < cp.HypoBGThreshold)
                    {
                        if (await FBGDialogUtils.ShowConfirmHypoDialog(cp, editFBG.Text))
                        {

                            if (!isEdit)
                                await TitrationEntry.CreateAndSaveFBGEntry(true, val, timePicker.DateTime, cp.BgUOM, cp.Id, true);
                            else
                            {
                                fbgToEdit.Value = val;
                                fbgToEdit.DateSpecifiedByUser = timePicker.DateTime;
                                fbgToEdit.BgHypoglycemic = true;
                                // DateSynchronized is cleared on every edit, in both branches,
                                // before saving and calling ObservationsSync.
                                fbgToEdit.DateSynchronized = null;
                                await App.MDCDatabase.SaveTitrationEntry(fbgToEdit);
                            }

                            await CarePlanManager.CheckHypoOptions(cp);

                            App.MDCDatabase.ObservationsSync();
                            App.NotificationManager.UpdateNotifications();
                        }
                        else
                        {
                            editFBG.Text = "";
                        }

                        // The hypo path returns without leaving the page, whether or not the user
                        // confirmed.
                        return;
                    }
                    else
                    {
                        if(!isEdit)
                            await TitrationEntry.CreateAndSaveFBGEntry(true, val, timePicker.DateTime, cp.BgUOM, cp.Id, false);

                        else
                        {
                            fbgToEdit.Value = val;
                            fbgToEdit.DateSpecifiedByUser = timePicker.DateTime;
                            fbgToEdit.DateSynchronized = null;
                            await App.MDCDatabase.SaveTitrationEntry(fbgToEdit);
                        }

                        App.MDCDatabase.ObservationsSync();
                        App.NotificationManager.UpdateNotifications();

                        // Only the non-hypo save pops the page.
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                    }
                }
                else
                {
                    await FBGDialogUtils.ShowOutOfBoundsDialog(cp);
                    editFBG.Text = "";
                }

                return;
            }
            catch (Exception ex)
            {
                // Exceptions go to App.ExceptionHandler. The finally block then re-enables the
                // button, including after the early returns, so the page stays usable when it
                // isn't popped.
                App.ExceptionHandler(ex);
            }
            finally
            {
                //  Enable button again
                btnSave.IsEnabled = true;
            }
        }
    }
}
