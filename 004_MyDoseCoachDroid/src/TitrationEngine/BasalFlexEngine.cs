using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using MyDoseCoach.Models;
using MyDoseCoach.Models.AlgorithmModels;
using MyDoseCoach.TitrationEngine;

using Newtonsoft.Json.Linq;

namespace MyDoseCoach.Droid.TitrationEngine
{
    /// <summary>
    /// The basal titration engine behind ITitrationEngine (register it with DependencyService).
    /// Blood glucose values, interval minimums and the hypo threshold are all in mg/dL, as the app
    /// stores them, so bgUOM changes nothing here.
    /// Where the care plan leaves a rule open, the plainest reading is taken and said so below.
    /// </summary>
    public class BasalFlexEngine : ITitrationEngine
    {
        // Reason codes of Utils/Enums/SuggestedDoseReasons.cs, which is internal to the app.
        private const int HYPOGLYCEMIC_EVENT_OCCURRED = 0;
        private const int INTERVAL_COMPLETE_HIGH = 1;
        private const int INTERVAL_COMPLETE_LOW = 2;
        private const int INTERVAL_COMPLETE_NORMAL = 3;
        private const int NON_ADHERENT = 4;
        private const int NEW_CAREPLAN = 5;
        private const int NEW_BASELINE_INCREASE = 7;
        private const int NEW_BASELINE_DECREASE = 8;
        private const int UNSAFE_NONADHERENT = 9;
        private const int DOSE_OFF_LABEL = 10;

        // IsDoseSafe codes, in the order of TitrationManager.TitrationDoseSafety.
        private const int DOSE_SAFE = 0;
        private const int DOSE_SAFE_ALREADY_RESET_BASELINE = 1;
        private const int DOSE_UNSAFE = 2;
        private const int DOSE_UNSAFE_LOCKOUT = 3;

        // 200 is the only code the app saves on; 204 is a valid run with nothing new.
        private const int RESPONSE_NEW_OR_UPDATED = 200;
        private const int RESPONSE_NO_CHANGE = 204;
        private const int RESPONSE_INVALID_DATA = 400;

        private const long WINDOW_LENGTH_SECONDS = 3 * 3600;
        private const long MIDNIGHT_SECONDS = 24 * 3600;

        /// <summary>
        /// Reasons of suggestions computed from a completed titration period; only these are
        /// recomputed while unconfirmed.
        /// </summary>
        private static readonly int[] CycleReasons = { INTERVAL_COMPLETE_HIGH, INTERVAL_COMPLETE_LOW, INTERVAL_COMPLETE_NORMAL, NON_ADHERENT, UNSAFE_NONADHERENT, DOSE_OFF_LABEL };

        /// <summary>
        /// Reasons of the engine's own dose changes, counted against the weekly caps.
        /// </summary>
        private static readonly int[] ChangeReasons = { HYPOGLYCEMIC_EVENT_OCCURRED, INTERVAL_COMPLETE_HIGH, INTERVAL_COMPLETE_LOW, INTERVAL_COMPLETE_NORMAL, DOSE_OFF_LABEL };

        private class Plan
        {
            public TitrationDetails Details;
            public string BglCalculation;
            public long HypoBgThreshold;
            public string Status;
            public List<AdjustmentIntervalEntry> Intervals;
        }

        private class Outcome
        {
            public int Value;
            public int Reason;
            public int BaseValue;
            public AdjustmentIntervalEntry Interval;
            public long RelevantId;
        }

        public string RunBasalFlexAdherence(string careplan, string allDoseSuggestions, string allDoses, string allFbgs, string allConfirmedDoseSuggestions, string overrideDate, bool enableLogging)
        {
            Plan plan;
            List<DoseSuggestionEntryJson> suggestions;
            DoseEntryJson[] doses;
            BloodGlucoseEntryJson[] fbgs;
            DateTime now;
            try
            {
                plan = ReadPlan(careplan);
                suggestions = Ordered(ReadArray(allDoseSuggestions, DoseSuggestionEntryJsonArray.FromJson));
                doses = ReadArray(allDoses, DoseEntryJsonArray.FromJson);
                fbgs = ReadArray(allFbgs, BloodGlucoseEntryJsonArray.FromJson);
                now = ReadDate(overrideDate);
            }
            catch (Exception e)
            {
                return Invalid(e.Message);
            }
            if (plan.Status != "active")
                return Invalid("care plan is not active");

            var current = suggestions.LastOrDefault();
            // A plan with no suggestion yet starts from its starting dose.
            if (current == null)
            {
                var first = NewSuggestion(new Outcome { Value = plan.Details.StartingDose, Reason = NEW_CAREPLAN, BaseValue = plan.Details.StartingDose }, TitrationEngineResult.CONFIRM_CURRENT_DOSE);
                first.IsInitialDoseSuggestion = true;
                return first.ToJson();
            }

            // A dose marked as a new baseline and entered after the latest suggestion becomes the
            // new baseline suggestion, confirmed by that dose. (The app's own rebase prompt saves
            // such a suggestion itself, right after the dose, so this only catches doses it did not.)
            var baselineDose = doses.Where(x => x.DoseStartedNewBaseline && x.DateRecorded > current.DateRecorded)
                .OrderBy(x => x.DateSpecifiedByUser).ThenBy(x => x.DateRecorded).LastOrDefault();
            if (baselineDose != null)
            {
                long doseId = ParseId(baselineDose.Id);
                // The base value is carried over from the current suggestion, as
                // TitrationEntry.CreateAndSaveDoseSuggestionEntry does.
                var rebase = NewSuggestion(new Outcome
                {
                    Value = baselineDose.Value,
                    Reason = baselineDose.Value < current.Value ? NEW_BASELINE_DECREASE : NEW_BASELINE_INCREASE,
                    BaseValue = current.DoseSuggestionBaseValue,
                    RelevantId = doseId
                }, TitrationEngineResult.COLLECT_DATA);
                rebase.Confirmation = new DoseConfirmationJson { ConfirmedDate = baselineDose.DateSpecifiedByUser, AutoConfirmed = true, ConfirmedById = doseId };
                return rebase.ToJson();
            }

            var baseline = suggestions.LastOrDefault(x => x.DoseSuggestionConfirmed.HasValue);

            // Any reading under the hypo threshold (or flagged hypo) that no suggestion has taken
            // into account yet lowers the dose at once, by the interval that holds the lowest such
            // reading, applied to the dose in force.
            var hypos = fbgs.Where(x => (x.BgHypoglycemic || x.Value < plan.HypoBgThreshold) && !x.BgAccountedFor && x.DateSpecifiedByUser <= now).ToList();
            if (hypos.Count > 0)
            {
                var lowest = hypos.OrderBy(x => x.Value).First();
                var hypoOutcome = Adjust(plan, (baseline ?? current).Value, lowest.Value, HYPOGLYCEMIC_EVENT_OCCURRED, suggestions, now);
                hypoOutcome.RelevantId = ParseId(lowest.Id);
                var hypo = NewSuggestion(hypoOutcome, TitrationEngineResult.CONFIRM_CURRENT_DOSE);
                hypo.ShouldSetHypoEventsAccountedFor = true;
                return hypo.ToJson();
            }

            if (!current.DoseSuggestionConfirmed.HasValue)
            {
                // An unconfirmed suggestion of a titration period is computed again from the
                // period's readings, which may have been added or changed since; it is updated in
                // place when the result differs.
                if (baseline != null && CycleReasons.Contains(current.DoseSuggestionReason))
                {
                    var again = EvaluatePeriod(plan, baseline, fbgs, doses, suggestions, now);
                    if (again != null && (again.Value != current.Value || again.Reason != current.DoseSuggestionReason || again.BaseValue != current.DoseSuggestionBaseValue))
                    {
                        var update = Holder(TitrationEngineResult.CONFIRM_CURRENT_DOSE, RESPONSE_NEW_OR_UPDATED, "dose suggestion updated");
                        current.Value = again.Value;
                        current.DoseSuggestionReason = again.Reason;
                        current.DoseSuggestionBaseValue = again.BaseValue;
                        update.DsToUpdate = current;
                        update.DsValue = again.Value;
                        update.DsReason = (short)again.Reason;
                        update.DsBaseValue = again.BaseValue;
                        update.AdjInterval = again.Interval;
                        return update.ToJson();
                    }
                }
                return Holder(TitrationEngineResult.CONFIRM_CURRENT_DOSE, RESPONSE_NO_CHANGE, "current dose suggestion not confirmed").ToJson();
            }

            // The latest suggestion is confirmed, so it is the baseline of the running period.
            var outcome = EvaluatePeriod(plan, current, fbgs, doses, suggestions, now);
            if (outcome == null)
                return Holder(TitrationEngineResult.COLLECT_DATA, RESPONSE_NO_CHANGE, "collecting data").ToJson();
            return NewSuggestion(outcome, TitrationEngineResult.CONFIRM_CURRENT_DOSE).ToJson();
        }

        /// <summary>
        /// Returns "0" safe, "1" safe but a new baseline was already set, "2" unsafe, "3" unsafe
        /// again (lockout), as TitrationManager.CheckDoseSafety reads them. The dose is unsafe above
        /// maximumDose or when it differs from the most recent adherent suggestion by more than the
        /// weekly increase/decrease cap. "Already" and "again" look at the doses entered since that
        /// suggestion, leaving out the dose being modified.
        /// </summary>
        public string IsDoseSafe(string doseToBeChecked, string modifyingDoseString, string mostRecentAdherentDoseSuggestionString, string carePlan, string allDoseSuggestions, string allDoses, string overrideDate)
        {
            try
            {
                int dose = int.Parse(doseToBeChecked, CultureInfo.InvariantCulture);
                var plan = ReadPlan(carePlan);
                var modifying = string.IsNullOrWhiteSpace(modifyingDoseString) ? null : DoseEntryJson.FromJson(modifyingDoseString);
                var adherent = string.IsNullOrWhiteSpace(mostRecentAdherentDoseSuggestionString) ? null : DoseSuggestionEntryJson.FromJson(mostRecentAdherentDoseSuggestionString);
                var suggestions = Ordered(ReadArray(allDoseSuggestions, DoseSuggestionEntryJsonArray.FromJson));
                var doses = ReadArray(allDoses, DoseEntryJsonArray.FromJson);
                var now = ReadDate(overrideDate);
                var details = plan.Details;

                int reference = adherent?.Value ?? suggestions.LastOrDefault()?.Value ?? details.StartingDose;
                var since = adherent?.DateSpecifiedByUser ?? DateTime.MinValue;
                var otherDoses = doses.Where(x => x.DateSpecifiedByUser > since && x.DateSpecifiedByUser <= now && (modifying == null || x.Id != modifying.Id)).ToList();

                bool unsafeDose = (details.MaxDose > 0 && dose > details.MaxDose)
                    || (details.MaxDoseIncPerWeek > 0 && dose - reference > details.MaxDoseIncPerWeek)
                    || (details.MaxDoseDecPerWeek > 0 && reference - dose > details.MaxDoseDecPerWeek);
                int code;
                if (unsafeDose)
                    code = otherDoses.Any(x => x.DoseSafety >= DOSE_UNSAFE) ? DOSE_UNSAFE_LOCKOUT : DOSE_UNSAFE;
                else
                    code = otherDoses.Any(x => x.DoseStartedNewBaseline) ? DOSE_SAFE_ALREADY_RESET_BASELINE : DOSE_SAFE;
                return code.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Data that cannot be read is never called safe.
                return DOSE_UNSAFE.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The suggestion from the readings given (the app sends those after the last confirmation)
        /// as soon as they make the period adherent, without waiting for its last day.
        /// </summary>
        public string CalculateAdherenceDoseSuggestion(string adherentFBGs, string careplan, string allDoseSuggestions, string overrideDate)
        {
            Plan plan;
            List<DoseSuggestionEntryJson> suggestions;
            BloodGlucoseEntryJson[] fbgs;
            DateTime now;
            try
            {
                plan = ReadPlan(careplan);
                suggestions = Ordered(ReadArray(allDoseSuggestions, DoseSuggestionEntryJsonArray.FromJson));
                fbgs = ReadArray(adherentFBGs, BloodGlucoseEntryJsonArray.FromJson);
                now = ReadDate(overrideDate);
            }
            catch (Exception e)
            {
                return Invalid(e.Message);
            }
            var baseline = suggestions.LastOrDefault(x => x.DoseSuggestionConfirmed.HasValue);
            if (baseline == null)
                return Holder(TitrationEngineResult.COLLECT_DATA, RESPONSE_NO_CHANGE, "no confirmed dose suggestion").ToJson();
            var readings = PeriodReadings(plan, baseline, fbgs, now);
            if (readings.Count < plan.Details.TitrationPairs)
                return Holder(TitrationEngineResult.COLLECT_DATA, RESPONSE_NO_CHANGE, "collecting data").ToJson();
            var outcome = Adjust(plan, baseline.Value, Average(plan, readings), null, suggestions, now);
            return NewSuggestion(outcome, TitrationEngineResult.CONFIRM_CURRENT_DOSE).ToJson();
        }

        /// <summary>
        /// A titration period runs from the titration day the baseline was confirmed on through
        /// titrationDays days after it. On its last day or later, titrationPairs days with a
        /// fasting reading make it adherent and give the interval's change; after its last day,
        /// fewer make it non-adherent and the baseline dose stays (reason 9 instead of 4 when a
        /// dose of the period was entered as unsafe). Null while data is still being collected.
        /// </summary>
        private static Outcome EvaluatePeriod(Plan plan, DoseSuggestionEntryJson baseline, BloodGlucoseEntryJson[] fbgs, DoseEntryJson[] doses, List<DoseSuggestionEntryJson> suggestions, DateTime now)
        {
            var details = plan.Details;
            var lastDay = TitrationDay(baseline.DoseSuggestionConfirmed.Value, details.DailyDoseTime).AddDays(details.TitrationDays);
            var today = TitrationDay(now, details.DailyDoseTime);
            if (today < lastDay)
                return null;
            var readings = PeriodReadings(plan, baseline, fbgs, now);
            if (readings.Count >= details.TitrationPairs)
                return Adjust(plan, baseline.Value, Average(plan, readings), null, suggestions, now);
            // The last day's reading may still come.
            if (today == lastDay)
                return null;
            bool unsafeDoses = doses.Any(x => x.DateSpecifiedByUser > baseline.DoseSuggestionConfirmed.Value && x.DateSpecifiedByUser <= now && x.DoseSafety >= DOSE_UNSAFE);
            return new Outcome { Value = baseline.Value, Reason = unsafeDoses ? UNSAFE_NONADHERENT : NON_ADHERENT, BaseValue = baseline.Value };
        }

        /// <summary>
        /// Fasting readings after the baseline's confirmation and not after now, on the period's
        /// titration days: one per day (the last entered), at most titrationDays of them (the
        /// latest).
        /// </summary>
        private static List<int> PeriodReadings(Plan plan, DoseSuggestionEntryJson baseline, BloodGlucoseEntryJson[] fbgs, DateTime now)
        {
            var details = plan.Details;
            var confirmed = baseline.DoseSuggestionConfirmed.Value;
            var lastDay = TitrationDay(confirmed, details.DailyDoseTime).AddDays(details.TitrationDays);
            return fbgs.Where(x => x.BgFasting && x.DateSpecifiedByUser > confirmed && x.DateSpecifiedByUser <= now && TitrationDay(x.DateSpecifiedByUser, details.DailyDoseTime) <= lastDay)
                .GroupBy(x => TitrationDay(x.DateSpecifiedByUser, details.DailyDoseTime))
                .OrderBy(g => g.Key)
                .Select(g => g.OrderBy(x => x.DateSpecifiedByUser).ThenBy(x => x.DateRecorded).Last().Value)
                .Reverse().Take(details.TitrationDays).Reverse()
                .ToList();
        }

        /// <summary>
        /// bglCalculation "median" takes the median (the mean of the middle two for an even
        /// count); anything else the mean. Not rounded before the intervals are compared.
        /// </summary>
        private static double Average(Plan plan, List<int> values)
        {
            if (string.Equals(plan.BglCalculation, "median", StringComparison.OrdinalIgnoreCase))
            {
                var sorted = values.OrderBy(x => x).ToList();
                int middle = sorted.Count / 2;
                return sorted.Count % 2 == 1 ? sorted[middle] : (sorted[middle - 1] + sorted[middle]) / 2.0;
            }
            return values.Average();
        }

        /// <summary>
        /// Applies the interval holding bg (the one with the highest minValue not above it; the
        /// lowest interval below all of them) to the base dose, then bounds the result. The reason
        /// is the one given (hypo), else high/low/normal by the sign of the interval's doseChange,
        /// or off-label when the dose falls outside min/maxDoseThreshold.
        /// </summary>
        private static Outcome Adjust(Plan plan, int baseValue, double bg, int? reason, List<DoseSuggestionEntryJson> suggestions, DateTime now)
        {
            var interval = plan.Intervals.LastOrDefault(x => x.MinValue <= bg) ?? plan.Intervals.FirstOrDefault();
            var details = plan.Details;
            int doseChange = interval?.DoseChange ?? 0;
            int value = Bound(details, baseValue, baseValue + Change(interval, baseValue), suggestions, now);
            int result = reason ?? (doseChange > 0 ? INTERVAL_COMPLETE_HIGH : doseChange < 0 ? INTERVAL_COMPLETE_LOW : INTERVAL_COMPLETE_NORMAL);
            if (reason == null && ((details.MaxDoseThreshold.HasValue && value > details.MaxDoseThreshold.Value) || (details.MinDoseThreshold.HasValue && value < details.MinDoseThreshold.Value)))
                result = DOSE_OFF_LABEL;
            return new Outcome { Value = value, Reason = result, BaseValue = baseValue, Interval = interval };
        }

        /// <summary>
        /// changeMethod "percent" (or "percentage") changes the dose by doseChange percent of the
        /// base, rounded to whole units (halves away from zero); any other method adds doseChange
        /// units.
        /// </summary>
        private static int Change(AdjustmentIntervalEntry interval, int baseValue)
        {
            if (interval == null)
                return 0;
            if (interval.ChangeMethod != null && interval.ChangeMethod.StartsWith("percent", StringComparison.OrdinalIgnoreCase))
                return (int)Math.Round(baseValue * interval.DoseChange / 100.0, MidpointRounding.AwayFromZero);
            return interval.DoseChange;
        }

        /// <summary>
        /// The weekly caps bound the sum of the engine's confirmed changes of the last seven days
        /// plus this one (a cap of 0 or less is taken as not set); then maximumDose (when above 0)
        /// and 0 bound the dose.
        /// </summary>
        private static int Bound(TitrationDetails details, int baseValue, int dose, List<DoseSuggestionEntryJson> suggestions, DateTime now)
        {
            var week = suggestions.Where(x => x.DoseSuggestionConfirmed.HasValue && ChangeReasons.Contains(x.DoseSuggestionReason)
                && x.DateSpecifiedByUser > now.AddDays(-7) && x.DateSpecifiedByUser <= now)
                .Select(x => x.Value - x.DoseSuggestionBaseValue).ToList();
            if (details.MaxDoseIncPerWeek > 0 && dose > baseValue)
                dose = Math.Min(dose, baseValue + Math.Max(0, details.MaxDoseIncPerWeek - week.Where(x => x > 0).Sum()));
            if (details.MaxDoseDecPerWeek > 0 && dose < baseValue)
                dose = Math.Max(dose, baseValue - Math.Max(0, details.MaxDoseDecPerWeek + week.Where(x => x < 0).Sum()));
            if (details.MaxDose > 0)
                dose = Math.Min(dose, details.MaxDose);
            return Math.Max(dose, 0);
        }

        /// <summary>
        /// The titration day a time belongs to, as TimeUtils.GetDayInterval draws it: midnight to
        /// midnight, moved so that the dose window (dose time +/- 3 hours) is never split.
        /// </summary>
        private static DateTime TitrationDay(DateTime time, long dailyDoseTime)
        {
            long shift = 0;
            if (dailyDoseTime + WINDOW_LENGTH_SECONDS > MIDNIGHT_SECONDS)
                shift = dailyDoseTime + WINDOW_LENGTH_SECONDS - MIDNIGHT_SECONDS;
            else if (dailyDoseTime - WINDOW_LENGTH_SECONDS < 0)
                shift = dailyDoseTime - WINDOW_LENGTH_SECONDS;
            return time.AddSeconds(-shift).Date;
        }

        /// <summary>
        /// The plan is read from its JSON by key, into the stored-entity types the rules use.
        /// </summary>
        private static Plan ReadPlan(string careplan)
        {
            var json = JObject.Parse(careplan);
            return new Plan
            {
                Details = json["titrationDetails"].ToObject<TitrationDetails>(),
                BglCalculation = (string)json["bglCalculation"],
                HypoBgThreshold = (long)json["hypoBGThreshold"],
                Status = (string)json["status"],
                Intervals = json["adjustmentIntervals"]
                    .Select(x => new AdjustmentIntervalEntry { MinValue = (int)x["minValue"], DoseChange = (int)x["doseChange"], ChangeMethod = (string)x["changeMethod"] })
                    .OrderBy(x => x.MinValue).ToList()
            };
        }

        private static T[] ReadArray<T>(string json, Func<string, T[]> fromJson)
        {
            return string.IsNullOrWhiteSpace(json) ? new T[0] : fromJson(json) ?? new T[0];
        }

        /// <summary>
        /// Suggestions in the order GetCurrentDoseSuggestion uses: by user date, then recorded date.
        /// </summary>
        private static List<DoseSuggestionEntryJson> Ordered(DoseSuggestionEntryJson[] suggestions)
        {
            return suggestions.OrderBy(x => x.DateSpecifiedByUser).ThenBy(x => x.DateRecorded).ToList();
        }

        /// <summary>
        /// The callers send the app's clock as "yyyy-MM-ddTHH:mm:ss", some with an hour offset after
        /// it; the entries' dates are on the same local clock, so the offset is left out.
        /// </summary>
        private static DateTime ReadDate(string overrideDate)
        {
            if (string.IsNullOrWhiteSpace(overrideDate))
                return DateTime.Now;
            return DateTime.ParseExact(overrideDate.Substring(0, 19), "yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static long ParseId(string id)
        {
            return long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0;
        }

        private static BasalEngineReturnHolder Holder(TitrationEngineResult result, int responseCode, string message)
        {
            return new BasalEngineReturnHolder { IsValidData = true, TitrationRulesEngineResult = result, ResponseCode = responseCode, Message = message };
        }

        private static BasalEngineReturnHolder NewSuggestion(Outcome outcome, TitrationEngineResult result)
        {
            var holder = Holder(result, RESPONSE_NEW_OR_UPDATED, "new dose suggestion");
            holder.IsNewDoseSuggestion = true;
            holder.DsValue = outcome.Value;
            holder.DsReason = (short)outcome.Reason;
            holder.DsBaseValue = outcome.BaseValue;
            holder.AdjInterval = outcome.Interval;
            holder.RelevantId = outcome.RelevantId;
            return holder;
        }

        private static string Invalid(string message)
        {
            return new BasalEngineReturnHolder { IsValidData = false, TitrationRulesEngineResult = TitrationEngineResult.INVALID_DATA, ResponseCode = RESPONSE_INVALID_DATA, Message = message }.ToJson();
        }
    }
}
