/*
 * Titration engine entry points that take every input as a string, including care plan,
 * suggestions, doses, glucose readings and override date, and return a string. The three calls are
 * a full adherence run, a safety check on one dose, and an adherence-based dose suggestion.
 */
using MyDoseCoach.Models.AlgorithmModels;
using MyDoseCoach.Utils;
using Newtonsoft.Json;

namespace MyDoseCoach.TitrationEngine
{
    public interface ITitrationEngine
    {
        string RunBasalFlexAdherence(string careplan, string allDoseSuggestions, string allDoses, string allFbgs, string allConfirmedDoseSuggestions, string overrideDate, bool enableLogging);
        string IsDoseSafe(string doseToBeChecked, string modifyingDoseString, string mostRecentAdherentDoseSuggestionString, string carePlan, string allDoseSuggestions, string allDoses, string overrideDate);
        string CalculateAdherenceDoseSuggestion(string adherentFBGs, string careplan, string allDoseSuggestions, string overrideDate);
    }
}
