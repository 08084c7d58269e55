/*
 * Lets the user request their history data by email in one of two formats. The constructor loads
 * the patient record and fills the email field from a stored preference, seeding that preference
 * from the patient's own email the first time. Each text change checks the address against a
 * regex, storing the result in the Validation flag and enabling or disabling the button. A click
 * saves the address, sends the patient's external id, the email and the chosen format to the
 * network manager, and shows a success or error alert.
 */
using System;
using System.Text.RegularExpressions;
using MyDoseCoach.Models;
using MyDoseCoach.Resources.Localization;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Pages
{
    public partial class ExportDataPage:BaseTitlePage
    {
        private PatientEntry patient;
        /// <summary>
        /// Set only in EmailEntry_TextChanged; the click handler reads this flag instead of
        /// checking the text again.
        /// </summary>
        private bool Validation;

        public enum ExportType
        {
            Interoperability,
            Human,
        }

        /// <summary>
        /// Any state other than the human option being checked gives Interoperability.
        /// </summary>
        public ExportType Type
        {
            get
            {
                if (rbHuman.IsChecked)
                {
                    return ExportType.Human;
                }
                return ExportType.Interoperability;
            }
        }

        public ExportDataPage()
        {
            patient = App.MDCDatabase.Patient();
            InitializeComponent();
            // Must run after InitializeComponent because it writes to EmailEntry.
            PrepopulateEmail(patient);

            Title = Strings.export_data_navigation_title;
            ExportDescription.Text = Strings.export_data_description;
        }

        private async void exportDataButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                IsBusy = true;

                if (Validation)
                {
                    Preferences.Set("exportDataEmail", EmailEntry.Text);
                }

                if (patient != null)
                {
                    if(Validation)
                    {
                        // The cast sends 0 for Interoperability and 1 for Human, following
                        // declaration order.
                        var response = await App.NetworkManager.GetHistoryData(patient.ExternalId, EmailEntry.Text, (int)Type);

                        if (response.Success)
                        {
                            await App.DisplayAlert(Strings.export_data_resources, Strings.export_data_success, Strings.OK);
                        }
                        else
                        {
                            await App.DisplayAlert(Strings.export_data_resources, Strings.ERROR_DIALOG_TITLE, Strings.CANCEL);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                IsBusy = false;
                // Errors from the request or the alerts go to App.ExceptionHandler and are not
                // rethrown.
                App.ExceptionHandler(exc);
            }
            finally
            {
                IsBusy = false;
            }
        }

        void PrepopulateEmail(PatientEntry patient)
        {
            string exportDataEmail = Preferences.Get("exportDataEmail", null);

            if (exportDataEmail != null)
            {
                EmailEntry.Text = exportDataEmail;
            }
            else
            {
                if (patient != null)
                {
                    if (patient.Email != null)
                    {
                        Preferences.Set("exportDataEmail", patient.Email);
                    }
                }
            }

            // Reads the preference again, so the field shows the stored address or the newly
            // seeded patient email, and stays null when neither exists.
            EmailEntry.Text = Preferences.Get("exportDataEmail", null);
        }

        private bool IsValidEmail()
        {
            // The \A and \Z anchors require the whole text to match, and IgnoreCase lets uppercase
            // letters pass the lowercase classes.
            return Regex.IsMatch(EmailEntry.Text, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
        }

        private void EmailEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            Validation = IsValidEmail();

            if (Validation)
            {
                EmailEntry.TextColor = Color.Black;
                exportDataButton.IsEnabled = true;
                return;
            }

            EmailEntry.TextColor = Color.Red;
            exportDataButton.IsEnabled = false;
        }
    }
}
