using System;
using MyDoseCoach.UI.Pages;
using MyDoseCoach.UI.Themes;
using MyDoseCoach.Utils;
using Xamarin.Forms;
using MyDoseCoach.Managers;
using MyDoseCoach.Models;
using Xamarin.Essentials;

namespace MyDoseCoach.Managers.Navigation
{
    public class HomeCoordinator
    {
        public void Start()
        {
            // Runs on the calling thread, so the check and the replacement below can both see the
            // same MainPage only when called from the UI thread.
            Logger.LogInformation("MainPage Type", "HomeCoordinator Start", Application.Current.MainPage?.GetType());
            //if the App is already initialized then Starts shouldn't initialize another Main Page
            // The home page is the root of the navigation page set below; it is kept only while it
            // is on top, so a Sign in page pushed over it after sign-out is replaced by the home.
            if ((Application.Current.MainPage as NavigationPage)?.CurrentPage?.GetType() == typeof(MainPage))
                return;

            // The root page is swapped on the main thread because Start may be called from a
            // background task.
            Device.BeginInvokeOnMainThread(() => {
                Application.Current.MainPage = new NavigationPage(new MainPage())
                {
                    BarTextColor = Color.White
                };
            });
        }



        public void StartFBGPage(TitrationEntry ti = null)
        {
            // Assumes an active care plan exists; a null result throws on the BgUOM access.
            var carePlan = CarePlanManager.GetActiveCP();
            var uom = CarePlanManager.GetLocalizedBgUom(carePlan.BgUOM);
            var lowBound = CarePlanManager.GetFBGDesiredRangeLowBound(carePlan);
            var highBound = CarePlanManager.GetFBGDesiredRangeHighBound(carePlan);
            // The unit and desired range are resolved here so the page receives them ready to
            // display.
            var editFBGPage = new EditFBGPage(ti, carePlan, uom, lowBound, highBound);
            editFBGPage.Show(false);
        }

        /// <summary>
        /// fromDoseSuggestionPage is passed through so the insulin page knows it was opened from
        /// the dose recommendation flow.
        /// </summary>
        public void StartInsulinPage(double insulinValue, TitrationEntry ti = null, bool fromDoseSuggestionPage = false)
        {
            var editInsulinPage = new EditInsulinPage(insulinValue, ti, fromDoseSuggestionPage);
            editInsulinPage.Show(false);
        }

        public void StartLBGPage()
        {
            var lowBloodSugarPage = new LowBloodSugarPage();
            lowBloodSugarPage.Show(false);
        }


        /// <summary>
        /// Redirect to the dose recommendation page
        /// </summary>
        public void StartDoseSuggestion(TitrationEntry ds, int maxDose, int? maxThreshold, int? minThreshold)
        {
            var doseRecommendationPage = new DoseRecommendationPage(ds, maxDose, maxThreshold, minThreshold);
            doseRecommendationPage.Show(false);
        }
    }
}
