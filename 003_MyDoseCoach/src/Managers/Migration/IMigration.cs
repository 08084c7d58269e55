/*
 * Asynchronous reader for data to migrate. It answers whether migration is needed, returns typed
 * preference values by name, and supplies the patient, care plans, titration-related entries and
 * the data-integrity record.
 */
using System.Threading.Tasks;

namespace MyDoseCoach.Managers.Migration
{
    public interface IMigration
    {
        Task<bool> NeedToMigrate();
        Task<string> GetPreferenceString(string name);
        Task<bool> GetPreferenceBool(string name);
        Task<long> GetPreferenceLong(string name);
        Task<MigPatient> GetPatient();
        Task<MigCarePlan[]> GetCarePlans();
        Task<MigDateVerification[]> GetDateVerificationEntries();
        Task<MigAdjustmentInterval[]> GetAdjustmentInterval();
        Task<MigTitrationEntry[]> GetTitrationEntry();
        Task<DataIntegrity> GetDataIntegrity();
    }
}
