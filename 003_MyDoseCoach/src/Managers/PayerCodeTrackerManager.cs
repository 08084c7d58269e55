/*
 * Decides whether to warn that a payer code is about to expire and builds the warning text. The
 * code type, its expiration date and the last warning date all come from preferences.
 * SaveTimePayerCodeExpiresSoonDialogWasShown writes the last warning date as a midnight tick
 * count. ShouldShowPayerCodeExpiresSoonDialog filters by license state and code type, then spaces
 * warnings by how near the expiration is. GetPayerCodeExpiresSoonDialogMessage picks trial or
 * regular wording and a today, tomorrow or day-count phrase.
 */
using System;
using System.Globalization;
using MyDoseCoach.Utils;
using Xamarin.Essentials;

namespace MyDoseCoach.Managers
{
	public class PayerCodeTrackerManager
	{
		public static void SaveTimePayerCodeExpiresSoonDialogWasShown()
		{
			Preferences.Set("lastTimePayerCodeAlert", App.Now.Date.Ticks);
		}

		static DateTime GetLastTimePayerCodeExpiresSoonDialogWasShown()
		{
			var lastTimeDialogWasPresentedPreference = Preferences.Get("lastTimePayerCodeAlert", 0L);
			return new DateTime(lastTimeDialogWasPresentedPreference);
		}

		static string GetPayerCodeType()
		{
            string payerCodeTypeResult = String.Empty;
            payerCodeTypeResult = Preferences.Get("payerCodeType", "");
			return payerCodeTypeResult;
		}

		static DateTime GetPayerCodeExpirationDate()
		{
            string payerCodeExpirationDate = String.Empty;
            payerCodeExpirationDate = Preferences.Get("payerCodeExpirationDate", "");
            try
            {
                return DateTime.ParseExact(payerCodeExpirationDate, "yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                Logger.LogInformation("Unable to parse Payer Code Expiration Date", nameof(GetPayerCodeExpirationDate));
            }
            // Unset or malformed values, including the empty default, return year 1, which makes
            // the days remaining a large negative number.
            return new DateTime(0);
		}

		static int GetDaysBetween(DateTime earlier, DateTime later)
        {
            // Truncates toward zero without clamping: an expiration four hours ago gives -0.17,
            // which becomes 0, so it still counts as today.
            return (int)later.Subtract(earlier).TotalDays;
        }

        public static int GetDaysTillPayerCodeExpiration()
        {
            var today = App.Now;
			var payerCodeExpiration = GetPayerCodeExpirationDate();
            return GetDaysBetween(today, payerCodeExpiration);
        }

        public static string GetPayerCodeExpiresSoonDialogMessage()
        {
            string baseMessage;
            // The comparison is ordinal and case-sensitive, so only the exact value "trial"
            // selects the trial wording.
            if (GetPayerCodeType().Equals("trial"))
            {
                baseMessage = Resources.Localization.Strings.payer_code_trial_expire_dialog_message;
            }
            else
            {
                baseMessage = Resources.Localization.Strings.payer_code_expire_dialog_message;
            }

            string dayMessage;
            int daysRemaining = GetDaysTillPayerCodeExpiration();
            if (daysRemaining <= 0)
            {
                dayMessage = Resources.Localization.Strings.payer_code_today;
            }
            else if (daysRemaining == 1)
            {
                dayMessage = Resources.Localization.Strings.payer_code_tomorrow;
            }
            else
            {
                dayMessage = Resources.Localization.Strings.payer_code_days;
                // string.Format fills composite placeholders such as {0}: first the count goes
                // into the day phrase, then the phrase goes into the base message.
                dayMessage = string.Format(dayMessage, daysRemaining.ToString());
            }
            baseMessage = string.Format(baseMessage, dayMessage);
            return baseMessage;
        }

        public static bool ShouldShowPayerCodeExpiresSoonDialog()
        {
            var cp = CarePlanManager.GetActiveCP();
            // An inactive license, a code typed standard, or a blank type never gets the dialog.
            if (cp.LicenseActive is false || string.Equals(GetPayerCodeType(), "standard") || string.IsNullOrWhiteSpace(GetPayerCodeType()))
            {
                return false;
            }

            var daysBetweenTodayAndDosePlanExpiration = GetDaysTillPayerCodeExpiration();
            var today = App.Now;
            var lastTimeDialogWasPresented = GetLastTimePayerCodeExpiresSoonDialogWasShown();

            if (daysBetweenTodayAndDosePlanExpiration < 0)
            {
                return false;
            }

            // More than a week away, the dialog reappears only after 30 days, while an unset last
            // time (year 1) passes at once.
            if (daysBetweenTodayAndDosePlanExpiration > 7)
            {
                return GetDaysBetween(lastTimeDialogWasPresented, today) > 30;
            }

            // Within the final week, including the day of expiration, it may show once per day.
            return GetDaysBetween(lastTimeDialogWasPresented, today) >= 1;
        }
    }
}
