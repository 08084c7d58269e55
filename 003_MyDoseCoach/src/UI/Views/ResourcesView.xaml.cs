/*
 * Builds a settings-style list inside a Frame, with one section per topic, and opens documents or
 * pages when the user taps an entry. The constructor fills an observable collection of sections.
 * Which sections and cells appear depends on the requested show type and on flags in the latest
 * care plan. The collection is then bound to the Settings list, and RefreshData copies stored
 * preferences into the toggle cells. Taps reach each cell's own handler through
 * Settings_ItemTapped. The static Show helpers choose a localized HTML file by the care plan
 * variant, or by the fallback language when there is none. The scientific and reminderCell fields
 * and the "reminders" and "scientificResearchChoice" preferences are the state shared between
 * section creation, the toggle handlers and RefreshData.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using MyDoseCoach.Models;
using static MyDoseCoach.Models.LocalizedFile;
using MyDoseCoach.Extensions;
using MyDoseCoach.UI.Models;
using MyDoseCoach.UI.Pages;
using Xamarin.Essentials;
using MyDoseCoach.Managers;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.Utils;

namespace MyDoseCoach.UI.Views
{
    public partial class ResourcesView : Frame
    {
        /// <summary>
        /// Bindable bool that backs ShowItem and defaults to false.
        /// </summary>
        public static readonly BindableProperty ShowItemProperty = BindableProperty.Create(nameof(ShowItem), typeof(Boolean), typeof(Boolean), false);

        /// <summary>
        /// Set only when CreateAboutSection adds a scientific consent cell; otherwise it stays null
        /// and RefreshData skips it.
        /// </summary>
        private ResourceCell scientific;
        /// <summary>
        /// Set only for the RESOURCES show type; otherwise it stays null and RefreshData skips it.
        /// </summary>
        private ResourceCell reminderCell;

        public bool ShowItem
        {
            get { return (bool)GetValue(ShowItemProperty); }
            set { SetValue(ShowItemProperty, value); }
        }

        /// <summary>
        /// Holds the sections in display order and is used as the Settings list's items source.
        /// </summary>
        private ObservableCollection<ResourceSectionModel> Sections { get; set; }

        /// <summary>
        /// The order of the Create calls fixes the order of the sections on screen. RefreshData
        /// must run after them because they assign the cell fields it reads. For example, RESOURCES
        /// yields training (user guide and getting started), about, reminders and personal info.
        /// INFORMATION yields about (without terms and privacy) and history, and drops training
        /// because that section ends up empty.
        /// </summary>
        public ResourcesView(ShowResourcesItemTypeEnum showItemType)
        {
            InitializeComponent();

            Sections = new ObservableCollection<ResourceSectionModel>();

            CreateTrainingSection(showItemType);
            CreateAboutSection(showItemType);
            CreateHistorySection(showItemType);
            CreateRemindersSection(showItemType);
            CreatePersonalInfoSection();
            CreateDeveloperSection();

            Settings.ItemsSource = Sections;

            RefreshData();
        }

        /// <summary>
        /// INFORMATION gets no training cells, so the empty section is left out. RESOURCES gets
        /// both cells. A type that is neither gets only the user guide.
        /// </summary>
        private void CreateTrainingSection(ShowResourcesItemTypeEnum resourceType)
        {
            ResourceSectionModel training = new ResourceSectionModel(Strings.onboarding_additional_information_training, "tr");
            if (resourceType != ShowResourcesItemTypeEnum.INFORMATION)
            {
                ResourceCell userGuideCell = new ResourceCell(Strings.onboarding_additional_information_user_guide, UserGuide_Clicked);
                training.Add(userGuideCell);
            }

            if (resourceType == ShowResourcesItemTypeEnum.RESOURCES)
            {
                ResourceCell getStartedCell = new ResourceCell(Strings.resources_entry_getting_started, getStarted_OnClick);
                training.Add(getStartedCell);
            }
            if (training.Count > 0)
            {
                Sections.Add(training);
            }
        }

        /// <summary>
        /// Always added, because contact and general are added in every case. Terms and privacy are
        /// left out for INFORMATION.
        /// </summary>
        private void CreateAboutSection(ShowResourcesItemTypeEnum resourceType)
        {
            CarePlanEntity carePlan = App.MDCDatabase.GetLastCarePlan();
            ResourceSectionModel about = new ResourceSectionModel(Strings.onboarding_additional_information_about, "ab");

            if (resourceType != ShowResourcesItemTypeEnum.INFORMATION)
            {
                ResourceCell termsCell = new ResourceCell(Strings.resources_entry_terms, terms_OnClick);
                ResourceCell privacyCell = new ResourceCell(Strings.resources_entry_privacy, privacy_OnClick);
                about.Add(termsCell);
                about.Add(privacyCell);
            }
            // No care plan, or a plan that skips scientific research, means no consent cell. In
            // that case scientific stays null.
            if (carePlan != null && !carePlan.ScientificResearchSkip)
            {
                // When the document is shown, the cell appears whatever the revoke flag is, and
                // only its constructor arguments differ. When the document is not shown, the cell
                // appears only if revoking is active.
                if (carePlan.ShowScientificResearchDocument)
                {
                    if (carePlan.RevokeScientificResearchActive)
                    {
                        scientific = new ResourceCell(Strings.scientific_consent_switch, scientific_OnClick, null);
                    }
                    else
                    {
                        scientific = new ResourceCell(Strings.scientific_consent_switch, scientific_OnClick);
                    }

                    about.Add(scientific);
                }
                else if (carePlan.RevokeScientificResearchActive)
                {
                    scientific = new ResourceCell(Strings.scientific_consent_switch, scientific_OnClick, null);
                    about.Add(scientific);
                }
            }

            ResourceCell contactCell = new ResourceCell(Strings.onboarding_additional_information_contact, Contact_Clicked);
            ResourceCell generalCell = new ResourceCell(Strings.onboarding_additional_information_general, General_Clicked);
            about.Add(contactCell);
            about.Add(generalCell);

            Sections.Add(about);
        }

        /// <summary>
        /// Reads the latest care plan again when tapped rather than using the state from
        /// construction time. With the document enabled it opens the scientific research HTML page.
        /// Otherwise it asks with an alert, sends the answer for the patient's ExternalId, and then
        /// resyncs the toggle.
        /// </summary>
        private async void scientific_OnClick(object sender, EventArgs e)
        {
            CarePlanEntity carePlan = App.MDCDatabase.GetLastCarePlan();
            if(carePlan.ShowScientificResearchDocument)
            {
                (bool _, string scientificFile) = SymenixResources.GetResourceType(LocalizedFileType.ScientificResearch, carePlan.Variant);
                // Reads false when the choice has never been stored.
                bool hasChosen = Preferences.Get("scientificResearchChoice", false);
                // The deny button appears only when a choice is already stored and revoking is
                // active; otherwise both tuple parts are empty. For example, hasChosen true with
                // revoke active gives ("DISAGREE_SCIENTIFIC_CHANGED", the disagree label), while
                // optionAllow gives ("", "").
                var optionDeny = hasChosen && carePlan.RevokeScientificResearchActive ? ("DISAGREE_SCIENTIFIC_CHANGED", Strings.scientific_consent_disagree_document_button) : ("", "");
                // The mirror case: the agree button appears only when no choice is stored and
                // revoking is active.
                var optionAllow = !hasChosen && carePlan.RevokeScientificResearchActive ? ("AGREE_SCIENTIFIC_CHANGED", Strings.scientific_doc_agree) : ("", "");
                await HtmlPage.GetHtmlPage(scientificFile, Strings.scientific_consent_toolbar_title, optionAllow, optionDeny, true).Show(false);
            }
            else
            {
                PatientEntry patient = App.MDCDatabase.Patient();
                bool agreed = await App.DisplayAlert(Strings.scientific_consent_title, Strings.scientific_consent_text, Strings.scientific_consent_agree_button, Strings.scientific_consent_disagree_button);
                // Awaited before RefreshData, so the toggle is recopied from the preference only
                // after the coordinator call finishes.
                await App.BootStrapCoord.SetScientificResearch(patient.ExternalId, agreed);
                RefreshData();
            }
        }

        /// <summary>
        /// Only the INFORMATION show type has a history section.
        /// </summary>
        private void CreateHistorySection(ShowResourcesItemTypeEnum resourceType)
        {
            if (resourceType == ShowResourcesItemTypeEnum.INFORMATION)
            {
                ResourceSectionModel history = new ResourceSectionModel(Strings.onboarding_additional_information_history, "hi");
                ResourceCell historyViewCell = new ResourceCell(Strings.onboarding_additional_information_history_view, HistorySettingsClicked);
                history.Add(historyViewCell);
                Sections.Add(history);
            }
        }

        private void CreateRemindersSection(ShowResourcesItemTypeEnum resourceType)
        {
            if (resourceType == ShowResourcesItemTypeEnum.RESOURCES)
            {
                ResourceSectionModel reminders = new ResourceSectionModel(Strings.resources_heading_settings, "re");
                // Registers no tap handler, only a toggle handler, so this cell is driven by its
                // switch.
                reminderCell = new ResourceCell(Strings.resources_entry_reminders, null, OnReminderToggle);
                reminders.Add(reminderCell);
                Sections.Add(reminders);
            }
        }

        private void OnReminderToggle(object sender, ToggledEventArgs e)
        {
            // Senders that are not a ResourceCell are ignored.
            if (sender is ResourceCell cell)
            {
                // Skips the write when the stored preference already holds this value, so the
                // preference set and notification rebuild run only on a real change, and a toggle
                // that RefreshData causes by copying the stored preference into the cell passes.
                if (Preferences.Get("reminders", false) == e.Value)
                    return;

                // Stores the new value first, then asks the notification manager to update.
                Preferences.Set("reminders", e.Value);
                App.NotificationManager.UpdateNotifications();
            }
        }

        /// <summary>
        /// Without a care plan there is no section. Each plan flag adds its own cells, and
        /// authentication adds two, change password and log out. A section left with no cells is
        /// dropped.
        /// </summary>
        private void CreatePersonalInfoSection()
        {
            CarePlanEntity plan = App.MDCDatabase.GetLastCarePlan();
            if (plan != null)
            {
                ResourceSectionModel personalInfo = new ResourceSectionModel(Strings.additional_information_heading_personal_info, "pi");
                if (plan.LicenseActive)
                {
                    ResourceCell payerCodeCell = new ResourceCell(Strings.additional_information_payer_code, PayerCodeClicked);
                    personalInfo.Add(payerCodeCell);
                }

                if (plan.ExportDataActive)
                {
                    ResourceCell exportDataCell = new ResourceCell(Strings.export_data_resources, ExportDataClicked);
                    personalInfo.Add(exportDataCell);
                }

                if (plan.AuthenticationActive)
                {
                    ResourceCell changePasswordCell = new ResourceCell(Strings.LOGIN_RESET_PASSWORD_TITLE, ChangePassword);
                    personalInfo.Add(changePasswordCell);
                    ResourceCell logoutCell = new ResourceCell(Strings.LOGIN_LogOut, LogOut);
                    personalInfo.Add(logoutCell);
                }

                if (personalInfo.Count > 0)
                {
                    Sections.Add(personalInfo);
                }
            }
        }

        private void CreateDeveloperSection()
        {
            // Only a server that is not production offers the developer settings.
            if (!ConfigurationManager.IsProduction)
            {
                // The heading and cell text are literal strings, not localized ones.
                ResourceSectionModel developer = new ResourceSectionModel("Developers", "de");
                developer.Add(new ResourceCell("Developers", DeveloperSettingsClicked));
                Sections.Add(developer);
            }
        }

        /// <summary>
        /// Always uses the fallback language, never the care plan variant. Item2 is the file part
        /// of the tuple that GetResourceType returns.
        /// </summary>
        public static void ShowUserGuidePage()
        {
            var userGuideFile = SymenixResources.GetResourceType(LocalizedFileType.Patient_IFU, CultureRegionHelper.FallbackLanguage);
            HtmlPage.Show(userGuideFile.Item2, Strings.onboarding_additional_information_user_guide, null);
        }

        /// <summary>
        /// With a patient record, the contact document receives the patient's Pin as its only
        /// parameter. Without one, a separate no-patient document is shown with no parameters.
        /// Either way the care plan variant is used when a plan exists, and the fallback language
        /// otherwise.
        /// </summary>
        public static void ShowContactPage()
        {
            PatientEntry patient = App.MDCDatabase.Patient();
            CarePlanEntity plan = App.MDCDatabase.GetLastCarePlan();
            if (patient != null)
            {
                List<string> parameters = new List<string>();
                parameters.Add(patient.Pin);
                (_, string contactDocument) = SymenixResources.GetResourceType(LocalizedFileType.Contact, plan?.Variant ?? CultureRegionHelper.FallbackLanguage);
                HtmlPage.Show(contactDocument, Strings.onboarding_additional_information_contact, parameters);
            }
            else
            {
                (_, string contactDocument) = SymenixResources.GetResourceType(LocalizedFileType.Contact_NO_PATIENT, plan?.Variant ?? CultureRegionHelper.FallbackLanguage);
                HtmlPage.Show(contactDocument, Strings.onboarding_additional_information_contact, null);
            }
        }

        /// <summary>
        /// Waits for the payer code page to close. Only a saved code starts an app status update,
        /// and that update is not awaited.
        /// </summary>
        public async static Task ShowPayerCode()
        {
            PayerCodePage payerCodePage = new PayerCodePage();
            bool codeSaved = await payerCodePage.Show(Application.Current.MainPage.Navigation);
            if (codeSaved)
            {
                App.StatusManager.UpdateAppStatus().Forget();
            }
        }

        public static void ShowHistory()
        {
            HistoryPage historyPage = new HistoryPage();
            historyPage.Show(false);
        }

        private void UserGuide_Clicked(object sender, EventArgs e)
        {
            ShowUserGuidePage();
        }

        private void Contact_Clicked(object sender, EventArgs e)
        {
            ShowContactPage();
        }

        /// <summary>
        /// Production picks the regular general information file and any other configuration picks
        /// the DEBUG one, both in the fallback language. The parameters come from
        /// HTMLParametersUtils either way.
        /// </summary>
        private void General_Clicked(object sender, EventArgs e)
        {
            var parameters = HTMLParametersUtils.GetGeneralInfoParameters();

            string generalInfoFile;
            if (ConfigurationManager.IsProduction)
            {
                (_, generalInfoFile) = SymenixResources.GetResourceType(LocalizedFileType.GeneralInformation, CultureRegionHelper.FallbackLanguage);
            }
            else
            {
                (_, generalInfoFile) = SymenixResources.GetResourceType(LocalizedFileType.GeneralInformation_DEBUG, CultureRegionHelper.FallbackLanguage);
            }

            HtmlPage.Show(generalInfoFile, Strings.onboarding_additional_information_general, parameters);
        }

        private void getStarted_OnClick(object sender, EventArgs e)
        {
            App.OnBoardingCoord.StartFromSettings();
        }

        /// <summary>
        /// The EULA follows the care plan variant, or the fallback language when there is no plan.
        /// </summary>
        private void terms_OnClick(object sender, EventArgs e)
        {
            var carePlan = App.MDCDatabase.GetLastCarePlan();
            (_, string eulaFile) = SymenixResources.GetResourceType(LocalizedFileType.EULA, carePlan?.Variant ?? CultureRegionHelper.FallbackLanguage);
            HtmlPage.Show(eulaFile, Strings.resources_entry_terms, null);
        }

        /// <summary>
        /// When object privacy is active, the consent page carries a "RevokePrivacyConsent" button.
        /// Without a plan, or with the flag off, the plain page is shown.
        /// </summary>
        private void privacy_OnClick(object sender, EventArgs e)
        {
            CarePlanEntity carePlan = App.MDCDatabase.GetLastCarePlan();
            (_, string privacyFile) = SymenixResources.GetResourceType(LocalizedFileType.PatientConsent, carePlan?.Variant ?? CultureRegionHelper.FallbackLanguage);

            if (carePlan != null && carePlan.ObjectPrivacyActive)
            {
                HtmlPage.GetHtmlPage(privacyFile, Strings.resources_entry_privacy, ("RevokePrivacyConsent", Strings.RevokePrivacyConsent_Button), true).Show(false);
            }
            else
            {
                HtmlPage.Show(privacyFile, Strings.resources_entry_privacy, null);
            }
        }

        private void DeveloperSettingsClicked(object sender, EventArgs e)
        {
            DeveloperSettings developerPage = new DeveloperSettings();
            developerPage.Show(false);
        }

        private void HistorySettingsClicked(object sender, EventArgs e)
        {
            ShowHistory();
        }

        /// <summary>
        /// Fire-and-forget, so the tap handler returns before the payer code page closes.
        /// </summary>
        private void PayerCodeClicked(object sender, EventArgs e)
        {
            ShowPayerCode().Forget();
        }

        private void ExportDataClicked(object sender, EventArgs e)
        {
            ExportDataPage exportDataPage = new ExportDataPage();
            exportDataPage.Show(false);
        }

        private void ChangePassword(object sender, EventArgs e)
        {
            LoginUpdate loginPage = new LoginUpdate(LoginUpdate.LoginUpdateType.UPDATE);
            loginPage.Show(false);
        }

        /// <summary>
        /// Logs out only when the user confirms with OK; Cancel does nothing.
        /// </summary>
        private async void LogOut(object sender, EventArgs e)
        {
            if (await App.DisplayAlert(Strings.LOGIN_LogOut, Strings.LOGIN_LogOut_Confirm, Strings.OK, Strings.CANCEL))
            {
                App.LogOut();
            }
        }

        /// <summary>
        /// Forwards a list tap to the tapped cell's own handler, passing the cell as sender. Items
        /// that are not a ResourceCell, and cells whose OnItemTapped is null, do nothing.
        /// </summary>
        void Settings_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if(e.Item is ResourceCell resourceCell)
            {
                resourceCell.OnItemTapped?.Invoke(resourceCell, e);
            }
        }

        /// <summary>
        /// Public so callers can resync the toggles after preferences change. Each switch is set
        /// from its stored preference, which reads false when unset, and cells that were never
        /// created are skipped.
        /// </summary>
        public void RefreshData()
        {
            if (reminderCell != null)
            {
                reminderCell.IsToggled = Preferences.Get("reminders", false);
            }

            if (scientific != null)
            {
                scientific.IsToggled = Preferences.Get("scientificResearchChoice", false);
            }
        }
    }
}
