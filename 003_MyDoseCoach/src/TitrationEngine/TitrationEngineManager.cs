/*
 * Forwards each titration call unchanged to the platform-specific ITitrationEngine obtained from
 * the Xamarin.Forms DependencyService. It logs the engine's string result under "RESULT" with the
 * method name and returns that same string. Inputs and outputs are all serialized strings, and
 * this class neither parses nor validates them.
 */
using MyDoseCoach.Utils;

namespace MyDoseCoach.TitrationEngine
{
    public class TitrationEngineManager : ITitrationEngine
    {
        private readonly ITitrationEngine platformEngine;
        /// <summary>
        /// The platform engine is resolved once, at construction, and the same instance is used for
        /// every call.
        /// </summary>
        public TitrationEngineManager() { platformEngine = Xamarin.Forms.DependencyService.Get<ITitrationEngine>(); }
        public string RunBasalFlexAdherence(string carePlan, string allDoseSuggestions, string allDoses, string allFBGs, string allConfirmedDoseSuggestions, string overrideDate, bool enableLogging)
        {
            string retVal = platformEngine.RunBasalFlexAdherence(carePlan, allDoseSuggestions, allDoses, allFBGs, allConfirmedDoseSuggestions, overrideDate, enableLogging);
            Logger.LogInformation("RESULT", "RunBasalFlexAdherence", retVal);
            return retVal;
        }

        public string IsDoseSafe(string doseToBeChecked, string modifyingDoseString, string mostRecentAdherentDoseSuggestionString, string carePlan, string allDoseSuggestions, string allDoses, string overrideDate)
        {
            string retVal = platformEngine.IsDoseSafe(doseToBeChecked, modifyingDoseString, mostRecentAdherentDoseSuggestionString, carePlan, allDoseSuggestions, allDoses, overrideDate);
            Logger.LogInformation("RESULT", "IsDoseSafe", retVal);
            return retVal;
        }

        public string CalculateAdherenceDoseSuggestion(string adherentFBGs, string careplan, string allDoseSuggestions, string overrideDate)
        {
            string retVal = platformEngine.CalculateAdherenceDoseSuggestion(adherentFBGs, careplan, allDoseSuggestions, overrideDate);
            Logger.LogInformation("RESULT", nameof(CalculateAdherenceDoseSuggestion), retVal);
            return retVal;
        }
    }
}
