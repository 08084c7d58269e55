// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity that hosts a
// Forms Application. LoadApplication puts the app on the phone's text screen; the lifecycle sends
// the app Start (first start), Sleep (stopped) and Resume (restarted); back goes to the app's
// pages first.
using Android.App;
using Android.OS;
using Android.StandIn;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        Xamarin.Forms.Application application;
        bool started;
        bool stopped;

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            this.application = application;
            Phone.Screen.Attach(application);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application == null)
                return;
            if (!started)
            {
                started = true;
                application.SendStart();
            }
            else if (stopped)
            {
                stopped = false;
                application.SendResume();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            stopped = true;
            application?.SendSleep();
        }

        public override void OnBackPressed()
        {
            if (Phone.Screen.SendBackToPages())
                return;
            base.OnBackPressed();
        }
    }
}
