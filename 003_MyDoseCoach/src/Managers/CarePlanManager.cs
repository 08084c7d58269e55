/*
 * Reads the active or latest care plan from the local database and derives glucose target bounds
 * and daily time windows from it. It also reconciles the stored plan with the server's view and
 * reacts to a low-glucose event. The bounds come from the plan's adjustment intervals, using each
 * interval's DoseChange and MinValue. The windows are built by widening the reading or dose time
 * by a fixed number of hours on each side. CheckCarePlan fetches server results, updates the
 * patient and plan rows, then tests conditions in a fixed priority order and reports the first
 * match through App.StatusManager. Methods that take no plan argument use the active plan, so one
 * must exist when they are called.
 */
using MyDoseCoach.Models;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.UI.Themes;
using MyDoseCoach.Utils;
using MyDoseCoach.Utils.Enums;
using System;
using System.Linq;
using System.Threading.Tasks;
using MyDoseCoach.Managers.Network.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyDoseCoach.Managers
{
    /// <summary>
    /// All members are static and keep no state of their own; every value is read from
    /// App.MDCDatabase, App.NetworkManager or Preferences on each call.
    /// </summary>
    public class CarePlanManager
    {
        /* the hour interval to show around the actual unofficial due
         * times (UDT.)  For example, if the due time is 8am and the
         * this value is set to 2 hours, the interval of 6am to 10am
         * will be used.
         */
        private const int WINDOW_IN_HOURS_ON_EACH_SIDE_OF_UDT = 3;

        /// <summary>
        /// Half-width in hours of the reading-time window; with 3, a reading time of 7:00 yields
        /// the interval 4:00 to 10:00.
        /// </summary>
        private const int WINDOW_IN_HOURS_ON_EACH_SIDE_OF_UFT = 3;

        /// <summary>
        /// Several methods here dereference this result without a null check, so they require an
        /// active plan to be stored.
        /// </summary>
        public static CarePlanEntity GetActiveCP()
        {
            return App.MDCDatabase.GetLastActiveCarePlan();
        }

        /// <summary>
        /// Returns the latest plan whether or not it is active; CheckCarePlan copes with a null
        /// result.
        /// </summary>
        public static CarePlanEntity GetLastCP()
        {
            return App.MDCDatabase.GetLastCarePlan();
        }

        /// <summary>
        /// The match is exact and case-sensitive, so any other text, including null or "MMOL/L",
        /// gets the mg/dL label.
        /// </summary>
        public static string GetLocalizedBgUom(string uom)
        {
            return uom == "mmol/L" ? Strings.MMOL_PER_L : Strings.MG_PER_DL;
        }

        /// <summary>
        /// The low bound is the MinValue of the first interval whose DoseChange is 0. For example,
        /// intervals 70–99 (−2), 100–139 (0) and 140+ (+2) give 100.
        /// </summary>
        public static int GetFBGDesiredRangeLowBound(CarePlanEntity cp)
        {
            var intervals = App.MDCDatabase.GetAdjustmentIntervals(cp.Id);
            AdjustmentIntervalEntry noChangeEntry = null;

            // The loop stops at the first match, so if several intervals have no dose change, the
            // order returned by GetAdjustmentIntervals decides which one wins.
            foreach (var i in intervals)
                if (i.DoseChange == 0)
                {
                    noChangeEntry = i;
                    break;
                }

            // Fallback used when no interval has a zero dose change; the gap is only logged, not
            // raised.
            var lowBound = 120;

            if (noChangeEntry != null)
                lowBound = noChangeEntry.MinValue;
            else
                Logger.LogInformation("Adjustment intervals did not contain a series with no dose change.  Cannot find minimum bound", nameof(GetFBGDesiredRangeLowBound));

            return lowBound;
        }

        /// <summary>
        /// The high bound is one less than the smallest MinValue among intervals with a positive
        /// DoseChange. For example, positive intervals starting at 140 and 180 give 139.
        /// </summary>
        public static int GetFBGDesiredRangeHighBound(CarePlanEntity cp)
        {
            var intervals = App.MDCDatabase.GetAdjustmentIntervals(cp.Id);

            // The search starts at 600, so an interval whose MinValue is 600 or more is never
            // chosen; if every positive interval starts that high, the fallback of 180 is
            // returned.
            var firstLowestBound = 600;

            AdjustmentIntervalEntry entry = null;
            foreach (var i in intervals)
            {
                var change = i.DoseChange;
                var thisMin = i.MinValue;

                // The comparison is strict, so on a tie the interval met first is kept.
                if (change > 0 && thisMin < firstLowestBound)
                {
                    entry = i;
                    firstLowestBound = thisMin;
                }
            }

            var highBound = 180;

            if (entry != null)
            {
                highBound = entry.MinValue;
                highBound--; // equal is below minimum in high range
            } else
            {
                Logger.LogInformation("Adjustment intervals did not contain a series with dose changes > 0.  Cannot find minimum bound", nameof(GetFBGDesiredRangeHighBound));
            }

            return highBound;
        }

        /// <summary>
        /// Overload that uses the active plan; it needs one to be stored.
        /// </summary>
        public static DateTime GetDailyReadingTime(DateTime specificDay)
        {
            return GetDailyReadingTime(GetActiveCP(), specificDay);
        }

        public static DateTime GetDailyReadingTime(CarePlanEntity cp, DateTime specificDay)
        {
            return TimeUtils.GetUFT(specificDay, cp.DailyReadingTime);
        }

        public static Interval GetDailyReadingTimeInterval(DateTime specificDay)
        {
            var uft = GetDailyReadingTime(specificDay);

            // Example: a reading time of 7:00 gives a window from 4:00 to 10:00 on the same day.
            return new Interval(uft.AddHours(-WINDOW_IN_HOURS_ON_EACH_SIDE_OF_UFT), uft.AddHours(WINDOW_IN_HOURS_ON_EACH_SIDE_OF_UFT));
        }

        public static Interval GetDailyDoseTimeInterval(DateTime specificDay)
        {
            // The dose time for the day comes from TitrationWindow, and the window spans three
            // hours each side of it. A 1:00 dose gives 22:00 the evening before through 4:00.
            var udt = TitrationWindow.GetDailyDoseTime(GetActiveCP(), specificDay);

            return new Interval(udt.AddHours(-WINDOW_IN_HOURS_ON_EACH_SIDE_OF_UDT), udt.AddHours(WINDOW_IN_HOURS_ON_EACH_SIDE_OF_UDT));
        }

        public static Interval GetTitrationDayInterval(DateTime day)
        {
            var cp = CarePlanManager.GetActiveCP();
            // The titration day is anchored on the plan's DailyDoseTime rather than on midnight.
            return TimeUtils.GetDayInterval(day, cp.DailyDoseTime);
        }

        public static Interval MostRecentEndedUDTWindow(DateTime dateTime)
        {
            var interval = CarePlanManager.GetDailyDoseTimeInterval(dateTime);
            // While the window built for dateTime has not yet ended, the window built for the day
            // before is used instead. With a 5:00–11:00 window, 10:00 takes the previous day's
            // window and 12:00 keeps the current one.
            if (dateTime < interval.End)
                interval = CarePlanManager.GetDailyDoseTimeInterval(dateTime.AddDays(-1));
            return interval;
        }

        public static DateTime CalendarDateWindowStart(DateTime dateTime)
        {
            var activeCp = CarePlanManager.GetActiveCP();
            var udtInterval = CarePlanManager.GetDailyDoseTimeInterval(dateTime);
            var udt = TitrationWindow.GetDailyDoseTime(activeCp, dateTime);

            DateTime startDate;
            // Only the day-of-month of the two window ends is compared, to detect a window that
            // crosses midnight.
            if (udtInterval.Start.Day != udtInterval.End.Day)
            {
                // Do not include UDT before the hour config
                if (udt.TimeOfDay.TotalHours < WINDOW_IN_HOURS_ON_EACH_SIDE_OF_UDT)
                {
                    // unofficial window start same as tz window start
                    startDate = udtInterval.Start;
                }
                else
                {
                    // Subtract a day to put this UDT in the window
                    startDate = udtInterval.End.AddDays(-1);
                }
            }
            else // UDT does not cross day boundary
            {
                // A window inside one day starts at midnight of the dose time's date.
                startDate = udt.Date;
            }

            return startDate;
        }

        public static async Task CheckCarePlan()
        {
            // Both IDs are read with null-conditional access, so the request is still sent when no
            // plan or patient is stored.
            var cp = GetLastCP();
            var patient = App.MDCDatabase.Patient();
            var response = await App.NetworkManager.GetCarePlanCheckResults(patient?.ExternalId, cp?.PlanID);

            if (response.Success)
            {
                // This step takes the first included record, when there is one, as the patient's
                // data.
                var patientData = response.Included?.FirstOrDefault();

                if (patientData != null)
                {
                    patient.Email = patientData.Email;
                    patient.Phone = patientData.Phone;
                    await App.MDCDatabase.SavePatientAsync(patient);
                }

                // FirstElement is the plan record compared with the local plan below; it is read
                // before the status checks.
                var data = response.FirstElement;

                // The device clock and lockout are checked before any server data, so a wrong
                // clock is reported even when the plan has also expired.
                if (TimeUtils.HasWrongTime())
                {
                    App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_INCORRECT_TIME);
                    return;
                }
                else if (await TimeUtils.IsLockedOut())
                {
                    App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_LOCKED_OUT);
                    return;
                }
                else if (response == null)
                {
                    App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_CARE_PLAN_EXPIRED);
                    return;
                }
                else if (data?.Version != null && data.Version > Constants.CurrentSupportedCarePlanVersion)
                {
                    // A server plan version above Constants.CurrentSupportedCarePlanVersion stops
                    // processing before the local plan is touched.
                    App.StatusManager.SetStatus(MDCAppStatus.STATUS_NEW_VERSION_AVAILABLE);
                    return;
                }
                else if (cp == null)
                {
                    App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_UNACTIVATED);
                    return;
                }
                else if (data.Id == cp.PlanID)
                {
                    // This runs when the server record is the same plan as the local one. A null
                    // local status counts as a change. When the server reports inactive, its
                    // reason text is converted to a stored code.
                    if (cp.Status == null || !cp.Status.Equals(data.Status))
                    {
                        cp.Status = data.Status;
                        if (data.Status.Equals("inactive"))
                        {
                            cp.DeactivationReason =
                                ((int)CarePlanDeactivationReason.DeactivationReasonToReasonCode(data.ReasonEnded));
                        }
                        await App.MDCDatabase.SaveCarePlanAsync(cp);
                    }

                    // A null server variant never overwrites the local one. A change here causes a
                    // second save after the status save.
                    if (data.Variant != null && !data.Variant.Equals(cp.Variant))
                    {
                        cp.Variant = data.Variant;
                        await App.MDCDatabase.SaveCarePlanAsync(cp);
                    }

                    var now = App.Now;
                    var expirationDate = cp.ExpirationDate;

                    // Expiry is tested before inactivity, so an inactive plan whose local
                    // ExpirationDate has passed is reported as expired.
                    if (data.Status.Equals("expired") || (now.CompareTo(expirationDate) > 0))
                    {
                        App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_CARE_PLAN_EXPIRED);
                        return;
                    }
                    else if (data.Status.Equals("inactive"))
                    {
                        // Each known reason text maps to one status, and any other reason falls
                        // back to the unactivated status.
                        var reason = data.ReasonEnded;
                        if (reason.Equals("patient_entered_hypo"))
                        {
                            App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED_LOW_BG);
                        }
                        else if (reason.Equals("admin_deactivated_clinic"))
                        {
                            App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED_CLINIC);
                        }
                        else if (reason.Equals("plan_expired"))
                        {
                            App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_CARE_PLAN_EXPIRED);
                        }
                        else if (reason.Equals("hcp_deactivated_plan"))
                        {
                            App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED);
                        }
                        else if (reason.Equals("patient_entered_unsafe_dose"))
                        {
                            // treat the same as deactivated by hcp
                            App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED);
                        }
                        else
                        {
                            App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_UNACTIVATED);
                        }
                        return;
                    }
                    else if (data.Status.Equals("active"))
                    {
                        // A local deactivation outranks the server's active status. Only the
                        // unsafe-dose code leads to the general deactivated status; every other
                        // code shows the low-glucose status.
                        if (cp.DeactivationDate != null)
                        {
                            if (cp.DeactivationReason == (int)CarePlanDeactivationReason.CarePlanDeactivationReasons.PATIENT_ENTERED_UNSAFE_DOSE) // dose not safe
                            {
                                // treat the same as deactivated by hcp
                                App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED);
                            }
                            else
                            {
                                App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED_LOW_BG);
                            }
                        }
                        else
                        {
                            // Licence data is only used when exactly one included record carries
                            // exactly one licence. In any other case the flow goes straight to
                            // STATUS_OK.
                            if (data.LicenseActive)
                            {
                                var contentData = response.Included;
                                if (contentData != null && contentData.Count == 1 && contentData[0].GetLicenses() != null && contentData[0].GetLicenses().Count == 1)
                                {
                                    var firstLicense = contentData[0].GetLicenses().FirstOrDefault();
                                    // An inactive licence returns before STATUS_OK, with a trial
                                    // licence and any other type mapped to different statuses.
                                    if (!firstLicense.Status)
                                    {
                                        if (firstLicense.Type.Equals("trial"))
                                        {
                                            App.StatusManager.SetStatus(MDCAppStatus.STATUS_PAYER_CODE_TRIAL_EXPIRED);
                                        }
                                        else
                                        {
                                            App.StatusManager.SetStatus(MDCAppStatus.STATUS_PAYER_CODE_EXTRA_EXPIRED);
                                        }
                                        return;
                                    }

                                    // For an active licence, its expiration date and type are kept
                                    // in Preferences for use elsewhere.
                                    Preferences.Set("payerCodeExpirationDate", firstLicense.ExpirationDate);
                                    Preferences.Set("payerCodeType", firstLicense.Type);
                                }
                            }
                            App.StatusManager.SetStatus(MDCAppStatus.STATUS_OK);
                        }
                        return;
                    }
                }
                else if (data.Status.Equals("active"))
                {
                    /* a separate computer finished activation and created a new active careplan, deactivate
                     * the one we've been using, delete the session settings (lock screen info) and move to the
                     * deactivated screen
                     */
                    await App.MDCDatabase.DeactivateActiveCarePlan((int)CarePlanDeactivationReason.CarePlanDeactivationReasons.PATIENT_ACTIVATED_OTHER_PLAN, data.Created, false);
                    // Session settings are cleared only after the old plan has been deactivated.
                    await App.MDCDatabase.DeleteSessionSettings();
                    App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED);
                    return;
                }

                // Reached when the same plan has a status other than expired, inactive or active,
                // or when a different plan is not active. Only "mg/dL" and "mmol/L" units are
                // accepted; anything else gives the unactivated status.
                if (data.Status.Equals("pending"))
                {
                    if (data.Details.BgUOM.Equals("mg/dL") || data.Details.BgUOM.Equals("mmol/L"))
                    {
                        var savingCp = data.FromJsonToCareplanEntity();

                        // The active plan and other pending plans are ended with the HCP_UPDATED
                        // code, and the new plan's PlanID is passed to the pending deactivation.
                        await App.MDCDatabase.DeactivateActiveCarePlan((int)CarePlanDeactivationReason.CarePlanDeactivationReasons.HCP_UPDATED, data.Created, false);
                        await App.MDCDatabase.DeactivatePendingCarePlans((int)CarePlanDeactivationReason.CarePlanDeactivationReasons.HCP_UPDATED, data.Created, false, savingCp.PlanID);

                        // If a pending plan with the same PlanID is already stored, neither it nor
                        // its intervals are saved again, so repeated checks add no duplicate rows.
                        bool carePlanExist = (App.MDCDatabase.GetPendingCarePlans().Where(x => x.PlanID == savingCp.PlanID)).FirstOrDefault() == null ? false : true;
                        if (!carePlanExist)
                        {
                            await App.MDCDatabase.SaveCarePlanAsync(savingCp);

                            // The intervals are built from savingCp.Id after the plan has been
                            // saved.
                            var interval = data.FromJsonToAdjustmentIntervals(savingCp.Id);
                            await App.MDCDatabase.SaveAllAdjustmentInterval(interval.ToArray());
                        }
                        // The theme is applied from the plan's medication brand even when the plan
                        // was already stored.
                        await ThemesManager.SetThemeForAppBasedOnDrug(savingCp.MedicationBrandName);
                        var showWizardPage = Preferences.Get("showWizardPage", false);
                        var showEulaPage = Preferences.Get("showEulaPage", false);
                        var showPrivacyPage = Preferences.Get("showPrivacyPage", false);
                        var showResearchPage = Preferences.Get("showScientificResearch", false);

                        // When no onboarding page is flagged, the pending status is set. Otherwise
                        // the bootstrap coordinator is started on the main thread and no status is
                        // set here.
                        if (!showWizardPage && !showEulaPage && !showPrivacyPage && !showResearchPage)
                        {
                            App.StatusManager.SetStatus(MDCAppStatus.STATUS_CARE_PENDING);
                        }
                        else
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                App.BootStrapCoord.Start();
                            });
                        }

                    }
                    else
                    {
                        App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_UNACTIVATED);
                    }
                }
            }
            else
            {
                // On a failed request, a stored patient record gives the no-internet status, while
                // its absence gives the unactivated status.
                if (patient != null)
                {
                    App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_NO_INTERNET_ACCESS);
                }
                else
                {
                    App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_UNACTIVATED);
                }
            }
        }

        /// <summary>
        /// Handles an entered low glucose according to the plan's HypoOptions.
        /// "call_provider_and_end" deactivates the plan, shows the call dialog and sets the
        /// low-glucose status. Any other option pops the current page, and
        /// "call_provider_and_continue" shows the dialog first.
        /// </summary>
        public static async Task CheckHypoOptions(CarePlanEntity cp)
        {
            if (cp.HypoOptions == HypoOptionsEnum.GetHypoOptionsFromString("call_provider_and_end"))
            {
                // The plan is deactivated before the dialog is shown, so it has already ended
                // while the patient sees the prompt.
                await App.MDCDatabase.DeactivateActiveCarePlan((int)CarePlanDeactivationReason.CarePlanDeactivationReasons.PATIENT_ENTERED_HYPO, App.Now, true);
                await FBGDialogUtils.ShowCallHCPDialog(cp);
                App.StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED_LOW_BG);
            }
            else
            {
                if (cp.HypoOptions == HypoOptionsEnum.GetHypoOptionsFromString("call_provider_and_continue"))
                {
                    await FBGDialogUtils.ShowCallHCPDialog(cp);
                }
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }
    }
}
