/*
 * Collects a first name, last name and birth date and submits them with the stored care plan
 * token. On success it saves the returned user, secret, care plan, patient and dose adjustment
 * intervals, logs in and restarts the bootstrap coordinator. On failure it shows the server's
 * translated error in an alert. Host and token are read from settings once, when the page is
 * built.
 */
using MyDoseCoach.Managers.Database;
using MyDoseCoach.Managers.Network.Models;
using MyDoseCoach.Models;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.UI.Themes;
using MyDoseCoach.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmIdentityPage : BaseBootStrapStart
    {
        private string _careplanToken;

        private string _host;

        public ConfirmIdentityPage() : base(true)
        {
            InitializeComponent();
            // Host and token are read only here, so values saved after the page is built are not
            // seen on submit.
            SetHostAndTokenForSubmission();
        }

        private async void BtnSubmit_Clicked(object sender, System.EventArgs e)
        {
            // Returns without any message if the host, the token or either name is blank.
            if (string.IsNullOrWhiteSpace(_host) ||
                string.IsNullOrWhiteSpace(_careplanToken) ||
                string.IsNullOrWhiteSpace(FirstNameEntry.Text) ||
                string.IsNullOrWhiteSpace(LastNameEntry.Text))
            {
                return;
            }

            IsBusy = true;
            // Names are trimmed before sending, and the date is converted with
            // TimeUtils.GetShortDateForServer.
            var result = await App.NetworkManager.PostIdentity(_careplanToken, FirstNameEntry.Text.Trim(),
                LastNameEntry.Text.Trim(), Utils.TimeUtils.GetShortDateForServer(DoBEntry.Date));

            if (result.Success)
            {
                OnPostIdentitySuccess(result);
            }
            else
            {
                OnPostIdentityFailure(result);
            }
        }

        private async void OnPostIdentitySuccess(IdentificationResponse result)
        {
            Preferences.Set("showEulaPage", true);

            var secret = result.Meta.Secret;
            var user = result.Meta.User;

            var cp = result.CareplanData;
            var careplanEntity = cp.FromJsonToCareplanEntity();
            // The care plan's AuthenticationActive flag is stored under showSetPassword for a
            // later step.
            Preferences.Set("showSetPassword", careplanEntity.AuthenticationActive);
            
            var patientEntity = result.PatientInfo.MapFromJsonToEntry();

            // Analytics are set up from the care plan's CollectAnalytics flag before this page
            // logs its first event.
            App.Analytics.InitializeAnalyticsBasedOnCarePlan(careplanEntity.CollectAnalytics);
            App.Analytics.LogEventCategory("Activation", "Identity Submitted", null);

            // A null default is used here, while the constructor reads the host with an empty
            // default.
            var host = App.MDCDatabase.GetSetting(DbSettings.Host, null);
            App.Analytics.SetUserID(patientEntity.ExternalId, host);
            await App.MDCDatabase.SetSetting(DbSettings.User, user);
            await App.MDCDatabase.SetSetting(DbSettings.Secret, secret);
            await App.MDCDatabase.SaveCarePlanAsync(careplanEntity);
            await App.MDCDatabase.SavePatientAsync(patientEntity);
            //register DoseIntervals
            var doseIntervalEntries = cp.FromJsonToAdjustmentIntervals(careplanEntity.Id);
            await App.MDCDatabase.SaveAllAdjustmentInterval(doseIntervalEntries.ToArray());

            // Logs in with the secret that was just stored.
            await App.Login(secret, false);

            await ThemesManager.SetThemeForAppBasedOnDrug(careplanEntity.MedicationBrandName);
            // Registration is marked as done only after the data is saved, the login has run and
            // the theme is set.
            await App.MDCDatabase.SetSetting(DbSettings.RegistrationNeeded, "0");

            IsBusy = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                App.BootStrapCoord.Start();
            });
        }


        private async void OnPostIdentityFailure(BaseMDCResponse response)
        {
            // The server-supplied translated text becomes the alert body.
            var message = response.TranslatedErrorMessage;

            IsBusy = false;
            var title = Strings.onboarding_activation_error;
            App.Analytics.LogEventCategory("Error", "Identity Confirmation", null);
            await App.DisplayAlert(title, message, Strings.OK);
        }

        private void SetHostAndTokenForSubmission()
        {
            _host = App.MDCDatabase.GetSetting(DbSettings.Host, "");
            _careplanToken = App.MDCDatabase.GetSetting(DbSettings.Token, "");
        }
    }
}
