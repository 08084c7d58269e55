/*
 * The constructor fills the whole page from the suggestion. It shows the dose and the previous
 * dose, a header chosen by the suggestion's reason and maxDose, an optional threshold line, a
 * details heading, and the care plan's intervals as DosePlanItem rows. DosePlanItem turns each
 * interval into display text and a color. Both buttons close the page first, and Confirm then
 * passes the suggested value to the insulin page.
 */
using System;
using System.Linq;
using MyDoseCoach.Extensions;
using MyDoseCoach.Models;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.Utils.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    /// <summary>
    /// Shows a dose suggestion that is not confirmed yet, with the care plan's dose plan (one
    /// DosePlanViewCell row per adjustment interval, the suggestion's interval marked). Confirm
    /// opens the insulin page from the suggestion, where saving the dose confirms it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoseRecommendationPage : BaseTitlePage
    {
        readonly TitrationEntry doseSuggestion;

        /// <summary>
        /// A maxDose of 0 or less turns off the maximum-dose header. A null or non-positive
        /// threshold hides the threshold line, because a lifted comparison with null is false.
        /// </summary>
        public DoseRecommendationPage(TitrationEntry ds, int maxDose, int? maxThreshold, int? minThreshold)
        {
            InitializeComponent();
            doseSuggestion = ds;
            var cp = ds.GetCarePlan();

            spDose.Text = ds.Value.ToStringCulture();
            // When the value equals the base value, the heading says the dose stays the same. The
            // maximum-dose branch below may overwrite this heading.
            spDoseHeading.Text = ds.Value == ds.DoseSuggestionBaseValue ? Strings.new_interval_same_suggestion : Strings.new_interval_heading2;
            lblPrevious.Text = $"{Strings.new_interval_previous_dose}: {ds.DoseSuggestionBaseValue.ToStringCulture()} {Strings.units}";

            // Off-label takes precedence, so an off-label suggestion at or above maxDose still
            // gets the off-label texts.
            if (ds.DoseSuggestionReason == SuggestedDoseReasons.DOSE_OFF_LABEL)
            {
                lblHeader.Text = Strings.dose_recommendation_page_off_label_header;
                lblInstructions.Text = Strings.dose_recommendation_page_off_label_header2;
                lblInstructions.IsVisible = true;
            }
            else if (maxDose > 0 && ds.Value >= maxDose)
            {
                lblHeader.Text = Strings.new_max_interval_header;
                spDoseHeading.Text = Strings.new_max_interval_heading2;
                lblInstructions.Text = Strings.new_max_interval_instructions;
                lblInstructions.IsVisible = true;
            }
            else
            {
                lblHeader.Text = Strings.new_interval_header;
            }

            // A threshold of 0 or less is not set; a suggestion at or past one is shown with it.
            if (maxThreshold > 0 && ds.Value >= maxThreshold)
            {
                // The maximum is tested first, so when both thresholds are crossed only the
                // maximum line shows. For example, a value of 40 with a maximum of 40 and a
                // minimum of 50 shows the maximum line.
                lblThreshold.Text = $"{Strings.dose_recommendation_page_max_threshold_heading}: {maxThreshold.ToStringCulture()} {Strings.units}";
                lblThreshold.IsVisible = true;
            }
            else if (minThreshold > 0 && ds.Value <= minThreshold)
            {
                lblThreshold.Text = $"{Strings.dose_recommendation_page_min_threshold_heading}: {minThreshold.ToStringCulture()} {Strings.units}";
                lblThreshold.IsVisible = true;
            }

            // A low blood sugar reason wins. Otherwise, plans with more than one titration pair
            // get the multi-day text, which names the median only when BglCalculation is exactly
            // "median" and the mean for any other value.
            if (ds.DoseSuggestionReason == SuggestedDoseReasons.HYPOGLYCEMIC_EVENT_OCCURRED)
                lblDetails.Text = Strings.new_interval_details_heading_low_sugar;
            else if (cp != null && cp.TitrationPairs > 1)
                lblDetails.Text = $"{Strings.new_interval_details_heading_multiday} ({(cp.BglCalculation == "median" ? Strings.new_interval_calc_method_median : Strings.new_interval_calc_method_mean)})";
            else
                lblDetails.Text = Strings.new_interval_details_heading_singleday;

            if (cp != null)
            {
                // Highest blood glucose range on top; each row's value is the low end of its range.
                lvDosePlan.ItemsSource = App.MDCDatabase.GetAdjustmentIntervals(cp.Id)
                    .OrderByDescending(x => x.MinValue)
                    .Select(x => new DosePlanItem(x, cp.BgUOM, x.Id == ds.FKAdjustmentInterval))
                    .ToList();
            }
        }

        async void Confirm_Clicked(object sender, EventArgs e)
        {
            await Close();
            // The page closes before the insulin page opens with the suggested value.
            App.HomeCoordinator.StartInsulinPage(doseSuggestion.Value, null, true);
        }

        async void Nope_Clicked(object sender, EventArgs e)
        {
            await Close();
        }
    }

    /// <summary>
    /// One row of the dose plan as DosePlanViewCell binds it.
    /// </summary>
    public class DosePlanItem
    {
        /// <summary>
        /// youAreHere marks the interval the suggestion came from. In mmol/L, a MinValue of 100
        /// becomes 100 / 18 = 5.56, which rounds to "5.6".
        /// </summary>
        public DosePlanItem(AdjustmentIntervalEntry interval, string bgUom, bool youAreHere)
        {
            // Values are held in mg/dL and shown in the plan's unit.
            MinValue = bgUom == "mmol/L"
                ? Math.Round((double)interval.MinValue / 18, 1).ToString("0.0").ToStringCulture()
                : interval.MinValue.ToStringCulture();
            // A row whose range starts at 0 or below, such as a bottom row starting at 0, shows no
            // dose.
            ShowDose = interval.MinValue > 0;
            YouAreHere = youAreHere;

            if (interval.DoseChange == 0)
            {
                DoseChange = Strings.keep_the_same;
                BackgroundColor = (Color)Application.Current.Resources["Color_panel_glucose_header"];
            }
            else
            {
                // The change is a percent when ChangeMethod contains "percent" in any case. A null
                // method counts as units.
                bool percent = interval.ChangeMethod != null && interval.ChangeMethod.IndexOf("percent", StringComparison.OrdinalIgnoreCase) >= 0;
                // The singular unit text is used only for a change of 1 or -1.
                string unit = percent ? Strings.dose_stack_percent : Math.Abs(interval.DoseChange) == 1 ? Strings.dose_stack_unit : Strings.dose_stack_units;
                // A plus sign is added for increases only. For example, 2 units shows "+2" with
                // the plural unit text.
                DoseChange = $"{(interval.DoseChange > 0 ? "+" : "")}{interval.DoseChange.ToStringCulture()} {unit}";
                // Increases use the insulin header color and decreases use the hypo event color.
                BackgroundColor = (Color)Application.Current.Resources[interval.DoseChange > 0 ? "Color_panel_insulin_header" : "HYPO_Event"];
            }
        }

        public string MinValue { get; }

        public bool ShowDose { get; }

        public string DoseChange { get; }

        public Color BackgroundColor { get; }

        public bool YouAreHere { get; }
    }
}
