/*
 * Shows a care plan's instructions as a Grid: InitializePage asks the WizardViewModel held in
 * BindingContext to compute the instruction data for a CarePlanEntity. It then splits the daily
 * reading and dose times into a time label and an AM/PM suffix label. The text, starting dose and
 * BG instructions are stored in bindable properties for the XAML to bind to.
 */
using MyDoseCoach.Models;
using MyDoseCoach.UI.Pages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstructionsView : Grid
    {
        /// <summary>
        /// Is null unless BindingContext holds a WizardViewModel, so InitializePage throws if
        /// called before that context is assigned.
        /// </summary>
        private WizardViewModel WizardVM => BindingContext as WizardViewModel;

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(string));

        public string Text
        {
            get => (string)GetValue(TextProperty);

            set => SetValue(TextProperty, value);
        }

        public static readonly BindableProperty BgInstructionsTextProperty =
            BindableProperty.Create(nameof(BgInstructionsText), typeof(string), typeof(string));

        public string BgInstructionsText
        {
            get => (string)GetValue(BgInstructionsTextProperty);

            set => SetValue(BgInstructionsTextProperty, value);
        }

        public static readonly BindableProperty StartingDoseProperty =
            BindableProperty.Create(nameof(StartingDose), typeof(int?), typeof(int?));

        public int? StartingDose
        {
            get => (int?)GetValue(StartingDoseProperty);

            set => SetValue(StartingDoseProperty, value);
        }

        /// <summary>
        /// Defaults to false; InitializePage never changes it, so only outside bindings or setters
        /// control it.
        /// </summary>
        public static readonly BindableProperty ShowStartingDoseProperty =
            BindableProperty.Create(nameof(ShowStartingDose), typeof(bool), typeof(bool), false);

        public bool ShowStartingDose
        {
            get => (bool)GetValue(ShowStartingDoseProperty);

            set => SetValue(ShowStartingDoseProperty, value);
        }

        public InstructionsView()
        {
            InitializeComponent();
        }

        public void InitializePage(CarePlanEntity Cp)
        {
            var result = WizardVM.SetInstructionView(Cp);

            // Splitting on a single space means "7:30 AM" gives ["7:30", "AM"], while a time with
            // no space gives a single element and an empty suffix.
            var fbgTime = result.dailyReadingTime.Split(" ");
            var DoseTime = result.dailyDoseTime.Split(" ");

            DailyReadingTime.Text = fbgTime[0];

            if (fbgTime.Length > 1)
            {
                // Removing the first token from the full string leaves " AM" for "7:30 AM", so the
                // label receives "  AM" with the extra leading space.
                fbgAMPM.Text = " " + result.dailyReadingTime.Replace(DailyReadingTime.Text, "");
            }
            else
            {
                fbgAMPM.Text = "";
            }

            DailyDoseTime.Text = DoseTime[0];

            if (DoseTime.Length > 1)
            {
                DoseAMPM.Text = " " + result.dailyDoseTime.Replace(DailyDoseTime.Text, "");
            }
            else
            {
                DoseAMPM.Text = "";
            }

            // These setters update bindable properties, so bound XAML elements refresh once the
            // labels above are filled.
            Text = result.verbageInstructions;
            StartingDose = result.startingDose;
            BgInstructionsText = result.bgInstructions;
        }
    }
}
