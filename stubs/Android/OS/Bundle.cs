// Stand-in for Android.OS.Bundle (Mono.Android): an activity's saved state. The stand-in phone
// never recreates an activity, so OnCreate always gets null and nothing is kept in one.
namespace Android.OS
{
    public sealed class Bundle
    {
    }
}
