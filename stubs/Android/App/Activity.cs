// Stand-in for Android.App.Activity (Mono.Android): an activity and the lifecycle calls the phone
// makes on it (create, start, resume, pause, stop, restart, new intent), always on the main thread.
// The stand-in phone never destroys or recreates it.
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Activity : Context
    {
        public Intent Intent { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnBackPressed()
        {
            Android.StandIn.Phone.SendToBackground();
        }

        internal void PerformCreate() => OnCreate(null);

        internal void PerformStart() => OnStart();

        internal void PerformRestart()
        {
            OnRestart();
            OnStart();
        }

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();

        internal void PerformStop() => OnStop();

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
    }
}
