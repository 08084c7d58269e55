/*
 * Stores one setting in the Settings table as a name and value pair, with the value kept as text.
 */
using SQLite;

namespace MyDoseCoach.Models
{
    [Table("Settings")]
    public class SettingEntry : BaseDbModel
    {
        [Column("SettingName")]
        public string SettingName { get; set; }

        [Column("Value")]
        public string Value { get; set; }
    }
}
