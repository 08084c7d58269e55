/*
 * Keys for stored settings; Host feeds the analytics user properties.
 */
namespace MyDoseCoach.Managers.Database
{
    public enum DbSettings
    {
        Host = 0,
        Token = 1,
        Secret = 2,
        User = 3,
        Migrated = 4,
        RegistrationNeeded = 5
    }
}
