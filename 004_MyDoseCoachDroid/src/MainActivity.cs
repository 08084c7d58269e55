using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

using MyDoseCoach.Droid.CustomRenderers;
using MyDoseCoach.Droid.Services;
using MyDoseCoach.Droid.TitrationEngine;
using MyDoseCoach.Managers.AnalyticsInterface;
using MyDoseCoach.Managers.Migration;
using MyDoseCoach.Managers.Network.Reachability;
using MyDoseCoach.Managers.Notifications;
using MyDoseCoach.PlatformAPI;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.TitrationEngine;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MyDoseCoach.Droid
{
    /// <summary>
    /// The app's only activity. SingleTask keeps one instance, so a link opened while the app runs
    /// arrives through OnNewIntent instead of starting a second app.
    /// </summary>
    [Activity(Label = "My Dose Coach", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTask)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "jaltedex-mydosecoach")]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "jaltedex-mydosecoach-pwd-reset")]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            // Registered before the App exists: its constructor already asks for the localization.
            DependencyService.Register<ICustomLocalization, CustomLocalization>();
            DependencyService.Register<IDeviceState, DeviceState>();
            DependencyService.Register<INotificationManager, AndroidNotificationManager>();
            DependencyService.Register<IDeviceIDInterface, DeviceIDImplementation>();
            DependencyService.Register<IMigration, MigrationImplementation>();
            DependencyService.Register<ITitrationEngine, BasalFlexEngine>();
            DependencyService.Register<IPlatformAPI, PlatformAPIImplementation>();

            LoadApplication(new App());

            OpenLink(Intent);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            OpenLink(intent);
        }

        /// <summary>
        /// Hands a VIEW intent's link (either scheme of the filters above) to the app; a launch
        /// from the home screen or a notification carries none.
        /// </summary>
        static void OpenLink(Intent intent)
        {
            var data = intent?.Data;
            if (intent?.Action != Intent.ActionView || data == null)
                return;

            // The authority, so a server on another port than 443 (the care server stand-in in
            // tests) is reached; on 443 it is the host alone.
            App.OnLinkOpened(data.Scheme, data.Authority, data.Query);
        }
    }
}
