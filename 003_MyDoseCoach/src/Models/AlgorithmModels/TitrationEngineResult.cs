/*
 * Outcome categories a titration engine run can report.
 */
using MyDoseCoach.Utils;
using Newtonsoft.Json;

namespace MyDoseCoach.Models.AlgorithmModels
{
    public enum TitrationEngineResult
    {
        COLLECT_DATA,
        CONFIRM_CURRENT_DOSE,
        INVALID_DATA
    }
}
