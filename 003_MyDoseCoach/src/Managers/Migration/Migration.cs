/*
 * Migration-side copies of the app's models, each adding the old primary key, a NewPK slot, old
 * foreign keys and raw millisecond dates. MigrationManager.MigrateDB saves each converted copy,
 * stores its saved Id in NewPK and uses PK and NewPK to rewrite later records' foreign keys. Date
 * methods move millisecond or UTC values into the user's time zone, and the Get methods copy the
 * result into a new base-model instance.
 */
using System;
using MyDoseCoach.Models;

namespace MyDoseCoach.Managers.Migration
{
    /// <summary>
    /// MigrateDB neither saves nor lists intervals whose FKCarePlanOld is null; titration entries
    /// pointing at one are matched to a saved interval by care plan and MinValue.
    /// </summary>
    public class MigAdjustmentInterval : AdjustmentIntervalEntry
    {
        public long PK { get; set; }
        public long NewPK { get; set; }
        public long? FKCarePlanOld { get; set; }


        public AdjustmentIntervalEntry GetAdjustmentIntervalEntry()
        {
            // CastAsClass copies only writable properties shared by name, so PK, NewPK and
            // FKCarePlanOld are dropped, and FKCarePlan is copied as it stands at call time.
            return MigrationManager.CastAsClass<AdjustmentIntervalEntry>(this);
        }
    }
    public class MigCarePlan : CarePlanEntity
    {
        public long PK { get; set; }
        public long NewPK { get; set; }

        public long? ActivationDateMs { get; set; }
        public long? DeactivationDateMs { get; set; }
        public long CreatedDateMs { get; set; }
        public long? PrescriptionDateMs { get; set; }
        public long ExpirationDateMs { get; set; }
        /// <summary>
        /// Matched case-insensitively to a system zone display name; null or no match falls back to
        /// the device's local zone.
        /// </summary>
        public string DateSpecifiedByUserTimeZone { get; set; }


        /// <summary>
        /// Android has the Dates in MilliSec, and they seem that they are in UTC
        /// </summary>
        public void FixDataAndroid()
        {
            // Counts are taken as milliseconds since 1970-01-01 UTC, so 86,400,000 becomes
            // 1970-01-02 00:00 UTC, then 1970-01-01 19:00 in a UTC−5 zone; null counts give null,
            // and the non-nullable Created and Expiration counts make their casts hold.
            ActivationDate = MigrationManager.GetDateTimeSpecifiedByUser(ActivationDateMs, DateSpecifiedByUserTimeZone);
            DeactivationDate = MigrationManager.GetDateTimeSpecifiedByUser(DeactivationDateMs, DateSpecifiedByUserTimeZone);
            CreatedDate = (DateTime)MigrationManager.GetDateTimeSpecifiedByUser(CreatedDateMs, DateSpecifiedByUserTimeZone);
            PrescriptionDate = MigrationManager.GetDateTimeSpecifiedByUser(PrescriptionDateMs, DateSpecifiedByUserTimeZone);
            ExpirationDate = (DateTime)MigrationManager.GetDateTimeSpecifiedByUser(ExpirationDateMs, DateSpecifiedByUserTimeZone);
        }


        /// <summary>
        /// ios has the dates in UTC as in Row Data then these functions adjust it
        /// </summary>
        public void FixDataiOS()
        {
            // Existing values are taken as UTC and shifted, so a second call would shift them
            // again.
            ActivationDate = MigrationManager.GetDateTimeSpecifiedByUser(ActivationDate, DateSpecifiedByUserTimeZone);
            DeactivationDate = MigrationManager.GetDateTimeSpecifiedByUser(DeactivationDate, DateSpecifiedByUserTimeZone);

            CreatedDate = (DateTime)MigrationManager.GetDateTimeSpecifiedByUser(CreatedDate, DateSpecifiedByUserTimeZone);
            PrescriptionDate = MigrationManager.GetDateTimeSpecifiedByUser(PrescriptionDate, DateSpecifiedByUserTimeZone);
            ExpirationDate = (DateTime)MigrationManager.GetDateTimeSpecifiedByUser(ExpirationDate, DateSpecifiedByUserTimeZone);
            // A repeat call would also find no "2" or "3" left and set median and inactive.
            if (BglCalculation == "2")
                BglCalculation = "mean";
            else
                BglCalculation = "median";


            // Anything other than "2" or "3", null included, becomes inactive.
            if (Status == "2")
                Status = Database.DataSource.CarePlanStatus.active.ToString();
            else if (Status == "3")
                Status = Database.DataSource.CarePlanStatus.pending.ToString();
            else
                Status = Database.DataSource.CarePlanStatus.inactive.ToString();
        }

        public CarePlanEntity GetCarePlanEntity()
        {
            return MigrationManager.CastAsClass<CarePlanEntity>(this);
        }
    }
    /// <summary>
    /// MigrateDB throws when the default struct Equals, which compares every field, finds a
    /// difference between the old and new totals, including an exact double mismatch.
    /// </summary>
    public struct DataIntegrity
    {
        public double TotalBG { get; set; }

        public double TotalInsulin { get; set; }

        public double TotalDoseSuggestion { get; set; }
        public string PatientExternalId { get; set; }
        public string CarePlanId { get; set; }
        public override int GetHashCode() => ToString().GetHashCode();


        public override string ToString()
        {
            return $"{nameof(PatientExternalId)}={PatientExternalId}" +
                $"{Environment.NewLine}\n                      " +
                $"{nameof(CarePlanId)}={CarePlanId}" +
                $"{Environment.NewLine}\n                      " +
                $"{nameof(TotalBG)}={TotalBG}" +
                $"{Environment.NewLine}\n                      " +
                $"{nameof(TotalInsulin)}={TotalInsulin}" +
                $"{Environment.NewLine}\n                      " +
                $"{nameof(TotalDoseSuggestion)}={TotalDoseSuggestion}";
        }
    }
    public class MigDateVerification : DateVerificationEntry
    {
        public long LocalDateMs { get; set; }
        public long LocalizedDateMs { get; set; }
        public long RemoteDateMs { get; set; }


        public void SetDates()
        {
            // These go to device local time rather than a user zone; the non-nullable counts make
            // the casts hold.
            LocalDate = (DateTime)MigrationManager.GetDateTimeLocal(LocalDateMs);
            LocalizedDate = (DateTime)MigrationManager.GetDateTimeLocal(LocalizedDateMs);
            RemoteDate = (DateTime)MigrationManager.GetDateTimeLocal(RemoteDateMs);
        }

        public DateVerificationEntry GetDateVerificationEntry()
        {
            return MigrationManager.CastAsClass<DateVerificationEntry>(this);
        }
    }
    public class MigPatient : PatientEntry
    {
        public long PK { get; set; }
        public long NewPK { get; set; }

        public PatientEntry GetPatientEntry() { return MigrationManager.CastAsClass<PatientEntry>(this); }
    }
    /// <summary>
    /// MigrateDB throws if no migrated care plan has FKCarePlanOld as its PK.
    /// </summary>
    public class MigTitrationEntry : TitrationEntry
    {
        public long PK { get; set; }
        public long NewPK { get; set; }
        public long FKCarePlanOld { get; set; }
        public long? FKAdjustmentIntervalOld { get; set; }
        public long DateRecordedMs { get; set; }
        public long DateSpecifiedByUserMs { get; set; }
        public long? DateSynchronizedMs { get; set; }
        public long? DoseSuggestionConfirmedMs { get; set; }


        public void SetDates()
        {
            // Only the two nullable counts can yield null dates.
            DateRecorded = (DateTime)MigrationManager.GetDateTimeSpecifiedByUser(DateRecordedMs, DateSpecifiedByUserTimezone);
            DateSpecifiedByUser = (DateTime)MigrationManager.GetDateTimeSpecifiedByUser(DateSpecifiedByUserMs, DateSpecifiedByUserTimezone);
            DateSynchronized = MigrationManager.GetDateTimeSpecifiedByUser(DateSynchronizedMs, DateSpecifiedByUserTimezone);
            DoseSuggestionConfirmed = MigrationManager.GetDateTimeSpecifiedByUser(DoseSuggestionConfirmedMs, DateSpecifiedByUserTimezone);
        }
        public void SetDateiOS()
        {
            // Takes existing values as UTC, so running it twice shifts the dates twice.
            DateRecorded = (DateTime)MigrationManager.GetDateTimeSpecifiedByUser(DateRecorded, DateSpecifiedByUserTimezone);
            DateSpecifiedByUser = (DateTime)MigrationManager.GetDateTimeSpecifiedByUser(DateSpecifiedByUser, DateSpecifiedByUserTimezone);

            DateSynchronized = MigrationManager.GetDateTimeSpecifiedByUser(DateSynchronized, DateSpecifiedByUserTimezone);
            DoseSuggestionConfirmed = MigrationManager.GetDateTimeSpecifiedByUser(DoseSuggestionConfirmed, DateSpecifiedByUserTimezone);
        }

        public TitrationEntry GetTitrationEntry() { return MigrationManager.CastAsClass<TitrationEntry>(this); }
    }
}
