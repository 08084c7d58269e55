// Stand-in for Android.App.Application (Mono.Android): the app's process-wide context.
using Android.Content;
using Android.StandIn;

namespace Android.App
{
    public class Application : Context
    {
        internal Application()
        {
        }

        public static Context Context => Phone.AppContext;
    }
}
