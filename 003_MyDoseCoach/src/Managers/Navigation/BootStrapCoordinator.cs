/*
 * Chooses the startup screen: a terms page, a privacy page, a research consent step, the
 * onboarding wizard, a care plan summary or a holding page. The constructor makes the holding page
 * the app root. Start then reads persisted preference flags and the latest stored care plan, and
 * acts on the first matching case in a fixed order. CurrentPage records the page this coordinator
 * last put up, so repeated Start calls skip rebuilding it. A research choice is sent to the
 * server, after which the flags change and Start runs again to move on.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;

using MyDoseCoach.Utils;
using MyDoseCoach.Models;
using MyDoseCoach.Extensions;
using MyDoseCoach.Managers.Database;
using MyDoseCoach.Managers.Network.Models;
using MyDoseCoach.Managers.Navigation;
using MyDoseCoach.Resources.Localization;

using MyDoseCoach.UI.Pages;
using MyDoseCoach.UI.Pages.ViewModels;

using System.Threading.Tasks;

namespace MyDoseCoach.Managers.Navigation
{
    public class BootStrapCoordinator : ICoordinator
    { 

        /// <summary>
        /// Screens this coordinator can put up; CurrentPage holds one of them so Start can tell
        /// whether the page it wants is already showing.
        /// </summary>
        public enum BootStrapPages {
            None,
            BootStrap,
            Wizard,
            Eula,
            Privacy,
            ScientificResearch,
            SetPassword,
        }
        BootStrapStart bootPage;

        public BootStrapCoordinator.BootStrapPages CurrentPage { get; set; } = BootStrapCoordinator.BootStrapPages.BootStrap;

        /// <summary>
        /// True until the view model's HasConfirmedUnsupportedClient is set. Every case in Start
        /// except the last requires it to be false, so while it is true Start only shows the
        /// holding page or keeps a displayed wizard.
        /// </summary>
        public bool ShowContinue
        {
            get { return !vm.HasConfirmedUnsupportedClient; }
            set { vm.HasConfirmedUnsupportedClient = !value; }
        }

        BootStrapVM vm = new BootStrapVM();
        /// <summary>
        /// Puts the holding page on screen at once, before Start runs; GoToBootStrap reuses this
        /// same bootPage instance.
        /// </summary>
        public BootStrapCoordinator()
        {
            vm = new BootStrapVM();

            bootPage = new BootStrapStart()
            {
                BindingContext = vm
            };

            CurrentPage = BootStrapCoordinator.BootStrapPages.BootStrap;


            Application.Current.MainPage = new NavigationPage(bootPage)
            {
                BarTextColor = Color.White
            };
        }

        /// <summary>
        /// A critical status stops here, and a pending set-password request is turned into a
        /// critical status instead of a page. Otherwise the first matching branch wins: with both
        /// showEulaPage and showPrivacyPage true and a care plan stored, the EULA page is shown and
        /// privacy waits for a later call. The document branches need a stored care plan for its
        /// variant.
        /// </summary>
        public void Start()
        {
            if (App.StatusManager.IsCritical) {
                return;
            }
            if(Preferences.Get("showSetPassword", false)) {
                App.StatusManager.SetCriticalStatus(MDCAppStatus.STATUS_SET_PASSWORD);
                return;
            }

            CheckForFirstTimeAndSetFlags();

            bool eulaFlow = Preferences.Get("showEulaPage", false);
            bool privacyFlow = Preferences.Get("showPrivacyPage", false);
            bool scientificResearch = Preferences.Get("showScientificResearch", false);
            bool wizardFlow = Preferences.Get("showWizardPage", false);

            CarePlanEntity careplan = App.MDCDatabase.GetLastCarePlan();

            if (eulaFlow && !ShowContinue && careplan !=  null) {
                // Logged before the duplicate check, so each Start call in this state logs again
                // even if the page is already up.
                App.Analytics.LogScreenView("EULA Document");

                if (CurrentPage == BootStrapCoordinator.BootStrapPages.Eula) return;

                CurrentPage = BootStrapCoordinator.BootStrapPages.Eula;

                (bool IsSymenixResource, string Document) = SymenixResources.GetResourceType(LocalizedFile.LocalizedFileType.EULA, careplan.Variant);
                (string btnAction, string btnText) button = IsSymenixResource ? ("", "") : ("AGREE", Strings.resources_eula_tos_i_agree);

                // For a Symenix resource the page gets an empty action and label, otherwise an
                // AGREE action with the localized text; the page then replaces the whole
                // navigation root.
                HtmlPage eulaPage = HtmlPage.GetHtmlPage(Document, Strings.resources_entry_terms, button);

                Application.Current.MainPage = new NavigationPage(eulaPage) { BarTextColor = Color.White };
            } else if (privacyFlow && !ShowContinue && careplan != null) {
                App.Analytics.LogScreenView("Privacy Document");

                if (CurrentPage == BootStrapCoordinator.BootStrapPages.Privacy) return;

                CurrentPage = BootStrapCoordinator.BootStrapPages.Privacy;

                (bool IsSymenixResource, string Document) = SymenixResources.GetResourceType(LocalizedFile.LocalizedFileType.PatientConsent, careplan.Variant);
                (string btnAction, string btnText) button = IsSymenixResource ? ("", "") : ("NEXT", Strings.onboarding_next_button);

                HtmlPage privacyPage = HtmlPage.GetHtmlPage(Document, Strings.resources_entry_privacy, button);

                Application.Current.MainPage = new NavigationPage(privacyPage) { BarTextColor = Color.White };
            } else if (scientificResearch && !ShowContinue && careplan != null) {
                App.Analytics.LogScreenView("Scientific Research");

                // Not awaited: Start returns as soon as ShowScientificResearch reaches its first
                // await.
                ShowScientificResearch(careplan.ScientificResearchSkip, careplan.ShowScientificResearchDocument);
            } else if (wizardFlow && !ShowContinue) {
                // Onboarding runs only for a pending care plan; otherwise the wizard flag is
                // cleared, the holding page restored and a status refresh started without awaiting
                // it.
                if (careplan != null && careplan.CarePlanStatus == Database.DataSource.CarePlanStatus.pending) {
                    if (CurrentPage == BootStrapCoordinator.BootStrapPages.Wizard) return;

                    CurrentPage = BootStrapCoordinator.BootStrapPages.Wizard;

                    App.OnBoardingCoord.Start();
                } else {
                    Preferences.Set("showWizardPage", false);
                    GoToBootStrap();
                    App.StatusManager.UpdateAppStatus().Forget();
                }
            } else if(!ShowContinue && careplan != null && careplan.CarePlanStatus == Database.DataSource.CarePlanStatus.pending) {
                App.OnBoardingCoord.StartSummary(careplan);
            } else {
                // Skips only when both the recorded state and the page actually displayed are the
                // holding page; otherwise the holding page is put up again.
                if (CurrentPage == BootStrapCoordinator.BootStrapPages.BootStrap && App.GetDisplayedPage()?.GetType() == typeof(BootStrapStart)) {
                    return;
                }

                // Reached with wizardFlow true only when ShowContinue is true; a wizard already
                // showing is kept rather than replaced.
                if(App.GetDisplayedPage()?.GetType() == typeof(WizardPage) && wizardFlow) return;

                GoToBootStrap();
            }
        }

        /// <summary>
        /// Wraps the single bootPage in a new navigation root; unlike the constructor it leaves the
        /// bar text color at its default.
        /// </summary>
        private void GoToBootStrap()
        {
            CurrentPage = BootStrapCoordinator.BootStrapPages.BootStrap;
            Application.Current.MainPage = new NavigationPage(bootPage);
        }
        /// <summary>
        /// isFirstTime reads as true when never stored and is set to false only once a pending care
        /// plan exists; nothing here sets it back to true.
        /// </summary>
        private void CheckForFirstTimeAndSetFlags()
        {
            if (Preferences.Get("isFirstTime", true) == true)
            {
                CarePlanEntity pendingCarePlan = App.MDCDatabase.GetPendingCarePlan();

                if (pendingCarePlan != null)
                {
                    Preferences.Set("isFirstTime", false);
                }
            }
        }

        /// <summary>
        /// Skip records a refusal (false) without asking. The document case shows an HTML page with
        /// agree and disagree actions and records nothing here. Otherwise the dialog's result, true
        /// for the agree button, is recorded. Recording goes through UpdateScientificResearch,
        /// which re-enters Start.
        /// </summary>
        private async void ShowScientificResearch(bool skipScientific, bool isDocument) {
            if (skipScientific) {
                PatientEntry patient = App.MDCDatabase.Patient();
                await UpdateScientificResearch(patient.ExternalId, false);
                return;
            }
            var careplan = App.MDCDatabase.GetLastCarePlan();

            if (isDocument) {
                if (CurrentPage == BootStrapCoordinator.BootStrapPages.ScientificResearch) return;

                CurrentPage = BootStrapCoordinator.BootStrapPages.ScientificResearch;

                (bool IsSymenixResource, string Document) = SymenixResources.GetResourceType(LocalizedFile.LocalizedFileType.ScientificResearch, careplan.Variant);
                (string btnAction, string btnText) btnYes = IsSymenixResource ? ("", "") : ("AGREE_SCIENTIFIC", Strings.scientific_consent_agree_button);
                (string btnAction, string btnText) btnNo = IsSymenixResource ? ("", "") : ("DISAGREE_SCIENTIFIC", Strings.scientific_consent_disagree_button);

                HtmlPage scientificResearchPage = HtmlPage.GetHtmlPage(Document, Strings.scientific_consent_toolbar_title, btnYes, btnNo);

                Application.Current.MainPage = new NavigationPage(scientificResearchPage) { BarTextColor = Color.White };
            } else {
                PatientEntry patient = App.MDCDatabase.Patient();

                var checkChoose = await App.DisplayAlert(
                       Strings.scientific_consent_title,
                       Strings.scientific_consent_text,
                       Strings.scientific_consent_agree_button,
                       Strings.scientific_consent_disagree_button);

                await UpdateScientificResearch(patient.ExternalId, checkChoose);
            }

            // The skip path returns before this line, so it is not logged.
            App.Analytics.LogEventCategory("Scientific Research Consent", "Show Scientific Research");
        }

        /// <summary>
        /// The local preference is written only after the server call completes, so a call that
        /// throws leaves scientificResearchChoice unchanged.
        /// </summary>
        public async Task SetScientificResearch(string patientID, bool choose)
        {
            await App.NetworkManager.UpdateScientificResearchConsent(patientID, choose);
            Preferences.Set("scientificResearchChoice", choose);
        }

        /// <summary>
        /// With showScientificResearch now false, the Start call skips the research branch and,
        /// while ShowContinue is false, reaches the wizard branch, which starts onboarding for a
        /// pending plan or clears the wizard flag.
        /// </summary>
        public async Task UpdateScientificResearch(string patientID, bool choose)
        {
            await SetScientificResearch(patientID, choose);
            Preferences.Set("showScientificResearch", false);
            Preferences.Set("showWizardPage", true);
            Start();
        }
    }
}
