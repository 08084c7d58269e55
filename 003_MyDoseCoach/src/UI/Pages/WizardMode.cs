/*
 * Contexts in which the wizard runs: first run, settings, care-plan update.
 */
using Xamarin.Forms;

namespace MyDoseCoach.UI.Pages
{
    public enum WizardMode
    {
        FIRSTRUN,
        SETTINGS,
        UPDATECAREPLAN
    }
}
