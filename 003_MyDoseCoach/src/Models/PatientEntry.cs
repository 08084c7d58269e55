/*
 * Maps one row of the Patient table through sqlite-net. Every column, including Dob and Pin, is a
 * plain string, so any parsing, formatting or checking of these values happens outside this class.
 */
using SQLite;

namespace MyDoseCoach.Models
{
    [Table("Patient")]
    public class PatientEntry : BaseDbModel
    {
        [Column("Dob")]
        public string Dob { get; set; }

        [Column("Email")]
        public string Email { get; set; }

        [Column("ExternalId")]
        public string ExternalId { get; set; }

        [Column("FirstName")]
        public string FirstName { get; set; }

        [Column("Gender")]
        public string Gender { get; set; }

        [Column("LastName")]
        public string LastName { get; set; }

        [Column("MrnNumber")]
        public string MrnNumber { get; set; }

        [Column("Phone")]
        public string Phone { get; set; }

        [Column("Pin")]
        public string Pin { get; set; }
    }
}
