/*
 * Collects a care plan's stored glucose readings, insulin doses, dose suggestions and adjustment
 * intervals, serializes them to JSON strings and passes them to the titration engine through
 * App.MDCTitrationManager. Engine replies are parsed into a BasalEngineReturnHolder. On response
 * code 200, a resulting dose suggestion is mapped to a TitrationEntry and saved. StartEngine also
 * decides whether to prompt with the current unconfirmed suggestion, using
 * App.HasShownDoseSuggestion as a flag shared across runs. IsDoseSafe turns the engine's numeric
 * verdict into a TitrationDoseSafety value.
 */
using MyDoseCoach.Managers;
using MyDoseCoach.Models;
using MyDoseCoach.Models.AlgorithmModels;
using MyDoseCoach.Utils;
using MyDoseCoach.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MyDoseCoach.TitrationEngine
{


    /// <summary>
    /// TE: Titration Engine runs basal flex titrations 
    /// </summary>
    public class TitrationManager
    {
        /// <summary>
        /// Recomputes a suggestion from only the readings logged after the current confirmed
        /// suggestion was confirmed. A new entry is saved only when the engine reports 200 and
        /// flags a new suggestion.
        /// </summary>
        public static async Task CalculateAdherenceDoseSuggestion(CarePlanEntity cp)
        {
            List<TitrationEntry> tempTEFbgs = App.MDCDatabase.GetTitrationEntriesForAlgorithm(cp.Id, TitrationEntryDataTypeEnum.BLOOD_GLUCOSE_VALUE);
            var tempTELastDoseSuggestion = App.MDCDatabase.GetCurrentConfirmedDoseSuggestion(cp); // previous adherent ds (current ds if exists)
            // Keeps readings whose DateSpecifiedByUser is strictly later than the confirmation
            // time. tempTELastDoseSuggestion is dereferenced here, so a current confirmed
            // suggestion must exist.
            var tempFbgs = MapTitrationEntryListToFBGJson(tempTEFbgs.FindAll(x => x.DateSpecifiedByUser > tempTELastDoseSuggestion.DoseSuggestionConfirmed), cp.PlanID);
            List<TitrationEntry> tempTEDss = App.MDCDatabase.GetTitrationEntriesForAlgorithm(cp.Id, TitrationEntryDataTypeEnum.DOSE_SUGGESTION);
            var tempDss = MapTitrationEntryListToDoseSuggestionJson(tempTEDss, cp.PlanID);
            // The app's current time, in server timestamp format, is passed as the engine's
            // override date, so the engine's date logic follows App.Now.
            string pollTime = TimeUtils.GetTimestampForServer(App.Now);
            var tempAdjustmentIntervals = App.MDCDatabase.GetAdjustmentIntervals(cp.Id);
            var carePlan = new CarePlanJson(cp, tempAdjustmentIntervals);
            var careplanString = CarePlanJsonSerialize.ToJson(carePlan);
            var tempDssString = DoseSuggestionEntryJsonArraySerialize.ToJson(tempDss.ToArray());
            var fbgString = BloodGlucoseEntryJsonArraySerialize.ToJson(tempFbgs.ToArray());
            var basalEngineHolder = BasalEngineReturnHolder.FromJson(
              App.MDCTitrationManager.CalculateAdherenceDoseSuggestion(
                fbgString,
                careplanString,
                tempDssString,
                pollTime
                )
              );
            // Any other response code, or a 200 reply without a new suggestion, leaves the
            // database unchanged.
            if (basalEngineHolder.ResponseCode == 200 && basalEngineHolder.IsNewDoseSuggestion) // rollback and we need to update, else skip
            {
                var aie = basalEngineHolder.AdjInterval;
                AdjustmentIntervalEntry aieDb = null;
                // The returned interval is matched to its stored row by care plan ID and MinValue.
                // With no interval in the reply, the mapping receives null.
                if (aie != null)
                    aieDb = App.MDCDatabase.GetAdjustmentIntervalForEntry(cp.Id, aie.MinValue);
                var tempEntryDs = await basalEngineHolder.MapToDoseSuggestion(cp, aieDb);
                await App.MDCDatabase.SaveTitrationEntry(tempEntryDs);
            }
        }

        /// <summary>
        /// Declared in the same order as the engine codes 0 to 3 that CheckDoseSafety maps onto
        /// these values.
        /// </summary>
        public enum TitrationDoseSafety { DOSE_SAFE, DOSE_SAFE_ALREADY_RESET_BASELINE, DOSE_UNSAFE, DOSE_UNSAFE_LOCKOUT };
        /// <summary>
        /// Checks if the calculated dose can be accepted without triggering a safety check
        /// </summary>
        /// <param name="currentDose">DoseEntry is currently recommended to the user</param>
        /// <returns></returns>
        public static TitrationDoseSafety IsDoseSafe(int currentDose, bool isUpdate = false)
        {
            // Works on the active care plan and throws when there is none.
            CarePlanEntity cp = MyDoseCoach.Managers.CarePlanManager.GetActiveCP();
            if (cp == null) throw new Exception("Careplan RunTitration is null");
            var doseEntries = App.MDCDatabase.GetTitrationEntriesForAlgorithm(cp.Id, TitrationEntryDataTypeEnum.INSULIN_DOSE);
            var doseSuggestions = App.MDCDatabase.GetTitrationEntriesForAlgorithm(cp.Id, TitrationEntryDataTypeEnum.DOSE_SUGGESTION);
            var tempDs = MapTitrationEntryListToDoseJson(doseEntries, cp.PlanID);
            string modifyingDoseString = null;
            // On an update, the last stored dose is sent as the dose being modified. LastOrDefault
            // gives null when there are no doses.
            if (isUpdate) modifyingDoseString = DoseEntryJsonSerialize.ToJson(tempDs.LastOrDefault());
            var tempDss = MapTitrationEntryListToDoseSuggestionJson(doseSuggestions, cp.PlanID);
            // The last suggestion in list order whose reason is a hypoglycemic event, one of the
            // three interval-complete outcomes, or a new care plan is sent as the most recent
            // adherent suggestion. If none matches, null is sent instead.
            var mostRecentAdherentDs = tempDss.FindAll(x => x.DoseSuggestionReason == SuggestedDoseReasons.HYPOGLYCEMIC_EVENT_OCCURRED || x.DoseSuggestionReason == SuggestedDoseReasons.INTERVAL_COMPLETE_HIGH || x.DoseSuggestionReason == SuggestedDoseReasons.INTERVAL_COMPLETE_LOW || x.DoseSuggestionReason == SuggestedDoseReasons.INTERVAL_COMPLETE_NORMAL || x.DoseSuggestionReason == SuggestedDoseReasons.NEW_CAREPLAN).LastOrDefault();
            var tempAdjustmentIntervals = App.MDCDatabase.GetAdjustmentIntervals(cp.Id);
            CarePlanJson carePlanJson = new CarePlanJson(cp, tempAdjustmentIntervals);
            // Unlike the other engine calls, this override date uses DateFormatForJson rather than
            // the server timestamp format.
            var overrideDate = TimeUtils.DateFormatForJson(App.Now);

            var carePlan = CarePlanJsonSerialize.ToJson(carePlanJson);
            var tempDssString = DoseSuggestionEntryJsonArraySerialize.ToJson(tempDss.ToArray());
            var tempDsString = DoseEntryJsonArraySerialize.ToJson(tempDs.ToArray());
            var mostRecentAdherentDsString = mostRecentAdherentDs != null ? DoseSuggestionEntryJsonSerialize.ToJson(mostRecentAdherentDs) : null;
            // The engine's reply goes through int.Parse, so a non-numeric or null reply throws
            // before it reaches CheckDoseSafety.
            return CheckDoseSafety(int.Parse
              (App.MDCTitrationManager.IsDoseSafe(currentDose.ToString(),
                modifyingDoseString,
                mostRecentAdherentDsString,
                carePlan,
                tempDssString,
                tempDsString,
                overrideDate))
              );
        }

        /// <summary>
        /// Maps 0 to safe, 1 to safe with baseline already reset, 2 to unsafe and 3 to lockout. Any
        /// other value, such as -1 or 7, falls through to DOSE_UNSAFE.
        /// </summary>
        public static TitrationDoseSafety CheckDoseSafety(int result)
        {
            switch (result)
            {
                case 0:
                    return TitrationDoseSafety.DOSE_SAFE;
                case 1:
                    return TitrationDoseSafety.DOSE_SAFE_ALREADY_RESET_BASELINE;
                case 2:
                    return TitrationDoseSafety.DOSE_UNSAFE;
                case 3:
                    return TitrationDoseSafety.DOSE_UNSAFE_LOCKOUT;
                default:
                    return TitrationDoseSafety.DOSE_UNSAFE;
            }
        }

        /*
         * 
         * 
         * 
         *BELOW IS JUST THE RUNNING OF THE ENGINE, STUFF REGARDING WINDOWS,ANALYZING THE RESULTS IS LATER ON IN THIS FILE
         * 
         * 
         * 
         */

        private static List<BloodGlucoseEntryJson> MapTitrationEntryListToFBGJson(List<TitrationEntry> bgEntries, string cpId)
        {
            // Each mapper converts stored entries one to one, keeping their input order, and
            // passes the plan ID to every conversion.
            List<BloodGlucoseEntryJson> retVal = new List<BloodGlucoseEntryJson>();
            foreach (TitrationEntry entry in bgEntries)
            {
                retVal.Add(entry.FromDbToFBGAlgorithmJson(cpId));
            }
            return retVal;
        }

        private static List<DoseEntryJson> MapTitrationEntryListToDoseJson(List<TitrationEntry> doseEntries, string cpId)
        {
            List<DoseEntryJson> retVal = new List<DoseEntryJson>();
            foreach (TitrationEntry entry in doseEntries)
            {
                retVal.Add(entry.FromDbToDoseAlgorithmJson(cpId));
            }
            return retVal;
        }

        private static List<DoseSuggestionEntryJson> MapTitrationEntryListToDoseSuggestionJson(List<TitrationEntry> doseSuggestions, string cpId)
        {
            List<DoseSuggestionEntryJson> retVal = new List<DoseSuggestionEntryJson>();
            foreach (TitrationEntry entry in doseSuggestions)
            {
                retVal.Add(entry.FromDbToDoseSuggestionAlgorithmJson(cpId));
            }
            return retVal;
        }

        /// <summary>
        /// Returns null in every case, and StartEngine's result is not passed on. Outside a
        /// titration window, nothing runs. The ExecutionTime wrapper is disposed on exit, including
        /// when an exception is thrown.
        /// </summary>
        public static async Task<TitrationEngineResult?> RunEngine(CarePlanEntity cp)
        {
            using (var et = new ExecutionTime(nameof(RunEngine)))
            {
                if (Utils.TitrationWindow.IsInTitrationWindows(cp, App.Now))
                {
                    await StartEngine(cp);
                }
                return null;
            }
        }

        #region Get info based on TE
        /// <summary>
        /// We are currently inside a time window and will try to calculate a new dose suggestion
        /// </summary>
        /// <param name="cp"></param>
        public static async Task<TitrationEngineResult> StartEngine(CarePlanEntity cp)
        {
            // A null plan throws before any database read.
            if (cp == null) throw new Exception("Careplan RunTitration is null");
            List<TitrationEntry> fbgTEs = App.MDCDatabase.GetTitrationEntriesForAlgorithm(cp.Id, TitrationEntryDataTypeEnum.BLOOD_GLUCOSE_VALUE);
            List<TitrationEntry> doseTEs = App.MDCDatabase.GetTitrationEntriesForAlgorithm(cp.Id, TitrationEntryDataTypeEnum.INSULIN_DOSE);
            List<TitrationEntry> allDsTEs = App.MDCDatabase.GetTitrationEntriesForAlgorithm(cp.Id, TitrationEntryDataTypeEnum.DOSE_SUGGESTION);
            // The extra true argument sets this list apart from the full suggestion list read just
            // above, and both lists go to the engine.
            List<TitrationEntry> confirmedDsTEs = App.MDCDatabase.GetTitrationEntriesForAlgorithm(cp.Id, TitrationEntryDataTypeEnum.DOSE_SUGGESTION, true);
            var tempFbgs = MapTitrationEntryListToFBGJson(fbgTEs, cp.PlanID);
            var tempDoses = MapTitrationEntryListToDoseJson(doseTEs, cp.PlanID);
            var tempDss = MapTitrationEntryListToDoseSuggestionJson(allDsTEs, cp.PlanID);
            var tempConfirmedDss = MapTitrationEntryListToDoseSuggestionJson(confirmedDsTEs, cp.PlanID);
            var tempAdjustmentIntervals = App.MDCDatabase.GetAdjustmentIntervals(cp.Id);
            CarePlanJson carePlanJson = new CarePlanJson(cp, tempAdjustmentIntervals);
            string pollTime = TimeUtils.GetTimestampForServer(App.Now);
            var careplanString = CarePlanJsonSerialize.ToJson(carePlanJson);
            var tempDssString = DoseSuggestionEntryJsonArraySerialize.ToJson(tempDss.ToArray());
            var tempDosesString = DoseEntryJsonArraySerialize.ToJson(tempDoses.ToArray());
            var tempFbgsString = BloodGlucoseEntryJsonArraySerialize.ToJson(tempFbgs.ToArray());
            var tempConfirmedDssString = DoseSuggestionEntryJsonArraySerialize.ToJson(tempConfirmedDss.ToArray());
            // The final true is the engine's enableLogging argument.
            var basalEngineHolder = BasalEngineReturnHolder.FromJson(App.MDCTitrationManager.RunBasalFlexAdherence(
              careplanString,
              tempDssString,
              tempDosesString,
              tempFbgsString,
              tempConfirmedDssString,
              pollTime,
              true
              ));
            // This is read before the save so an engine update can be applied onto the existing
            // current suggestion. After a save, it is replaced by the saved entry.
            var currentDoseSuggestion = App.MDCDatabase.GetCurrentDoseSuggestion(cp);
            if (basalEngineHolder.ResponseCode == 200)
            {
                var aie = basalEngineHolder.AdjInterval;
                AdjustmentIntervalEntry aieDb = null;
                if (aie != null)
                    aieDb = App.MDCDatabase.GetAdjustmentIntervalForEntry(cp.Id, aie.MinValue);
                TitrationEntry doseSuggestion;
                // When the engine returns a suggestion to update, that suggestion is mapped onto
                // the current stored one. Otherwise a new entry is built from the reply.
                if (basalEngineHolder.DsToUpdate != null)
                {
                    doseSuggestion = basalEngineHolder.DsToUpdate.MapToTitrationEntry(currentDoseSuggestion, aieDb);
                }
                else
                {
                    doseSuggestion = await basalEngineHolder.MapToDoseSuggestion(cp, aieDb);
                }
                await App.MDCDatabase.SaveTitrationEntry(doseSuggestion);
                currentDoseSuggestion = doseSuggestion;
                // The flag is cleared only for a new suggestion, which lets the display check
                // below prompt once for it.
                if (basalEngineHolder.IsNewDoseSuggestion)
                    App.HasShownDoseSuggestion = false; // will enable ds to be shown if user has not confirmed anything
            }
            bool isInTitrationWindow = Utils.TitrationWindow.IsInTitrationWindows(cp, App.Now);
            var dailyReadingWindow = CarePlanManager.GetDailyReadingTimeInterval(App.Now);
            var fbg = App.MDCDatabase.GetTodaysFastingBloodGlucoseReadings().LastOrDefault();
            var dose = App.MDCDatabase.GetTodaysInsulinDoses();
            // The first condition is true inside a titration window when no insulin dose is found
            // for today. The second is true when now lies in the daily reading interval and no
            // fasting reading exists today.
            bool titrationAtEndDailyInterval = isInTitrationWindow && dose == null;
            bool titrationAfterDailyReadingWindow = dailyReadingWindow.Contains(App.Now) && fbg == null;
            // All three conditions must hold. For example, with the reading time before the dose
            // time and neither logged yet, the flag is set and this run shows no prompt.
            if (titrationAtEndDailyInterval && titrationAfterDailyReadingWindow && cp.DailyDoseTime > cp.DailyReadingTime) // In situations with 1 dose/day it happens that we miss the ds if we went outside the dailty reading window
                App.HasShownDoseSuggestion = true;
            // A prompt needs a clear flag, a current suggestion and no confirmation time on that
            // suggestion.
            if (!App.HasShownDoseSuggestion && currentDoseSuggestion != null)
            {
                if (!currentDoseSuggestion.DoseSuggestionConfirmed.HasValue)
                {
                    // Setting the flag before prompting stops repeat prompts on later runs until a
                    // new suggestion clears it again.
                    App.HasShownDoseSuggestion = true; // hide for next run until new ds has been calculated
                    if (!App.RUNNING_TESTS) App.HomeCoordinator.StartDoseSuggestion(currentDoseSuggestion, cp.MaxDose, cp.MaxDoseThreshold, cp.MinDoseThreshold);// dont start during tests
                }
            }

            // The engine's rules result is returned whatever the response code was.
            return basalEngineHolder.TitrationRulesEngineResult;
        }
        #endregion
    }
}
