/*
 * Stores one row per date check, keeping a local, a localized and a remote DateTime side by side,
 * with an int delta recorded for the first two.
 */
using System;
using SQLite;

namespace MyDoseCoach.Models
{
    [Table("DateVerificationEntry")]
    public class DateVerificationEntry : BaseDbModel
    {
        [Column("LocalDate")]
        public DateTime LocalDate { get; set; }

        [Column("LocalDelta")]
        public int LocalDelta { get; set; }

        [Column("LocalizedDate")]
        public DateTime LocalizedDate { get; set; }

        [Column("LocalizedDelta")]
        public int LocalizedDelta { get; set; }

        [Column("RemoteDate")]
        public DateTime RemoteDate { get; set; }
    }
}
