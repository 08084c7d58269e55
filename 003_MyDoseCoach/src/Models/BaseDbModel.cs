using SQLite;

namespace MyDoseCoach.Models
{
    /// <summary>
    /// Base of every table row. Id is 0 until the row is first inserted, which is what IsNew
    /// tells the save methods.
    /// </summary>
    public abstract class BaseDbModel
    {
        [PrimaryKey, AutoIncrement]
        [Column("Id")]
        public long Id { get; set; }

        [Ignore]
        public bool IsNew => Id == 0;
    }
}
