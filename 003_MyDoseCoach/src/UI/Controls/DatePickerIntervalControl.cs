using MyDoseCoach.Managers;
using MyDoseCoach.Models;
using MyDoseCoach.Utils;
using System;
using System.Linq;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    //this can be used for datepickers with min and max date (insulin, fbg or lbg datetime selection in-app)
    public class DatePickerIntervalControl : DateTimePicker
    {
        private Interval _Interval;

        public DatePickerIntervalControl()
        {
        }

        public void Initialize(DateTime defaultDateTime, RecordType type)
        {
            // Computed before MaximumDate and MinimumDate are set, since DateChanged reads it to
            // clamp times once the date is set.
            _Interval = GetInterval(type);
            // If the window opened today, the latest selectable date is the start itself;
            // otherwise the end bounds the date.
            MaximumDate = App.Now.Date == _Interval.Start.Date ? _Interval.Start : _Interval.End;
            MinimumDate = _Interval.Start;
            DateTime = defaultDateTime;
        }

        internal override void DateChanged()
        {
            base.DateChanged();

            // Before Initialize runs no window exists, so times stay unconstrained.
            if (_Interval == null) { return; }
            // Null bound means the time is unconstrained. For a window spanning more than one
            // date, the start date keeps only the minimum time, the end date only the maximum, and
            // the dates between take any time.
            TimeSpan? start = _Interval.Start.TimeOfDay, end = _Interval.End.TimeOfDay;
            if (_Interval.Start.Date != _Interval.End.Date)
            {
                if (Date.Date != _Interval.End.Date) { end = null; }
                if (Date.Date != _Interval.Start.Date) { start = null; }
            }
            MaximumTime = end;
            MinimumTime = start;
        }

        private Interval GetInterval(RecordType type)
        {
            CarePlanEntity currentCarePlan = App.MDCDatabase.GetLastActiveCarePlan();
            DateTime now = App.Now;
            switch (type)
            {
                case RecordType.FBG:
                    // the UDT is defined as a time window, which could extend past the current time...
                    TitrationEntry lastDose = App.MDCDatabase.GetLastDose();
                    Interval mostRecentUDT = CarePlanManager.MostRecentEndedUDTWindow(now);
                    DateTime twoWeeksAgo = CarePlanManager.CalendarDateWindowStart(now);

                    // the start time of the interval - find the most recent of the lbg, lft, lct (time of last dose),
                    //      activation date of care plan, or start of calendar date window
                    DateTime? start = new DateTime?[] { lastDose?.DateSpecifiedByUser, mostRecentUDT.End, currentCarePlan?.ActivationDate, twoWeeksAgo }.Max();
                    Interval range = new Interval(start.Value, now);
                    // A start later than now collapses to an empty window at now rather than an
                    // inverted one.
                    if (range.Start > range.End) { range.Start = range.End; }
                    return range;
                case RecordType.INSULIN:
                    // the UDT is defined as a time window, which could extend past the current time...
                    Interval udtWindow = CarePlanManager.GetDailyDoseTimeInterval(now);
                    TitrationEntry lastFasting = App.MDCDatabase.GetLastFBG();

                    // the start time of the interval - find the most recent of the lbg, lft, lct (time of fasting FBG reading),
                    //      activation date of care plan, or start time of daily dose window
                    DateTime? startTime = new DateTime?[] { lastFasting?.DateSpecifiedByUser, currentCarePlan?.ActivationDate, udtWindow.Start }.Max();
                    udtWindow.Start = startTime.Value;
                    // The dose window may run past the current time, so the end is capped at now.
                    udtWindow.End = new DateTime[] { now, udtWindow.End }.Min();

                    if (udtWindow.Start > udtWindow.End) { udtWindow.Start = udtWindow.End; }
                    return udtWindow;
                case RecordType.LBG:
                    // Later readings may be logged up to 360 days back.
                    return new Interval(now.AddDays(-360), now);
                default:
                    // Unlisted types allow only the current instant.
                    return new Interval(now, now);
            }
        }

        public enum RecordType
        {
            INSULIN, FBG, LBG
        }
    }
}
