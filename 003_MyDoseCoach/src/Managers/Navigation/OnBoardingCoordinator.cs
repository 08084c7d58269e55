using System;
using MyDoseCoach.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using MyDoseCoach.UI.Pages;
using MyDoseCoach.UI.Themes;


namespace MyDoseCoach.Managers.Navigation
{
    public class OnBoardingCoordinator : ICoordinator
    {
        public OnBoardingCoordinator()
        {

        }

        /// <summary>
        /// Begins the Onboarding process in a Thread-Safe way
        /// </summary>
        public void Start()
        {
            // Loaded before switching threads so only the page assignment runs on the main thread.
            var carePlan = App.MDCDatabase.GetPendingCarePlan();
            var wizard = new WizardPage(WizardMode.FIRSTRUN, MyDoseCoach.UI.Pages.WizardPage.Steps.DosingRoutine, carePlan);

            // MainPage must be replaced on the main thread; this is what makes Start callable from
            // any thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage = new NavigationPage(wizard)
                {
                    BarTextColor = Color.White
                };
            });
        }

        /// <summary>
        /// Begins the care plan edit step from the Settings page.
        /// </summary>
        public async void StartFromSettings()
        {
            // Nothing is shown when there is no previous care plan to edit.
            var carePlan = App.MDCDatabase.GetLastActiveCarePlan();

            if (carePlan == null)
                return;

            var wizard = new WizardPage(WizardMode.SETTINGS, WizardPage.Steps.DosingRoutine, carePlan);
            await wizard.Show(true);
        }



        /// <summary>
        /// Goes to the summary page, initializes analytics based on the care plan configuration
        /// </summary>
        /// <param name="carePlan"></param>
        public void StartSummary(CarePlanEntity carePlan)
        {
            // Analytics follow the care plan's own setting before the summary is shown.
            App.Analytics.InitializeAnalyticsBasedOnCarePlan(carePlan.CollectAnalytics);
            // Reapplies the saved theme, defaulting to 0, because the root page is replaced below.
            var theme = Preferences.Get("currentTheme", 0);
            ThemesManager.ChangeTheme(theme);
            //wizard with summary
            var wizard = new WizardPage(WizardMode.UPDATECAREPLAN, WizardPage.Steps.Summary, carePlan);

            // Replaces the whole stack, so the user cannot navigate back into the wizard steps
            // that came before.
            Application.Current.MainPage = new NavigationPage(wizard)
            {
                BarTextColor = Color.White
            };
        }

    }
}
