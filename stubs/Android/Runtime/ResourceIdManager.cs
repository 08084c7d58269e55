// Stand-in for Android.Runtime.ResourceIdManager (Mono.Android): on Android it copies the app's
// final resource ids into its libraries' Resource classes. The stand-in phone loads no library
// with resources of its own, so there is nothing to update.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
