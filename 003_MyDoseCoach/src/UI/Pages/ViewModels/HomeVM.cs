/*
 * Runs the home screen's view state and its tap handling. LoadDBInfo reads the active care plan,
 * today's fasting glucose readings and insulin doses, and the current dose suggestion. It pushes
 * the display values into bindable properties, orders the glucose and insulin cards, and picks at
 * most one reminder to show. EditOrAddFBG and EditOrAddInsulinDose turn taps into entry pages or
 * alert dialogs, based on AllowableActionsManager rules and on the cp field that LoadDBInfo sets,
 * so LoadDBInfo has to run first. CheckAndPromptForAdherence shows the first dialog due, and the
 * adherence and plan-expiry dialogs chain into the later ones after they are dismissed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.Utils;
using MyDoseCoach.Models;
using MyDoseCoach.Utils.Enums;
using Xamarin.Forms;
using MyDoseCoach.Extensions;
using MyDoseCoach.Managers;

namespace MyDoseCoach.UI.Pages.ViewModels {
    /// <summary>
    /// Every bindable property follows one pattern: the setter stores the value and raises
    /// PropertyChanged only when the new value differs from the stored one, so assigning the same
    /// value again does not refresh the bindings.
    /// </summary>
    public class HomeVM : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Empty until LoadDBInfo fills it with the localized glucose unit of the active care plan.
        /// </summary>
        private string _bgUom = "";
        public string BgUom {
            get {
                return _bgUom;
            }
            set {
                if (_bgUom != value) {
                    _bgUom = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BgUom)));
                }
            }
        }

        private string _doseUom = "";
        public string DoseUom {
            get {
                return _doseUom;
            }
            set {
                if (_doseUom != value) {
                    _doseUom = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DoseUom)));
                }
            }
        }

        /// <summary>
        /// The "- -" placeholder is shown while there is no reading today, and LoadDBInfo falls
        /// back to the same text when none is found.
        /// </summary>
        private string _fbgValue = "- -";
        public string FBGValue {
            get {
                return _fbgValue;
            }
            set {
                if (_fbgValue != value) {
                    _fbgValue = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FBGValue)));
                }
            }
        }

        private string _insulinValue = "- -";
        public string InsulinValue {
            get {
                return _insulinValue;
            }
            set {
                if (_insulinValue != value) {
                    _insulinValue = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(InsulinValue)));
                }
            }
        }
        /// <summary>
        /// Reset to false at the start of each reminder pass in LoadDBInfo, then set true only by
        /// the branch that fills the reminder.
        /// </summary>
        private bool _showReminder;
        public bool ShowReminder
        {
            get { return _showReminder; }
            set {
                if (_showReminder != value) {
                    _showReminder = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowReminder)));
                }
            }
        }

        /// <summary>
        /// Slot index 0 or 1 of the reminder, set to the position of the card it refers to, so the
        /// reminder appears beside that card.
        /// </summary>
        private int _reminderPosition;
        public int ReminderPosition
        {
            get { return _reminderPosition; }
            set
            {
                if (_reminderPosition != value)
                {
                    _reminderPosition = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ReminderPosition)));
                }
            }
        }

        /// <summary>
        /// True when the care plan's reading time is at or before its dose time, so equal times put
        /// the glucose card first.
        /// </summary>
        private bool _isFBGBefore;
        public bool IsFBGBefore
        {
            get { return _isFBGBefore; }
            set {
                if (_isFBGBefore != value)
                {
                    _isFBGBefore = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsFBGBefore)));
                }
            }
        }

        private Color _reminderColor;
        public Color ReminderColor
        {
            get { return _reminderColor; }
            set
            {
                if (_reminderColor != value)
                {
                    _reminderColor = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ReminderColor)));
                }
            }
        }

        private string _reminderImageSource;
        public string ReminderImageSource
        {
            get { return _reminderImageSource; }
            set
            {
                if (_reminderImageSource != value)
                {
                    _reminderImageSource = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ReminderImageSource)));
                }
            }
        }

        /// <summary>
        /// The setter compares FormattedString instances by reference, so LoadDBInfo assigns a
        /// fresh instance on every pass to raise the change, then adds its spans.
        /// </summary>
        private FormattedString _reminderText;
        public FormattedString ReminderText
        {
            get { return _reminderText; }
            set
            {
                if (_reminderText != value)
                {
                    _reminderText = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ReminderText)));
                }
            }
        }

        /// <summary>
        /// FBGPosition and InsulinPosition are always complementary, 0 and 1, and are derived
        /// together from IsFBGBefore.
        /// </summary>
        private int _fbgPosition;
        public int FBGPosition
        {
            get { return _fbgPosition; }
            set
            {
                if (_fbgPosition != value)
                {
                    _fbgPosition = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FBGPosition)));
                }
            }
        }

        private int _insulinPosition;
        public int InsulinPosition
        {
            get { return _insulinPosition; }
            set {
                if (_insulinPosition != value)
                {
                    _insulinPosition = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(InsulinPosition)));
                }
            }
        }

        private string _insulinTitle;
        public string InsulinTitle
        {
            get { return _insulinTitle; }
            set
            {
                if (_insulinTitle != value)
                {
                    _insulinTitle = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(InsulinTitle)));
                }
            }
        }

        /// <summary>
        /// Uses the insulin resource colour while the dose window is open, and light gray
        /// otherwise.
        /// </summary>
        private Color _insulinGroupColor;
        public Color InsulinGroupColor
        {
            get { return _insulinGroupColor; }
            set
            {
                if (_insulinGroupColor != value)
                {
                    _insulinGroupColor = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(InsulinGroupColor)));
                }
            }
        }
        /// <summary>
        /// The active care plan, cached by LoadDBInfo and read again by the edit handlers and by
        /// ShowAdherenceMessage.
        /// </summary>
        private CarePlanEntity cp;

        /// <summary>
        /// Rebuilds all home screen state in a fixed order: the care plan first, because every
        /// later step reads cp, then the card order, glucose values, insulin values, the group
        /// colour and finally the reminder.
        /// </summary>
        public void LoadDBInfo()
        {
            cp = CarePlanManager.GetActiveCP();

            Logger.LogInformation("Care Plane", "LoadDBInfo", cp);

            // For example, a reading time of 25200 and a dose time of 28800 give IsFBGBefore true,
            // glucose in slot 0 and insulin in slot 1.
            IsFBGBefore = cp.DailyReadingTime <= cp.DailyDoseTime;
            FBGPosition = IsFBGBefore ? 0 : 1;
            InsulinPosition = IsFBGBefore ? 1 : 0;
            InsulinTitle = cp.MedicationBrandName;

            // LastOrDefault shows the latest of today's readings; it yields null when there are
            // none, which leads to the placeholder and lets the glucose reminder fire.
            TitrationEntry fbg = App.MDCDatabase.GetTodaysFastingBloodGlucoseReadings().LastOrDefault();
            Logger.LogInformation("FBGEntry", "LoadDBInfo", fbg);

            FBGValue = fbg?.VisualizationValue ?? "- -";

            BgUom = CarePlanManager.GetLocalizedBgUom(cp.BgUOM);
            DoseUom = Strings.units;

            // A single entry or null; null both shows the placeholder and allows the insulin
            // reminder.
            TitrationEntry insulin = App.MDCDatabase.GetTodaysInsulinDoses();
            Logger.LogInformation("InsulinEntry", "LoadDBInfo", insulin);

            int lastDoseSuggestion;

            // Get the dose that is suggested by MDC
            TitrationEntry doseFromdb = App.MDCDatabase.GetCurrentDoseSuggestion(cp);
            Logger.LogInformation("doseFromdb", "LoadDBInfo", doseFromdb);
            // Without a stored suggestion the care plan's starting dose is shown in the reminder
            // text instead.
            if (doseFromdb != null) {
                lastDoseSuggestion = doseFromdb.Value;
            }
            else {
                lastDoseSuggestion = cp.StartingDose;
            }
            Logger.LogInformation("lastDoseSuggestion", "LoadDBInfo", lastDoseSuggestion);

            InsulinValue = insulin?.VisualizationValue ?? "- -";

            bool isInDoseInterval = TitrationWindow.IsInTitrationWindows(cp, App.Now, false);

            // The colour reflects only whether the current time falls in the titration window, not
            // whether a dose was already logged.
            if (isInDoseInterval) {
                InsulinGroupColor = (Color)Xamarin.Forms.Application.Current.Resources["Color_insulin"];
            } else {
                InsulinGroupColor = Color.LightGray;
            }

            Interval fbgInterval = CarePlanManager.GetDailyReadingTimeInterval(App.Now);
            Logger.LogInformation("fbgInterval", "LoadDBInfo", fbgInterval);

            // Each reminder needs its window open now and no entry yet today.
            bool showInsulinReminder = isInDoseInterval && insulin == null;
            bool showFBGReminder = fbgInterval.Contains(App.Now) && fbg == null;
            // When both are due, only the one whose care plan time comes first stays; for example,
            // dose 28000 and reading 29000 keep the insulin reminder, while equal times keep the
            // glucose one.
            if (showInsulinReminder && showFBGReminder) {
                if (cp.DailyDoseTime < cp.DailyReadingTime) {
                    showFBGReminder = false;
                } else {
                    showInsulinReminder = false;
                }
            }

            // After the tie-break at most one of the two branches below runs, so the reminder
            // fields describe a single reminder.
            ShowReminder = false;
            if (showFBGReminder) {
                ReminderPosition = IsFBGBefore ? 0 : 1;
                ReminderText = new FormattedString();
                ReminderText.Spans.Add(new Span { Text = Strings.reminder_enter_your + " "});
                ReminderText.Spans.Add(new Span { Text = Strings.reminder_fasting_blood_glucose, FontAttributes = FontAttributes.Bold });
                ReminderImageSource = "icon_fluid_white.png";
                ReminderColor = (Color)Xamarin.Forms.Application.Current.Resources["Color_glucose"];
                ShowReminder = true;
            }
            if (showInsulinReminder) {
                ReminderPosition = IsFBGBefore ? 1 : 0;
                ReminderText = new FormattedString();
                // A paused suggestion replaces the dose sentence with a bold red notice and shows
                // no number.
                if (doseFromdb != null && doseFromdb.DoseSuggestionReason == (int)DoseReason.DOSE_PAUSED) {
                    ReminderText.Spans.Add(new Span { Text = Strings.dose_suggestion_off_label_reminder, FontAttributes = FontAttributes.Bold, FontSize = 14, TextColor = Color.Red });
                } else {
                    ReminderText.Spans.Add(new Span { Text = Strings.reminder_your_dose_is + " "});
                    // The dose is bolded between the localized phrases, for example 12 becomes "12
                    // " followed by the units text.
                    ReminderText.Spans.Add(new Span { Text = lastDoseSuggestion.ToStringCulture() + " ", FontAttributes = FontAttributes.Bold });
                    ReminderText.Spans.Add(new Span { Text = Strings.reminder_units });
                }
                ReminderImageSource = "icon_pen_white.png";
                ReminderColor = (Color)Xamarin.Forms.Application.Current.Resources["Color_insulin"];
                ShowReminder = true;
            }
            Logger.LogInformation("End", "LoadDBInfo");
        }

        /// <summary>
        /// Takes the first of today's readings, whereas LoadDBInfo displays the last one, and
        /// branches on whether one exists.
        /// </summary>
        public void EditOrAddFBG() {
            var fbgTodayList = App.MDCDatabase.GetTodaysFastingBloodGlucoseReadings();
            TitrationEntry fbg = null;
            if (fbgTodayList.Count > 0) {
                fbg = fbgTodayList[0];
            }

            // With no reading today, a new entry opens only while adding is allowed; otherwise the
            // closed-window dialog offers the low glucose page instead.
            if (fbg is null) {
                if (AllowableActionsManager.CanAddFBGEntry()) {
                    // Can add new fbg
                    App.HomeCoordinator.StartFBGPage(null);
                }
                else {
                    ShowFBGCannotBeEditedDialog();
                    App.Analytics.LogEventCategory("Alert", "Noneditable FBG", "Window Closed");
                }
            }
            else {
                // HOTFIX 141: don't allow edit of high fbg when hypo
                if (fbg.BgHypoglycemic) {
                    ShowCannotEditHypoDialog();
                    App.Analytics.LogEventCategory("Alert", "Noneditable FBG", "Hypo");
                }
                else if (AllowableActionsManager.CanEditFbgEntry(fbg)) {
                    // The edit dialog shows the value from GetLastFBG together with the unit of
                    // the cached care plan, so cp must already be loaded.
                    TitrationEntry lastFBG = App.MDCDatabase.GetLastFBG();
                    string carePlanBgUom = CarePlanManager.GetLocalizedBgUom(cp.BgUOM);
                    // The allowed reading window is passed to the dialog, but ShowFbgEditDialog
                    // does not use it in its text.
                    Interval fbgWindow = AllowableActionsManager.GetFbgReadingAllowedTimeWindow();
                    ShowFbgEditDialog(lastFBG, fbgWindow, carePlanBgUom);
                } else {
                    ShowFBGCannotBeEditedDialog();
                    App.Analytics.LogEventCategory("Alert", "Noneditable FBG", "Window Closed");
                }
            }
        }

        /// <summary>
        /// Checks run in a set order, and the first failing one shows its dialog and stops:
        /// permission, then a dose that started a new baseline, then the dose window, then a dose
        /// from another care plan, and only after that navigation.
        /// </summary>
        public void EditOrAddInsulinDose() {
            var todaysDose = App.MDCDatabase.GetTodaysInsulinDoses();
            TitrationEntry dose = null;

            bool hasDoseToday = todaysDose != null;
            
            DateTime atTime = App.Now;
            Interval doseInterval = CarePlanManager.GetDailyDoseTimeInterval(atTime);
            // When the action is not allowed, an existing dose gets the not-editable dialog, and a
            // missing dose gets the dialog naming today's dose time.
            if (!AllowableActionsManager.CanEditOrAddInsulinDoseEntry(hasDoseToday)) {
                if (hasDoseToday) {
                    ShowDoseCannotBeEditedDialog();
                }
                else {
                    DateTime doseTime = TitrationWindow.GetDailyDoseTime(cp, App.Now);
                    ShowOutOfDoseWindowDialog(doseTime);
                }
                App.Analytics.LogEventCategory("Alert", "Noneditable Dose", null);
                return;
            }

            // THere is a dose today
            if (hasDoseToday) {
                // The latest dose supplies the new-baseline flag and the care plan id checked
                // below; it stays null when no dose exists today.
                dose = App.MDCDatabase.GetLastDose();
            }
            bool didRebaseNewBaselineToday = false;
            if (dose != null) {
                didRebaseNewBaselineToday = dose.DoseStartedNewBaseline;
            }

            // A dose that started a new baseline today cannot be reopened.
            if (hasDoseToday && didRebaseNewBaselineToday) {
                ShowDoseRebaselineDialog();
                return;
            }

            // Is atTime outside the Dose Interval and does not have a Dose?
            if (atTime < doseInterval.Start || atTime > doseInterval.End) {
                // Reached even if the permission check passed, because the time is tested again
                // against the dose interval computed at atTime.
                DateTime doseTime = TitrationWindow.GetDailyDoseTime(cp, App.Now);
                ShowOutOfDoseWindowDialog(doseTime);
                return;
            }
            // Is it a dose outside the care plan?
            if ((dose != null) && (hasDoseToday && dose.FKCarePlan != cp.Id)) {
                // A dose logged under a different care plan id blocks editing from the current
                // plan.
                ShowOutsideOfCareplanDialog();    
                return;
            }

            // Get Current Dose
            TitrationEntry doseFromdb = App.MDCDatabase.GetCurrentDoseSuggestion(cp);

            // When no suggestion is stored, the method ends without navigating or showing any
            // message.
            if (doseFromdb != null) {
                if (!hasDoseToday && !doseFromdb.DoseSuggestionConfirmed.HasValue) {
                    // With no dose today and an unconfirmed suggestion (DoseSuggestionConfirmed
                    // has no value), the suggestion flow opens with the plan's dose limits;
                    // otherwise the insulin page opens with the suggested value and today's dose,
                    // or null.
                    App.HomeCoordinator.StartDoseSuggestion(doseFromdb, cp.MaxDose, cp.MaxDoseThreshold, cp.MinDoseThreshold);
                } else {
                    App.HomeCoordinator.StartInsulinPage(doseFromdb.Value, dose, false);
                }
            }
        }

        /// <summary>
        /// Does nothing unless the app status is STATUS_OK; all four conditions are evaluated up
        /// front, and only the highest priority one is acted on here.
        /// </summary>
        public void CheckAndPromptForAdherence(CarePlanEntity cp) {
            if (App.StatusManager.AppStatus != MDCAppStatus.STATUS_OK) {
                return;
            }
            bool needsFbgAdherenceMessage = AdherenceMessageManager.ShouldShowFbgAdherenceMessage(cp);
            bool needsDoseAdherenceMessage = AdherenceMessageManager.ShouldShowDoseAdherenceMessage(cp);
            bool needsTrackerExpiration = LaunchTrackerManager.ShouldShowDosePlanExpiresSoonDialog(cp);
            bool needsPayerExpiration = PayerCodeTrackerManager.ShouldShowPayerCodeExpiresSoonDialog();
            if (needsFbgAdherenceMessage || needsDoseAdherenceMessage) {
                // The matching "shown" record is saved before its dialog is displayed, in each
                // branch.
                AdherenceMessageManager.SaveLastInsulinDoseWindowEndTimeToSharedPrefs();
                // DailyDoseTime is held as seconds and converted here to a DateTime, whose short
                // time string fills the @Time placeholder.
                DateTime time = TimeUtils.FromSecondsToDateTime(cp.DailyDoseTime);
                ShowAdherenceMessage(needsFbgAdherenceMessage, needsDoseAdherenceMessage, time);

            } else if (needsTrackerExpiration) {
                LaunchTrackerManager.SaveTimeDosePlanExpiresSoonDialogWasShown();
                ShowDosePlanExpiresSoonDialog();
            } else if (needsPayerExpiration) {
                PayerCodeTrackerManager.SaveTimePayerCodeExpiresSoonDialogWasShown();
                ShowPayerCodeExpirationDialog();
            }
        }

        /// <summary>
        /// As with the other dialog helpers, async void means callers continue at once and do not
        /// wait for the user to dismiss the alert.
        /// </summary>
        private async void ShowPayerCodeExpirationDialog() {
            string title = Strings.additional_information_payer_code;
            string message = PayerCodeTrackerManager.GetPayerCodeExpiresSoonDialogMessage();
            await App.DisplayAlert(title, message, Strings.OK);
        }

        /// <summary>
        /// Offers the low glucose page or a cancel button whose action is null, which simply closes
        /// the dialog.
        /// </summary>
        private async void ShowFBGCannotBeEditedDialog() {
            string alertTitle = Strings.mainmenu_fbg_not_editable_dialog_title;
            string alertMessage = Strings.mainmenu_fbg_not_editable_dialog_message;

            var acceptFbgHypoButton = new ActionDialogButton(Strings.mainmenu_fbg_not_editable_dialog_btn_hypo, () => LowFBGAction());

            var maybeLaterButton = new ActionDialogButton(Strings.CANCEL, null);

            await App.DisplayActions(alertTitle, alertMessage, acceptFbgHypoButton, maybeLaterButton);
        }

        private async void ShowCannotEditHypoDialog() {
            string alertTitle = Strings.fbg_cannot_edit_hypo_title;
            string alertMessage = Strings.fbg_cannot_edit_hypo_body;

            var acceptFbgHypoButton = new ActionDialogButton(Strings.fbg_cannot_edit_hypo_enter_low_bg, () => LowFBGAction());

            var maybeLaterButton = new ActionDialogButton(Strings.popup_button_cancel, null);

            await App.DisplayActions(alertTitle, alertMessage, acceptFbgHypoButton, maybeLaterButton);
        }

        /// <summary>
        /// Buttons are passed in the order edit, low glucose, cancel; the edit button reopens the
        /// glucose page with the given entry.
        /// </summary>
        private async void ShowFbgEditDialog(TitrationEntry ti, Interval window, string uom) {
            string alertTitle = Strings.mainmenu_fbg_editable_dialog_title;
            string alertMessage = Strings.mainmenu_fbg_editable_dialog_message;

            // Replaces the @Dose placeholder with the reading's value and the unit, which arrives
            // localized. With a null entry, only the unit is inserted.
            alertMessage = alertMessage.Replace("@Dose", ti?.VisualizationValue + " " + uom);

            // The edit dialog reuses the same low glucose button label as the hypo dialog.
            var acceptFbgHypoButton = new ActionDialogButton(Strings.fbg_cannot_edit_hypo_enter_low_bg, () => LowFBGAction());

            var maybeLaterButton = new ActionDialogButton(Strings.popup_button_cancel, null);

            var editFbgButton = new ActionDialogButton(Strings.mainmenu_fbg_edit_btn, () => { App.HomeCoordinator.StartFBGPage(ti); } );

            await App.DisplayActions(alertTitle, alertMessage, editFbgButton, acceptFbgHypoButton, maybeLaterButton);
        }

        private async void ShowDoseCannotBeEditedDialog() {
            string alertTitle = Strings.mainmenu_dose_not_editable_dialog_title;
            string alertMessage = Strings.mainmenu_dose_not_editable_dialog_message;
            await App.DisplayAlert(alertTitle, alertMessage, Strings.mainmenu_dose_not_editable_dialog_btn);
        }

        /// <summary>
        /// The message is built from the body text, the culture-formatted short dose time and the
        /// closing text, joined by single spaces.
        /// </summary>
        private async void ShowOutOfDoseWindowDialog(DateTime doseTime) {
            string alertTitle = Strings.insulin_intake_not_dose_time;
            string alertMessage = Strings.insulin_intake_not_time_body;
            string timeMessage = Strings.insulin_intake_not_time_body_part2;
            string doseTimeStr = doseTime.ToShortTimeString().ToStringCulture();
            string message = $"{alertMessage} {doseTimeStr} {timeMessage}";
            await App.DisplayAlert(alertTitle, message, Strings.popup_button_ok);
        }

        private async void ShowDoseRebaselineDialog() {
            string alertTitle = Strings.insulin_intake_dose_already_rebased_title;
            string alertMessage = Strings.insulin_intake_dose_already_rebased_body;
            await App.DisplayAlert(alertTitle, alertMessage, Strings.popup_button_ok);
        }

        private async void ShowOutsideOfCareplanDialog() {
            string alertTitle = Strings.insulin_intake_dose_outside_careplan_title;
            string alertMessage = Strings.insulin_intake_dose_outside_careplan_message;
            await App.DisplayAlert(alertTitle, alertMessage, Strings.popup_button_ok);
        }

        /// <summary>
        /// Chooses the title and message pair from the two flags, and the fbg pair is used when
        /// only the glucose flag is set.
        /// </summary>
        private async void ShowAdherenceMessage(bool needsFbgAdherenceMessage, bool needsDoseAdherenceMessage, DateTime time) {
            string alertTitle, alertMessage;
            if (needsFbgAdherenceMessage && needsDoseAdherenceMessage) {
                alertTitle = Strings.adherence_reminder_both_title;
                alertMessage = Strings.adherence_reminder_both_message;
            } else if (needsDoseAdherenceMessage) {
                alertTitle = Strings.adherence_reminder_dose_title;
                alertMessage = Strings.adherence_reminder_dose_message;
            } else {
                alertTitle = Strings.adherence_reminder_fbg_title;
                alertMessage = Strings.adherence_reminder_fbg_message;
            }
            alertMessage = alertMessage.Replace("@Time", time.ToShortTimeString().ToStringCulture());

            await App.DisplayAlert(alertTitle, alertMessage, Strings.OK);

            // After dismissal the dialog chain continues, checked against the cached cp field
            // rather than a parameter; the plan-expiry dialog may then show the payer-code dialog
            // itself, so up to three dialogs can follow one another.
            if (LaunchTrackerManager.ShouldShowDosePlanExpiresSoonDialog(cp)) {
                LaunchTrackerManager.SaveTimeDosePlanExpiresSoonDialogWasShown();
                ShowDosePlanExpiresSoonDialog();
            } else if (PayerCodeTrackerManager.ShouldShowPayerCodeExpiresSoonDialog()) {
                PayerCodeTrackerManager.SaveTimePayerCodeExpiresSoonDialogWasShown();
                ShowPayerCodeExpirationDialog();
            }
        }

        /// <summary>
        /// After this alert is dismissed, the payer-code dialog follows if it is due, and its shown
        /// time is recorded first.
        /// </summary>
        private async void ShowDosePlanExpiresSoonDialog() {
            string alertTitle = Strings.launch_tracker_dialog_title;
            string alertMessage = LaunchTrackerManager.GetDosePlanExpiresSoonDialogMessage();
            await App.DisplayAlert(alertTitle, alertMessage, Strings.OK);

            if (PayerCodeTrackerManager.ShouldShowPayerCodeExpiresSoonDialog()) {
                PayerCodeTrackerManager.SaveTimePayerCodeExpiresSoonDialogWasShown();
                ShowPayerCodeExpirationDialog();
            }
        }

        /// <summary>
        /// The shared action of the low glucose buttons in the glucose dialogs.
        /// </summary>
        private void LowFBGAction() {
            App.HomeCoordinator.StartLBGPage();
        }
    }
}
