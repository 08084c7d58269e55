/*
 * A Frame subclass holding a zero-based Index and a WParent reference, both settable only within
 * the assembly.
 */
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    public class WizardStep : Frame
    {
        public enum WizardStatus { ToDo, Selected, Done }

        /// <summary>
        /// Index 0 based
        /// </summary>
        public int Index { get; internal set; }
        public WizardSteps WParent { get; internal set; }

        public WizardStep() { }
    }
}
