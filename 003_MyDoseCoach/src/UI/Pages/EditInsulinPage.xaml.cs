/*
 * Lets the user record or correct an insulin dose against the active care plan's current dose
 * suggestion. The constructor loads the active care plan once into cp, and every later step reads
 * it. Validation runs when the entry is completed and again on save. CheckDose compares the
 * entered dose with the suggestion and with TitrationManager's safety verdict, then routes to one
 * of several dialogs. Each dialog path ends in SaveInsulinEntry, which either creates a new entry
 * or rewrites the one passed in for editing, then triggers observation sync and a notification
 * refresh.
 */
using MyDoseCoach.Extensions;
using MyDoseCoach.Managers;
using MyDoseCoach.Models;
using MyDoseCoach.Utils.Enums;
using MyDoseCoach.TitrationEngine;
using MyDoseCoach.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    public partial class EditInsulinPage : BaseTitlePage
    {
        /// <summary>
        /// Active care plan, set by LoadCarePlan in the constructor; the brand name, units, Soliqua
        /// flag and Id used throughout the page come from it.
        /// </summary>
        CarePlanEntity cp;
        /// <summary>
        /// These three properties are read-only from the view's side (OneWay) and become visible to
        /// the XAML once the constructor sets BindingContext to the page itself.
        /// </summary>
        public static readonly BindableProperty RecommendedInsulinValueProperty = BindableProperty.Create(nameof(RecommendedInsulinValue), typeof(double), typeof(double), default(double), BindingMode.OneWay);
        public static readonly BindableProperty InsulinValueProperty = BindableProperty.Create(nameof(InsulinValue), typeof(int), typeof(int), default(int), BindingMode.OneWay);
        public static readonly BindableProperty InsulinNameProperty = BindableProperty.Create(nameof(InsulinName), typeof(string), typeof(string), "", BindingMode.OneWay);
        /// <summary>
        /// Lets the entry grab focus only on the first appearance, so coming back to this page
        /// later does not pop the keyboard again.
        /// </summary>
        private bool canFocus = true;
        /// <summary>
        /// Non-null only when the page was opened with an existing entry; isEdit mirrors this and
        /// switches SaveInsulinEntry from create to update.
        /// </summary>
        TitrationEntry insulinEntryToEdit;
        bool isEdit;
        /// <summary>
        /// When true, saving a new dose also confirms the suggestion and marks pending hypo
        /// readings as consumed.
        /// </summary>
        bool IsFromDoseSuggestionPage;

        public double RecommendedInsulinValue
        {
            get { return (double)GetValue(RecommendedInsulinValueProperty); }
            set { SetValue(RecommendedInsulinValueProperty, value); }
        }
        public int InsulinValue
        {
            get { return (int)GetValue(InsulinValueProperty); }
            set { SetValue(InsulinValueProperty, value); }
        }

        public string InsulinName
        {
            get { return (string)GetValue(InsulinNameProperty); }
            set { SetValue(InsulinNameProperty, value); }
        }

        public EditInsulinPage(double recommendedInsulinValue, TitrationEntry ti, bool isFromDoseSuggestionPage = false)
        {
            // LoadCarePlan must run before anything reads cp, which the dose-suggestion lookup
            // below does at once.
            InitializeComponent();
            timePicker.Initialize(App.Now, UI.Controls.DatePickerIntervalControl.RecordType.INSULIN);
            LoadCarePlan();
            BindingContext = this;

            editInsulin.RegexPattern = @"^(?![0])\d{0,3}|[0]";

            // When the suggestion reason is the deactivated-baseline-0 case, the label is replaced
            // by a red off message, and InsulinName and RecommendedInsulinValue keep their
            // defaults ("" and 0).
            if (App.MDCDatabase.GetCurrentDoseSuggestion(cp).DoseSuggestionReason == (int)DoseSuggestionReason.CARE_PLAN_DEACTIVATED_BASELINE_0)
            {
                DoseSuggestionLabel.Spans.Clear();
                DoseSuggestionLabel.Spans.Add(new Span() { Text = string.Format(MyDoseCoach.Resources.Localization.Strings.insulin_page_off_label_message, cp.MedicationBrandName), FontSize = 21, TextColor = Xamarin.Forms.Color.Red });
            }
            else
            {
                InsulinName = cp.MedicationBrandName + "\n" + cp.MedicationGenericName;
                RecommendedInsulinValue = recommendedInsulinValue;
            }


            Title = cp.MedicationBrandName;
            IsFromDoseSuggestionPage = isFromDoseSuggestionPage;

            // The existing value is prefilled in the entry; the stored date is not passed to the
            // time picker, which stays initialized to App.Now.
            if (ti != null)
            {
                insulinEntryToEdit = ti;
                editInsulin.Text = insulinEntryToEdit.Value.ToStringCulture();
                isEdit = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (canFocus)
            {
                editInsulin.Focus();
                canFocus = false;
            }
        }

        void LoadCarePlan()
        {
            cp = CarePlanManager.GetActiveCP();
        }

        void EditInsulinCompleted(object sender, EventArgs e)
        {
            // Runs when entry input is completed. The range check depends on whether the plan is
            // Soliqua. A valid value is copied to InsulinValue and the time picker opens; an
            // invalid one clears the entry and resets InsulinValue to 0.
            var insulineValue = editInsulin.Text.ToInt();
            if (ValidityUtils.IsValidInsulineRange(insulineValue, cp.IsSoliqua))
            {
                InsulinValue = insulineValue;
                timePicker.Show();
            }
            else
            {
                editInsulin.Text = "";
                InsulinValue = 0;
            }
        }

        async void OnSaveClicked(object sender, EventArgs e)
        {
            try
            {
                // Disabled while the check runs so a second tap cannot start a parallel save;
                // finally turns it back on even when an exception was handled.
                btnSave.IsEnabled = false;
                int dose = editInsulin.Text.ToInt();

                TitrationEntry doseSuggestion = App.MDCDatabase.GetCurrentDoseSuggestion(cp);
                // CheckDose awaits only its own direct saves. The prompt methods it calls are
                // async void, so their dialogs and saves can still be running when this returns
                // and the button is re-enabled, and exceptions raised inside them do not reach
                // this catch.
                await CheckDose(dose, doseSuggestion);
            }
            catch (Exception ex)
            {
                App.ExceptionHandler(ex);
            }
            finally
            {
                btnSave.IsEnabled = true;
            }
        }

        async Task SaveInsulinEntry(int dose, TitrationEntry doseSuggestion, int doseSafety, bool isNewBaseline = false)
        {

            // New entry path. The confirmation and hypo updates are written before the
            // today's-dose check, so they persist even if that check ends the method.
            if (!isEdit)
            {
                if (IsFromDoseSuggestionPage)
                {
                    doseSuggestion.DoseSuggestionConfirmed = App.Now;
                    await App.MDCDatabase.SaveTitrationEntry(doseSuggestion);

                    var hypoTitrationEntries = App.MDCDatabase.GetNonConsumedHypoEntries(cp.Id);
                    // Each non-consumed hypo entry for this plan is flagged BgConsumed and saved
                    // one at a time.
                    foreach (var hypoTitrationEntry in hypoTitrationEntries)
                    {
                        hypoTitrationEntry.BgConsumed = true;
                        await App.MDCDatabase.SaveTitrationEntry(hypoTitrationEntry);
                    }
                }


                var todaysDose = App.MDCDatabase.GetTodaysInsulinDoses();
                // Any non-null result for today's doses stops the method here: no new entry is
                // created, and the sync and notification refresh at the end are skipped.
                if (todaysDose != null)
                {
                    return;
                }

                await TitrationEntry.CreateAndSaveInsulinEntry(dose, doseSafety, doseSuggestion.Value, timePicker.DateTime, cp.DoseUOM, cp.Id, cp.MedicationGenericName, isNewBaseline);
            }
            else
            {
                // Edit path. The same entry object is updated in place with the new value,
                // baseline flag and user-picked time; DateSynchronized is cleared before
                // ObservationsSync runs below.
                insulinEntryToEdit.DoseStartedNewBaseline = isNewBaseline;
                insulinEntryToEdit.Value = dose;
                insulinEntryToEdit.DateSpecifiedByUser = timePicker.DateTime;
                insulinEntryToEdit.DateSynchronized = null;
                await App.MDCDatabase.SaveTitrationEntry(insulinEntryToEdit);
            }

            App.MDCDatabase.ObservationsSync();
            App.NotificationManager.UpdateNotifications();
        }

        /// <summary>
        /// Decides how a dose is handled. Out-of-range input is cleared and nothing is saved. A
        /// dose equal to the suggestion is saved directly with safety 0, unless the plan is in the
        /// baseline-0 case. Otherwise the TitrationManager verdict selects the dialog.
        /// </summary>
        async Task CheckDose(int dose, TitrationEntry doseSuggestion)
        {
            // if the dose is out of bound then we abort
            if (!ValidityUtils.IsValidInsulineRange(dose, cp.IsSoliqua))
            {
                editInsulin.Text = "";
                InsulinValue = 0;
                return;
            }

            // Example: suggestion 20, entry 20 goes to the direct save below; entry 24 asks
            // TitrationManager for a verdict. In the baseline-0 case even 20 is checked.
            if (dose != doseSuggestion.Value || doseSuggestion.DoseSuggestionReason == (int)DoseSuggestionReason.CARE_PLAN_DEACTIVATED_BASELINE_0)
            {
                var doseSafety = TitrationManager.IsDoseSafe(dose, isUpdate: isEdit);

                Logger.LogInformation("DOSE SAFETY ---> " + doseSafety.ToString(), "CheckDose");

                // A zero dose only shows a warning with a Cancel button and logs analytics;
                // nothing is saved and the page stays open.
                if (dose == 0)
                {
                    await App.DisplayAlert(MyDoseCoach.Resources.Localization.Strings.insulin_panel_heading, string.Format(MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_warning_body, 0), MyDoseCoach.Resources.Localization.Strings.CANCEL);
                    App.Analytics.LogEventCategory("Alert", "Zero Dose");
                }
                else if (doseSafety == TitrationManager.TitrationDoseSafety.DOSE_UNSAFE_LOCKOUT ||
                    doseSafety == TitrationManager.TitrationDoseSafety.DOSE_UNSAFE)
                {
                    App.Analytics.LogEventCategory("Alert", "Unsafe Dose");
                    ShowPromptForUnsafeDose(dose, doseSuggestion, (int)doseSafety);
                }
                else if (doseSafety == TitrationManager.TitrationDoseSafety.DOSE_SAFE)
                {
                    ShowPromptNewBaseLineDose(dose, doseSuggestion, (int)doseSafety);
                }
                else if (doseSafety == TitrationManager.TitrationDoseSafety.DOSE_SAFE_ALREADY_RESET_BASELINE)
                {
                    ShowPromptForNonAdherenceAfterBaselineAdjustment(dose, doseSuggestion, (int)doseSafety);
                }
                else
                {
                    // Verdicts not listed above leave the page without saving.
                    await Application.Current.MainPage.Navigation.PopToRootAsync();
                }
            }
            else
            {
                //User accepts the dose selection
                await SaveInsulinEntry(dose, doseSuggestion, 0);
                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }
        }

        /// <summary>
        /// Used when the baseline was already reset: after the user confirms, the dose is saved as
        /// an ordinary non-baseline entry. Cancel saves nothing and leaves the page open.
        /// </summary>
        async void ShowPromptForNonAdherenceAfterBaselineAdjustment(int value, TitrationEntry suggestion, int doseSafety)
        {
            App.Analytics.LogEventCategory("Alert", "New Baseline Question");
            string title = MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_saved_title_norebase;
            string body = string.Format(MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_saved_body_norebase_long, value);

            bool confirmed = await App.DisplayAlert(title, body, MyDoseCoach.Resources.Localization.Strings.OK, MyDoseCoach.Resources.Localization.Strings.CANCEL);

            if (confirmed)
            {
                await SaveInsulinEntry(value, suggestion, doseSafety);
                await Application.Current.MainPage.Navigation.PopToRootAsync();
            }
        }

        /// <summary>
        /// Reached from the keep button of the rebase dialog. The dose is saved as a non-baseline
        /// entry before the information alert, so the record exists even if the alert is dismissed.
        /// A value of 0 gets a separate message body.
        /// </summary>
        async void ShowPromptForNonAdherentDose(int value, TitrationEntry suggestion, int doseSafety)
        {
            string title = "";
            string body = "";
            if (value == 0)
            {
                body = MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_saved_body_zero;
                title = MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_saved_title_norebase;
            }
            else
            {
                body = string.Format(MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_saved_body_norebase, value);
                title = MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_saved_title_norebase;
            }


            await SaveInsulinEntry(value, suggestion, doseSafety);

            await App.DisplayAlert(title, body, MyDoseCoach.Resources.Localization.Strings.OK);
            await Application.Current.MainPage.Navigation.PopToRootAsync();
        }

        /// <summary>
        /// After the user confirms an unsafe dose, non-lockout verdicts show the guard-rail warning
        /// and then save. A lockout verdict saves, deactivates the care plan as pending with the
        /// unsafe-dose reason, and switches the app status instead of navigating. Cancel does
        /// nothing.
        /// </summary>
        async void ShowPromptForUnsafeDose(int value, TitrationEntry suggestion, int doseSafety)
        {
            string title = MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_confirm_unsafe_dose_title;
            string body = string.Format(MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_confirm_unsafe_dose_body, value);

            bool ok = await App.DisplayAlert(title, body, MyDoseCoach.Resources.Localization.Strings.OK, MyDoseCoach.Resources.Localization.Strings.CANCEL);

            if (ok)
            {
                if (doseSafety != (int)TitrationManager.TitrationDoseSafety.DOSE_UNSAFE_LOCKOUT)
                {
                    await ShowDoseOutOfDosePlanGuardRailsDialog(value);

                    // IsBusy wraps only the save, and is cleared before navigation, as the
                    // existing note requires.
                    IsBusy = true;
                    await SaveInsulinEntry(value, suggestion, doseSafety);
                    IsBusy = false;
                    //IsBusy = false before Navigation. See E007_N190001_BUG-370_MOVING_INSULIN_WHEN_ACTIVATING_CP_IS_PROBLEMATIC
                    await Application.Current.MainPage.Navigation.PopToRootAsync();
                }
                else if (doseSafety == (int)TitrationManager.TitrationDoseSafety.DOSE_UNSAFE_LOCKOUT)
                {

                    IsBusy = true;
                    await SaveInsulinEntry(value, suggestion, doseSafety);

                    // The dose is saved before deactivation, so the unsafe entry is recorded
                    // against the plan that is being deactivated.
                    await App.MDCDatabase.DeactivateActiveCarePlan(
                        deactivationReason: (int)CarePlanDeactivationReason.CarePlanDeactivationReasons.PATIENT_ENTERED_UNSAFE_DOSE,
                        deactivationDate: App.Now,
                        pendingDeactivation: true);

                    IsBusy = false;
                    App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED);

                }
            }
        }

        /// <summary>
        /// Informational only: it returns once the user taps OK, and the caller then continues with
        /// the save.
        /// </summary>
        async Task ShowDoseOutOfDosePlanGuardRailsDialog(int value)
        {
            string title = MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_warning_title;
            string body = string.Format(MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_warning_body, value);

            await App.DisplayAlert(title, body, MyDoseCoach.Resources.Localization.Strings.OK);
        }

        /// <summary>
        /// Saves the dose with isNewBaseline set, then creates a new dose suggestion at the entered
        /// value, tied to the last dose's Id, before telling the user.
        /// </summary>
        async void ShowPromptNewBaselineConfirmed(int value, TitrationEntry suggestion, int doseSafety)
        {
            string title = MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_confirm_unsafe_dose_title;
            string body = string.Format(MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_new_cycle_body, value);

            App.Analytics.LogEventCategory("Alert", "New BaseLine Confirmed");

            await SaveInsulinEntry(value, suggestion, doseSafety, true);

            var lastDose = App.MDCDatabase.GetLastDose();

            var drReason = DoseSuggestionReason.CARE_PLAN_DOSE_INCREMENT;

            // Direction comes from comparing the entry with the old suggestion. With a suggestion
            // of 20, an entry of 16 gives DECREMENT and 24 gives INCREMENT. An equal value,
            // possible only in the baseline-0 case, also counts as INCREMENT.
            if (value < suggestion.Value)
                drReason = DoseSuggestionReason.CARE_PLAN_DOSE_DECREMENT;

            await TitrationEntry.CreateAndSaveDoseSuggestionEntry(value, (int)drReason, suggestion, lastDose.Id);

            var okButton = new ActionDialogButton(MyDoseCoach.Resources.Localization.Strings.OK, null);
            var buttons = new List<ActionDialogButton>() { okButton };

            await App.DisplayActions(title, body, buttons.ToArray());

            await Application.Current.MainPage.Navigation.PopToRootAsync();
        }

        /// <summary>
        /// Offers three choices for a safe dose that differs from the suggestion. Rebase starts a
        /// new baseline, keep saves it as non-adherent, and cancel (null action) does nothing. The
        /// dialog is not awaited, so this method returns as soon as the dialog is shown.
        /// </summary>
        void ShowPromptNewBaseLineDose(int value, TitrationEntry suggestion, int doseSafety)
        {
            string title = MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_rebase_title;
            var prompt = string.Format(MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_rebase_body1, suggestion.Value);
            var resetBaseLine = MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_new_cycle_link;
            var techDescription = MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_rebase_body2;
            var confirmation = string.Format(MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_rebase_body3, value);

            // Normal order: the suggested-value prompt, then the technical text, then the reset
            // link text, then the confirmation with the entered value.
            var message = prompt + techDescription + resetBaseLine + confirmation;

            // The baseline-0 case has no meaningful suggested value, so the opening prompt that
            // quotes it is dropped. The keep button below uses the off label for the same reason.
            if (suggestion.DoseSuggestionReason == (int)DoseSuggestionReason.CARE_PLAN_DEACTIVATED_BASELINE_0)
            {
                message = techDescription + resetBaseLine + confirmation;
            }

            var rebaseButtonText = string.Format(MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_confirm_rebase, value);
            var rebaseButtonAction = new Action(() =>
            {
                ShowPromptNewBaselineConfirmed(value, suggestion, doseSafety);
            });
            var rebaseButton = new ActionDialogButton(rebaseButtonText, rebaseButtonAction);

            string keepButtonText = "";
            if (suggestion.DoseSuggestionReason == (int)DoseSuggestionReason.CARE_PLAN_DEACTIVATED_BASELINE_0)
            {
                keepButtonText = MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_keep_base_value_off_label;
            }
            else
                keepButtonText = string.Format(MyDoseCoach.Resources.Localization.Strings.insulin_intake_dose_keep_base_value, suggestion.Value);

            var keepButtonAction = new Action(() =>
            {
                ShowPromptForNonAdherentDose(value, suggestion, doseSafety);
            });
            var keepButton = new ActionDialogButton(keepButtonText, keepButtonAction);

            var cancelButton = new ActionDialogButton(MyDoseCoach.Resources.Localization.Strings.CANCEL, null);

            var buttons = new List<ActionDialogButton>() { rebaseButton, keepButton, cancelButton };

            App.DisplayActions(title, message, buttons.ToArray());
        }
    }
}
