/*
 * Records a low blood sugar reading against the active care plan. Construction loads the plan,
 * sets the top of the low range to one below its hypo threshold (converted when the plan uses
 * mmol/L), and configures the gauge, time picker and entry pattern. Each text change moves the
 * gauge in mg/dL. Completing the entry or saving runs the same validation, and saving stores the
 * reading only after a confirmation dialog, then syncs observations and checks hypo options.
 */
using System;
using System.Threading.Tasks;
using MyDoseCoach.Extensions;
using MyDoseCoach.Managers;
using MyDoseCoach.Models;
using MyDoseCoach.UI.Controls;
using MyDoseCoach.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LowBloodSugarPage : BaseTitlePage
    {
        /// <summary>
        /// Set once in InitializePage and read by every handler below.
        /// </summary>
        private CarePlanEntity cp;

        /// <summary>
        /// Two-way bindable so the XAML, bound to the page itself, can show the range limits.
        /// </summary>
        public static readonly BindableProperty FbgStartProperty =
            BindableProperty.Create("FbgStart", typeof(double), typeof(double), 0.0, BindingMode.TwoWay);

        public double FbgStart
        {
            set => SetValue(FbgStartProperty, value);
            get => (double) GetValue(FbgStartProperty);
        }

        public static readonly BindableProperty FbgStopProperty =
            BindableProperty.Create("FbgStop", typeof(double), typeof(double), 0.0, BindingMode.TwoWay);

        public double FbgStop
        {
            set => SetValue(FbgStopProperty, value);
            get => (double) GetValue(FbgStopProperty);
        }

        public static readonly BindableProperty BgUomProperty =
            BindableProperty.Create("BgUom", typeof(string), typeof(string), "", BindingMode.TwoWay);

        public string BgUom
        {
            set => SetValue(BgUomProperty, value);
            get => (string) GetValue(BgUomProperty);
        }

        public LowBloodSugarPage()
        {
            // Set before InitializeComponent so XAML bindings resolve against this page's
            // properties.
            BindingContext = this;
            InitializePage();
        }

        private void InitializePage()
        {
            cp = CarePlanManager.GetActiveCP();

            BgUom = CarePlanManager.GetLocalizedBgUom(cp.BgUOM);

            var convType =
                cp.BgUOM == "mmol/L" ? BgUomConversionTypeEnum.FROMMGTOMMOL : BgUomConversionTypeEnum.NONE;
            // The threshold is in mg/dL; with a threshold of 70 the stop is 69, shown as-is for
            // mg/dL or converted to mmol/L for display.
            var fbgStop = BgUomConversions.ConvertValue((cp.HypoBGThreshold - 1).ToString(), convType).GetValueOrDefault();

            FbgStart = 0;
            FbgStop = fbgStop;

            // Controls exist only after this call, so the gauge and picker are configured
            // afterwards.
            InitializeComponent();
            timePicker.Initialize(App.Now,
                DatePickerIntervalControl.RecordType.LBG);
            vGauge.MaxValue = 300;
            vGauge.RangeMinValue = (float) FbgStart;
            // The gauge range works in mg/dL, while the visualization limit uses the display-unit
            // value.
            vGauge.RangeMaxValue = cp.HypoBGThreshold - 1;
            vGauge.RangeMinVisualizationValue = (float) FbgStart;
            vGauge.RangeMaxVisualizationValue = (float) FbgStop;
            vGauge.Unit = cp.BgUOM;
            // The mg/dL pattern allows up to three digits with no leading zero.
            editFBG.RegexPattern = (cp.BgUOM == "mmol/L")
                ? Constants.EntryDecimalPattern
                : "^(?![0])\\d{0,3}";
        }

        private async void Editor_Completed(object sender, EventArgs e)
        {
            if (await CheckValue())
            {
                timePicker.Show();
            }
        }

        private async Task<bool> CheckValue()
        {
            // Normalizes to integer mg/dL: mmol/L text is converted and truncated by the cast, and
            // blank mg/dL text becomes 0.
            var val = cp.BgUOM == "mmol/L" ? (int) BgUomConversions.ConvertValue(editFBG.Text, BgUomConversionTypeEnum.FROMMMOLTOMG).GetValueOrDefault() : string.IsNullOrWhiteSpace(editFBG.Text) ? 0 : editFBG.Text.ToInt();
            if (!ValidityUtils.IsValidFBGRange(val, isFbg: true))
            {
                await FBGDialogUtils.ShowOutOfBoundsDialog(cp);
                editFBG.Text = "";
                return false;
            }

            // Zero passes this check; with a threshold of 70, 69 is accepted and 70 is rejected
            // with the allowed maximum shown.
            if (val != 0 && val > cp.HypoBGThreshold - 1)
            {
                await FBGDialogUtils.ShowLowFBGOutOfBoundsDialog(cp, FbgStop.ToString());
                editFBG.Text = "";
                return false;
            }

            // Rewrites the entry from the truncated mg/dL value so the shown mmol/L matches what
            // was validated.
            if (cp.BgUOM == "mmol/L")
            {
              var conv = BgUomConversions.ConvertValue(val.ToStringCulture(), BgUomConversionTypeEnum.FROMMGTOMMOL);
              editFBG.Text =  BgUomConversions.DisplayMmolBasedOnCultureInfo(conv.GetValueOrDefault());
            }

            return true;
        }

        private void editFBG_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The gauge is fed mg/dL in both units, matching its mg/dL range.
            var val = cp.BgUOM == "mmol/L" ? BgUomConversions.ConvertValue(editFBG.Text, BgUomConversionTypeEnum.FROMMMOLTOMG).GetValueOrDefault() : editFBG.Text.ToDouble();
            vGauge.Value = val;
        }

        private async void OnSaveClicked(object sender, EventArgs e)
        {
            try
            {
                // Disabled while dialogs and saving are awaited; every exit path re-enables it.
                btnSave.IsEnabled = false;

                if (!string.IsNullOrWhiteSpace(editFBG.Text))
                {
                    if (!await CheckValue())
                    {
                        btnSave.IsEnabled = true;
                        return;
                    }

                    var val = BgUomConversions.GetEntryValueBasedOnBgUOM(editFBG.Text, cp);

                    // Declining the confirmation clears the entry and saves nothing.
                    if (await FBGDialogUtils.ShowConfirmHypoDialog(cp, editFBG.Text))
                    {
                        await TitrationEntry.CreateAndSaveFBGEntry(false, val, timePicker.DateTime, cp.BgUOM, cp.Id, true);

                        App.MDCDatabase.ObservationsSync();
                        await CarePlanManager.CheckHypoOptions(cp);
                    }
                    else
                    {
                        editFBG.Text = "";
                    }
                }
                else
                {
                    // An empty entry gets the same out-of-bounds dialog as an invalid value.
                    await FBGDialogUtils.ShowOutOfBoundsDialog(cp);
                    editFBG.Text = "";
                }

                btnSave.IsEnabled = true;
            }
            catch (Exception ec)
            {
                // Errors go to the app-wide handler and the button is restored so the user can
                // retry.
                App.ExceptionHandler(ec);
                btnSave.IsEnabled = true;
            }
        }
    }
}
