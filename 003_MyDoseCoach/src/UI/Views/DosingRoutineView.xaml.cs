/*
 * Shows a care plan's dosing routine in a grid. InitializePage asks the WizardViewModel held in
 * BindingContext to compute the reading time, dose time, titration window template and window
 * bounds, then writes them into the named controls. BindingContext must already be a
 * WizardViewModel when InitializePage runs.
 */
using MyDoseCoach.Models;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.UI.Pages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DosingRoutineView : Grid
    {
        /// <summary>
        /// Null when BindingContext is not a WizardViewModel, so InitializePage would then throw.
        /// </summary>
        private WizardViewModel WizardVM => BindingContext as WizardViewModel;

        /// <summary>
        /// Constructor to initiate and generate the view
        /// </summary>
        public DosingRoutineView()
        {
            // Builds the named controls from XAML, which InitializePage needs before it can fill
            // them.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the page
        /// </summary>
        /// <param name="Cp">Provided care plan</param>
        public void InitializePage(CarePlanEntity Cp)
        {
            (string DosingReadingTime, string DosingDoseTime, string DosingTitrationWindow, string DosingWindowStart, string DosingWindowEnd) results = WizardVM.SetDosingRoutineView(Cp);
            // Swaps the product-name placeholder before formatting, so the dose time fills {0}.
            DoseTimeIconLbl.Text = string.Format(Strings.onboarding_tutorial_00_insulin1.Replace("@ProductName", "My Dose Coach"), results.DosingDoseTime);
            DailyReadingTime.Text = results.DosingReadingTime;
            DailyDoseTime.Text = results.DosingDoseTime;
            string WindowStart = results.DosingWindowStart;
            string WindowStop = results.DosingWindowEnd;
            TitrationWindow.Start = WindowStart;
            TitrationWindow.Stop = WindowStop;
            // The view model's titration text is itself a format template: start fills {0}, stop
            // fills {1}.
            TitrationWindowLbl.Text = string.Format(results.DosingTitrationWindow, WindowStart, WindowStop);
        }
    }
}
