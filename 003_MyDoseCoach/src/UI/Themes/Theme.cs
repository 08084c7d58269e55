using MyDoseCoach.Managers.Database;
using MyDoseCoach.UI.Themes.Soliqua;
using MyDoseCoach.UI.Themes.Generic;
using MyDoseCoach.UI.Themes.Lantus;
using MyDoseCoach.UI.Themes.Toujeo;
namespace MyDoseCoach.UI.Themes
{
    /// <summary>
    /// Numbered by order from Generic 0 to Toujeo 4. Appending new members keeps existing numbers.
    /// </summary>
    public enum Theme
    {
        Generic,
        Soliqua,
        Lantus,
        Neutral,
        Toujeo
    }
}
