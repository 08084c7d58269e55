using SQLite;

namespace MyDoseCoach.Models
{
    /// <summary>
    /// One blood glucose range of a care plan: from MinValue up to the next interval's MinValue,
    /// the dose changes by DoseChange, applied as ChangeMethod says.
    /// </summary>
    [Table("AdjustmentInterval")]
    public class AdjustmentIntervalEntry : BaseDbModel
    {
        [Column("FKCarePlan")]
        public long FKCarePlan { get; set; }

        [Column("MinValue")]
        public int MinValue { get; set; }

        [Column("DoseChange")]
        public int DoseChange { get; set; }

        [Column("ChangeMethod")]
        public string ChangeMethod { get; set; }
    }
}
