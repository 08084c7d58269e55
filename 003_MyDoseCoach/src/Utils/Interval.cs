/*
 * A start and end time pair; Contains excludes both ends, so a date equal to Start or End counts
 * as outside.
 */
using MyDoseCoach.Models;
using System;

namespace MyDoseCoach.Utils
{
    public class Interval
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        public Interval(DateTime start, DateTime end)
        {
            this.Start = start;
            this.End = end;
        }

        public bool Contains(DateTime date)
        {
            return date > Start && date < End;
        }
    }
}
