/*
 * Named visual themes the UI can choose between.
 */
using MyDoseCoach.Managers.Database;
namespace MyDoseCoach.UI.Themes
{
    public enum Theme
    {
        Generic,
        Soliqua,
        Lantus,
        Neutral,
        Toujeo
    }
}
