/*
 * Unit tests of the basal titration engine, called through ITitrationEngine. Plan builds a
 * care-plan JSON with an optional change, and Fbg, Ds and Dose build readings, suggestions and
 * doses. Run serializes these inputs, calls RunBasalFlexAdherence at a chosen time and parses the
 * result into BasalEngineReturnHolder. Each test places its inputs at days and hours counted from
 * Day0 and checks the response code, result kind, suggested value and reason code. IsDoseSafe and
 * CalculateAdherenceDoseSuggestion are called directly, with their results checked as strings or
 * parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyDoseCoach.Droid.TitrationEngine;
using MyDoseCoach.Models;
using MyDoseCoach.Models.AlgorithmModels;
using MyDoseCoach.TitrationEngine;
using Xunit;

namespace MyDoseCoach.Tests
{
    /// <summary>
    /// The titration engine's rules, called through ITitrationEngine with JSON made by the app's
    /// own model classes. The plan: dose at 20:00, 2 of 3 days, mean, start 10 units, hypo under
    /// 70, intervals 0 → -2, 100 → 0, 131 → +2 units, at most 80 units and 4 up/down a week.
    /// Day 0 20:05 is when the baseline suggestion (10 units) was confirmed.
    /// </summary>
    public class TitrationEngineTests
    {
        // Reason codes of Utils/Enums/SuggestedDoseReasons.cs.
        const int Hypo = 0, High = 1, Low = 2, Normal = 3, NonAdherent = 4, NewCarePlan = 5, NewBaselineIncrease = 7, UnsafeNonAdherent = 9, OffLabel = 10;

        /// <summary>
        /// Day0 is at midnight, so every time in the tests is a day and hour offset from it.
        /// </summary>
        static readonly DateTime Day0 = new DateTime(2021, 2, 1);
        /// <summary>
        /// xUnit makes a new test-class instance for each test, so each test gets a fresh engine.
        /// </summary>
        readonly ITitrationEngine engine = new BasalFlexEngine();

        /// <summary>
        /// For example, At(3, 20) is day 3 at 20:00, and At(0, 20, 5) is day 0 at 20:05.
        /// </summary>
        static DateTime At(int day, int hour, int minute = 0) => Day0.AddDays(day).AddHours(hour).AddMinutes(minute);

        /// <summary>
        /// The optional change runs after the defaults are set. The method argument applies to all
        /// three intervals, and "percent" turns the top interval into +10.
        /// </summary>
        static string Plan(Action<CarePlanEntity> change = null, string method = "units")
        {
            // DailyDoseTime 20*3600 = 72000 seconds, which is 20:00. DailyReadingTime 8*3600 is
            // 08:00.
            var cp = new CarePlanEntity
            {
                PlanID = "cp1", Status = "active", ActivationDate = At(0, 19), BglCalculation = "mean", HypoBGThreshold = 70,
                BgUOM = "mg/dL", DoseUOM = "units", DailyDoseTime = 20 * 3600, DailyReadingTime = 8 * 3600,
                TitrationDays = 3, TitrationPairs = 2, StartingDose = 10, MaxDose = 80, MaxDoseIncPerWeek = 4, MaxDoseDecPerWeek = 4
            };
            // A null change leaves the default plan as it is.
            change?.Invoke(cp);
            var intervals = new List<AdjustmentIntervalEntry>
            {
                new AdjustmentIntervalEntry { MinValue = 0, DoseChange = -2, ChangeMethod = method },
                new AdjustmentIntervalEntry { MinValue = 100, DoseChange = 0, ChangeMethod = method },
                new AdjustmentIntervalEntry { MinValue = 131, DoseChange = method == "percent" ? 10 : 2, ChangeMethod = method }
            };
            return new CarePlanJson(cp, intervals).ToJson();
        }

        /// <summary>
        /// The reading is taken at 08:00 on the given day. Its hypo flag follows the plan's
        /// threshold of 70, so 60 is hypo and 70 is not.
        /// </summary>
        static BloodGlucoseEntryJson Fbg(string id, int day, int value, bool accounted = false) => new BloodGlucoseEntryJson
        {
            Id = id, Value = value, DateRecorded = At(day, 8), DateSpecifiedByUser = At(day, 8), UnitOfMeasurement = "mg/dL",
            BgFasting = true, BgHypoglycemic = value < 70, BgAccountedFor = accounted, CarePlanId = "cp1"
        };

        /// <summary>
        /// A null confirmed date makes the suggestion unconfirmed. baseValue is the dose the change
        /// was computed from.
        /// </summary>
        static DoseSuggestionEntryJson Ds(string id, int value, int reason, DateTime made, DateTime? confirmed, int baseValue) => new DoseSuggestionEntryJson
        {
            Id = id, Value = value, DateRecorded = made, DateSpecifiedByUser = made, UnitOfMeasurement = "units",
            DoseSuggestionReason = reason, DoseSuggestionBaseValue = baseValue, DoseSuggestionConfirmed = confirmed, CarePlanId = "cp1"
        };

        /// <summary>
        /// ExpectedDose is always 10. The tests pass safety: 2 to mark a dose as unsafe.
        /// </summary>
        static DoseEntryJson Dose(string id, DateTime at, int value, int safety = 0, bool newBaseline = false) => new DoseEntryJson
        {
            Id = id, Value = value, DateRecorded = at, DateSpecifiedByUser = at, UnitOfMeasurement = "units",
            ExpectedDose = 10, DoseSafety = safety, DoseStartedNewBaseline = newBaseline, CarePlanId = "cp1"
        };

        /// <summary>
        /// This is the baseline suggestion of 10 units, made at 20:00 and confirmed at 20:05 on day
        /// 0.
        /// </summary>
        static readonly DoseSuggestionEntryJson Baseline = Ds("1", 10, NewCarePlan, At(0, 20), At(0, 20, 5), 10);

        BasalEngineReturnHolder Run(string plan, DateTime now, DoseSuggestionEntryJson[] dss, BloodGlucoseEntryJson[] fbgs, params DoseEntryJson[] doses)
        {
            // The engine receives all suggestions and, as a separate argument, the confirmed ones
            // only.
            var confirmed = dss.Where(x => x.DoseSuggestionConfirmed.HasValue).ToArray();
            // The time is formatted without a zone offset.
            return BasalEngineReturnHolder.FromJson(engine.RunBasalFlexAdherence(plan, dss.ToJson(), doses.ToJson(), fbgs.ToJson(), confirmed.ToJson(), now.ToString("yyyy-MM-ddTHH:mm:ss"), false));
        }

        /// <summary>
        /// Readings become one fasting reading per day starting on day 1, with ids 10, 11 and so
        /// on. For example, (150, 170) gives readings on days 1 and 2, and the engine runs at day 3
        /// at 20:00.
        /// </summary>
        BasalEngineReturnHolder RunDay3(string plan, params int[] readings) =>
            Run(plan, At(3, 20), new[] { Baseline }, readings.Select((v, i) => Fbg((10 + i).ToString(), i + 1, v)).ToArray());

        /// <summary>
        /// The check runs at day 5 at 20:00. A null modifying dose means a new dose is being
        /// checked.
        /// </summary>
        string Safety(int dose, DoseSuggestionEntryJson adherent, DoseEntryJson modifying, params DoseEntryJson[] doses) =>
            engine.IsDoseSafe(dose.ToString(), modifying?.ToJson(), adherent.ToJson(), Plan(), new[] { adherent }.ToJson(), doses.ToJson(), At(5, 20).ToString("yyyy-MM-ddTHH:mm:ss"));

        [Fact]
        public void NewCarePlanStartsAtStartingDose()
        {
            // With no suggestions, the engine makes the initial one at the starting dose.
            var result = Run(Plan(), At(0, 20), new DoseSuggestionEntryJson[0], new BloodGlucoseEntryJson[0]);
            Assert.Equal((200, true, 10, NewCarePlan), (result.ResponseCode, result.IsNewDoseSuggestion, result.DsValue, (int)result.DsReason));
            Assert.True(result.IsInitialDoseSuggestion);
        }

        [Fact]
        public void CollectsDataBeforeLastDayAndAsksToConfirmAnUnconfirmedSuggestion()
        {
            // At day 2 the titration window is still open, so even two readings give 204
            // COLLECT_DATA.
            var collect = Run(Plan(), At(2, 20), new[] { Baseline }, new[] { Fbg("10", 1, 150), Fbg("11", 2, 170) });
            Assert.Equal((204, TitrationEngineResult.COLLECT_DATA), (collect.ResponseCode, collect.TitrationRulesEngineResult));

            var unconfirmed = Ds("1", 10, NewCarePlan, At(0, 20), null, 10);
            // An unconfirmed baseline leads to CONFIRM_CURRENT_DOSE instead of a new suggestion.
            var confirm = Run(Plan(), At(2, 20), new[] { unconfirmed }, new BloodGlucoseEntryJson[0]);
            Assert.Equal((204, TitrationEngineResult.CONFIRM_CURRENT_DOSE), (confirm.ResponseCode, confirm.TitrationRulesEngineResult));
        }

        [Fact]
        public void HighMeanRaisesDoseByItsInterval()
        {
            var result = RunDay3(Plan(), 150, 170); // mean 160 → interval 131 → +2
            Assert.Equal((200, TitrationEngineResult.CONFIRM_CURRENT_DOSE, 12, High), (result.ResponseCode, result.TitrationRulesEngineResult, result.DsValue, (int)result.DsReason));
            // The base value is the confirmed dose of 10 that the +2 was added to.
            Assert.Equal((131, 10.0), (result.AdjInterval.MinValue, result.DsBaseValue));
        }

        [Fact]
        public void LowMedianLowersDose()
        {
            // median 95 → interval 0 → -2 (the mean, 128.3, would have kept the dose)
            var result = RunDay3(Plan(cp => cp.BglCalculation = "median"), 90, 95, 200);
            Assert.Equal((8, Low, 0), (result.DsValue, (int)result.DsReason, result.AdjInterval.MinValue));
        }

        [Fact]
        public void InRangeMeanKeepsDose()
        {
            // The mean is 115, which falls in interval 100 (change 0), so the dose stays at 10.
            var result = RunDay3(Plan(), 110, 120);
            Assert.Equal((200, 10, Normal), (result.ResponseCode, result.DsValue, (int)result.DsReason));
        }

        [Fact]
        public void PercentChangeMethodChangesByPercentOfBase()
        {
            var baseline30 = Ds("1", 30, NewCarePlan, At(0, 20), At(0, 20, 5), 30);
            // The mean of 160 falls in interval 131, and +10% of 30 is 3, giving 33.
            var result = Run(Plan(method: "percent"), At(3, 20), new[] { baseline30 }, new[] { Fbg("10", 1, 150), Fbg("11", 2, 170) });
            Assert.Equal((33, High), (result.DsValue, (int)result.DsReason));
        }

        [Fact]
        public void TooFewReadingsWaitOutTheLastDayThenKeepDoseAsNonAdherent()
        {
            var fbgs = new[] { Fbg("10", 1, 150) };
            // One reading of the two required, so on day 3 the engine still collects data.
            Assert.Equal(TitrationEngineResult.COLLECT_DATA, Run(Plan(), At(3, 20), new[] { Baseline }, fbgs).TitrationRulesEngineResult);

            // On day 4 the window is over, and the dose stays at 10 with reason NonAdherent.
            var result = Run(Plan(), At(4, 20), new[] { Baseline }, fbgs);
            Assert.Equal((200, 10, NonAdherent), (result.ResponseCode, result.DsValue, (int)result.DsReason));

            // An earlier dose with safety 2 changes the reason to UnsafeNonAdherent.
            var afterUnsafeDose = Run(Plan(), At(4, 20), new[] { Baseline }, fbgs, Dose("20", At(1, 20), 30, safety: 2));
            Assert.Equal(UnsafeNonAdherent, afterUnsafeDose.DsReason);
        }

        [Fact]
        public void HypoReadingLowersDoseAtOnceUntilAccountedFor()
        {
            // A reading of 60 on day 1 lowers the dose at once by interval 0's -2, giving 8.
            // RelevantId is the reading's id as a long.
            var result = Run(Plan(), At(1, 20), new[] { Baseline }, new[] { Fbg("10", 1, 60) });
            Assert.Equal((200, 8, Hypo, 10L), (result.ResponseCode, result.DsValue, (int)result.DsReason, result.RelevantId));
            Assert.True(result.ShouldSetHypoEventsAccountedFor);

            // Once the hypo reading is marked accounted for, nothing is suggested (204).
            var accounted = Run(Plan(), At(1, 20), new[] { Baseline }, new[] { Fbg("10", 1, 60, accounted: true) });
            Assert.Equal(204, accounted.ResponseCode);
        }

        [Fact]
        public void MaximumDoseAndWeeklyIncreaseCapBoundTheChange()
        {
            // MaxDose 11 clamps the computed 12 down to 11.
            Assert.Equal(11, RunDay3(Plan(cp => cp.MaxDose = 11), 150, 170).DsValue);

            // +2 already confirmed this week (8 → 10) leaves 1 of a weekly cap of 3
            var raised = Ds("1", 10, High, At(0, 20), At(0, 20, 5), 8);
            var result = Run(Plan(cp => cp.MaxDoseIncPerWeek = 3), At(3, 20), new[] { raised }, new[] { Fbg("10", 1, 150), Fbg("11", 2, 170) });
            Assert.Equal((11, High), (result.DsValue, (int)result.DsReason));
        }

        [Fact]
        public void DoseAboveMaxThresholdIsOffLabel()
        {
            // MaxDoseThreshold does not clamp the dose: 12 is still suggested but flagged
            // OffLabel.
            var result = RunDay3(Plan(cp => cp.MaxDoseThreshold = 11), 150, 170);
            Assert.Equal((200, 12, OffLabel), (result.ResponseCode, result.DsValue, (int)result.DsReason));
        }

        [Fact]
        public void DoseMarkedNewBaselineBecomesConfirmedSuggestion()
        {
            // The dose of 14 at day 1 20:10 starts a new baseline. It becomes an auto-confirmed
            // suggestion, confirmed by dose id 20 at the dose's time, while the engine still
            // collects data.
            var result = Run(Plan(), At(1, 20), new[] { Baseline }, new BloodGlucoseEntryJson[0], Dose("20", At(1, 20, 10), 14, newBaseline: true));
            Assert.Equal((200, TitrationEngineResult.COLLECT_DATA, 14, NewBaselineIncrease), (result.ResponseCode, result.TitrationRulesEngineResult, result.DsValue, (int)result.DsReason));
            Assert.Equal((true, 20L, At(1, 20, 10)), (result.Confirmation.AutoConfirmed, result.Confirmation.ConfirmedById.Value, result.Confirmation.ConfirmedDate.Value));
        }

        [Fact]
        public void UnconfirmedSuggestionIsUpdatedWhenItsReadingsChange()
        {
            // computed as 12 from 150/170; the readings now say 110/120
            var current = Ds("2", 12, High, At(3, 20), null, 10);
            // The rerun an hour later finds a mean of 115. It updates suggestion 2 to 10 Normal in
            // place instead of making a new suggestion.
            var result = Run(Plan(), At(3, 21), new[] { Baseline, current }, new[] { Fbg("10", 1, 110), Fbg("11", 2, 120) });
            Assert.Equal((200, false, 10, Normal), (result.ResponseCode, result.IsNewDoseSuggestion, result.DsToUpdate.Value, result.DsToUpdate.DoseSuggestionReason));
            Assert.Equal("2", result.DsToUpdate.Id);
        }

        [Fact]
        public void IsDoseSafeCodes()
        {
            // This adherent suggestion is 10, raised from 8, so a further +2 (to 12) fits the
            // weekly cap of 4 and returns "0".
            var adherent = Ds("1", 10, High, At(0, 20), At(0, 20, 5), 8);
            Assert.Equal("0", Safety(12, adherent, null));
            // A dose that started a new baseline changes the code to "1".
            Assert.Equal("1", Safety(12, adherent, null, Dose("20", At(2, 20), 13, newBaseline: true)));
            Assert.Equal("2", Safety(20, adherent, null)); // 10 over the suggestion, cap 4
            Assert.Equal("2", Safety(81, Ds("1", 80, High, At(0, 20), At(0, 20, 5), 78), null)); // over maximumDose
            var unsafeDose = Dose("20", At(2, 20), 20, safety: 2);
            // An earlier unsafe dose gives "3".
            Assert.Equal("3", Safety(20, adherent, null, unsafeDose));
            Assert.Equal("2", Safety(20, adherent, unsafeDose, unsafeDose)); // the dose being modified does not count
        }

        [Fact]
        public void CalculateAdherenceDoseSuggestionNeedsOnlyEnoughReadings()
        {
            // This local function formats the time with a "zz" offset, at 09:00 on day 2, before
            // the window would end.
            string Calculate(params BloodGlucoseEntryJson[] fbgs) =>
                engine.CalculateAdherenceDoseSuggestion(fbgs.ToJson(), Plan(), new[] { Baseline }.ToJson(), At(2, 9).ToString("yyyy-MM-ddTHH:mm:sszz"));

            var result = BasalEngineReturnHolder.FromJson(Calculate(Fbg("10", 1, 150), Fbg("11", 2, 170)));
            Assert.Equal((200, true, 12, High), (result.ResponseCode, result.IsNewDoseSuggestion, result.DsValue, (int)result.DsReason));
            // A single reading is not enough, so the result is 204.
            Assert.Equal(204, BasalEngineReturnHolder.FromJson(Calculate(Fbg("10", 1, 150))).ResponseCode);
        }

        [Fact]
        public void InactivePlanIsInvalidData()
        {
            // A plan whose status is not active is rejected as INVALID_DATA.
            var result = Run(Plan(cp => cp.Status = "inactive"), At(3, 20), new[] { Baseline }, new BloodGlucoseEntryJson[0]);
            Assert.Equal((false, TitrationEngineResult.INVALID_DATA), (result.IsValidData, result.TitrationRulesEngineResult));
        }
    }
}
