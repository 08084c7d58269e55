/*
 * Builds four formatted labels in code: two small reminder labels that pair a text span with a
 * clock glyph, and two large reading-time labels that pair a time span and a smaller AM/PM span
 * with a glucose or insulin icon. The text spans are kept as fields so InitializePage can fill
 * them later from the tuple returned by the wizard view model's SetNotificationView. Both buttons
 * raise OptionSelected and write the "reminders" preference. InitializePage and the accept handler
 * need BindingContext to be a WizardViewModel, because WizardVM casts with as and yields null
 * otherwise.
 */
using System;
using MyDoseCoach.Models;
using MyDoseCoach.UI.Controls;
using MyDoseCoach.UI.Pages.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Views
{
    public partial class NotificationView : Grid
    {
        /// <summary>
        /// Re-read from BindingContext on every access, so it reflects the current binding context
        /// rather than one captured at construction.
        /// </summary>
        WizardViewModel WizardVM => BindingContext as WizardViewModel;
        private Span DoseReadingTimeLbl;
        private Span DoseReadingTimeLblAMPM;
        private Span DailyReadingTimeLbl;
        private Span DailyReadingTimeAMPM;

        private Span InsulinReminderLbl;
        private Span FBGReminderLbl;

        public event EventHandler<bool> OptionSelected;
        public NotificationView()
        {
            InitializeComponent();

            var labelFBG = new FormattedString();
            var clockIconFBG = new Span() { FontFamily="Icons", FontSize=30, Text=CustomFonts.Clock, TextColor=(Color)Application.Current.Resources["Color_panel_glucose_header"]};
            // The initial clock text is overwritten by InitializePage.
            FBGReminderLbl = new Span() { FontSize = 16, Text = CustomFonts.Clock};
            // Under right-to-left flow the clock glyph is added before the text span, and after it
            // otherwise.
            if (Device.FlowDirection == FlowDirection.RightToLeft)
            { labelFBG.Spans.Add(clockIconFBG); labelFBG.Spans.Add(FBGReminderLbl); }
            else
            { labelFBG.Spans.Add(FBGReminderLbl); labelFBG.Spans.Add(clockIconFBG); }
            lbFbgClock.FormattedText = labelFBG;

            var labelICR = new FormattedString();
            var clockIconIns = new Span() { FontFamily = "Icons", FontSize=30, Text = CustomFonts.Clock, TextColor=(Color)Application.Current.Resources["Color_panel_insulin_header"] };
            InsulinReminderLbl = new Span() { FontSize = 16, Text = CustomFonts.Clock};
            if (Device.FlowDirection == FlowDirection.RightToLeft)
            { labelICR.Spans.Add(clockIconIns); labelICR.Spans.Add(InsulinReminderLbl); }
            else
            { labelICR.Spans.Add(InsulinReminderLbl); labelICR.Spans.Add(clockIconIns); }
            lbInsulinClock.FormattedText = labelICR;

            var lbFBGText = new FormattedString();
            var lbFBGIcon = new Span() { FontFamily = "Icons", FontSize=40, Text = CustomFonts.FBG, TextColor=(Color)Application.Current.Resources["Color_panel_glucose_header"] };
            // The time and its AM/PM suffix are separate spans so the suffix can be drawn at a
            // smaller size than the time.
            DailyReadingTimeLbl = new Span() { FontSize=26, TextColor=(Color)Application.Current.Resources["Color_panel_glucose_header"]};
            DailyReadingTimeAMPM = new Span() { FontSize=12, TextColor=(Color)Application.Current.Resources["Color_panel_glucose_header"]};
            if (Device.FlowDirection == FlowDirection.RightToLeft)
            { lbFBGText.Spans.Add(lbFBGIcon); lbFBGText.Spans.Add(DailyReadingTimeLbl); lbFBGText.Spans.Add(DailyReadingTimeAMPM); }
            else
            { lbFBGText.Spans.Add(DailyReadingTimeLbl); lbFBGText.Spans.Add(DailyReadingTimeAMPM); lbFBGText.Spans.Add(lbFBGIcon); }
            lbFBG.FormattedText = lbFBGText;


            var lbInsulinText = new FormattedString();
            var lbInsulinIcon = new Span() { FontFamily = "Icons", FontSize=40, Text = CustomFonts.Insuline, TextColor=(Color)Application.Current.Resources["Color_panel_insulin_header"]};

            DoseReadingTimeLbl = new Span() { FontSize=26, TextColor=(Color)Application.Current.Resources["Color_panel_insulin_header"] };
            DoseReadingTimeLblAMPM = new Span() { FontSize=12, TextColor=(Color)Application.Current.Resources["Color_panel_insulin_header"]};

            if (Device.FlowDirection == FlowDirection.RightToLeft)
            { lbInsulinText.Spans.Add(lbInsulinIcon); lbInsulinText.Spans.Add(DoseReadingTimeLbl); lbInsulinText.Spans.Add(DoseReadingTimeLblAMPM); }
            else
            { lbInsulinText.Spans.Add(DoseReadingTimeLbl); lbInsulinText.Spans.Add(DoseReadingTimeLblAMPM); lbInsulinText.Spans.Add(lbInsulinIcon); }
            lbInsulin.FormattedText = lbInsulinText;
        }

        public void InitializePage(CarePlanEntity Cp)
        {
            // Item1 supplies both the glucose reminder text and the daily reading time, Item2 the
            // dose time, and Item4 the insulin reminder; Item3 is not read here.
            var readingTimeText = WizardVM.SetNotificationView(Cp);

            FBGReminderLbl.Text = readingTimeText.Item1;
            InsulinReminderLbl.Text = readingTimeText.Item4;
            // Splitting on a space separates the time from its suffix. For example, "8:00 AM"
            // gives "8:00" and " AM", while a single-part value such as "08:00" leaves the suffix
            // empty.
            var checkFBGDay = readingTimeText.Item1.Split(" ");
            var checkDoseTime = readingTimeText.Item2.Split(" ");
            if (checkFBGDay.Length > 1)
                DailyReadingTimeAMPM.Text = $" {checkFBGDay[1]}";
            else DailyReadingTimeAMPM.Text = string.Empty;

            DailyReadingTimeLbl.Text = checkFBGDay[0];
            DoseReadingTimeLbl.Text = checkDoseTime[0];
            if (checkDoseTime.Length > 1)
            {
                DoseReadingTimeLblAMPM.Text = $" {checkDoseTime[1]}";
            }
            else DoseReadingTimeLblAMPM.Text = string.Empty;
        }

        private async void ButtonEx_OnClick(object sender, EventArgs e)
        {
            // The event fires with true before the alert is awaited. The stored preference is
            // whatever ShowAlertForReminders returns, not simply true.
            OptionSelected.Invoke(sender, true);
            Preferences.Set("reminders", await WizardVM.ShowAlertForReminders());
        }

        private void btnIgnore_Clicked(object sender, EventArgs e)
        {
            // Declining fires the event with false and stores false without showing any alert.
            OptionSelected.Invoke(sender, false);
            Preferences.Set("reminders", false);
        }
    }
}
