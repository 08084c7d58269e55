/*
 * Holds the app-wide state and lifecycle for a Xamarin.Forms app: shared managers and
 * coordinators, start, resume, sleep, login, logout, deep links and dialog helpers. OnStart opens
 * the local database and runs migrations. It then sets up the REST client from the stored host,
 * either logs in with the stored secret or asks for a login, and finally marks the app as started.
 * Later events (resume, deep links, login results) change the status held by AppStatusManager. Its
 * AppStatusChanged handler turns each status into a coordinator start on the main thread, so
 * navigation is driven by status rather than by direct page pushes.
 */
using MyDoseCoach.Extensions;
using MyDoseCoach.Managers;
using MyDoseCoach.Managers.Database;
using MyDoseCoach.Managers.Migration;
using MyDoseCoach.Managers.Navigation;
using MyDoseCoach.Managers.Network;
using MyDoseCoach.Managers.Network.Models;
using MyDoseCoach.Managers.Notifications;
using MyDoseCoach.Models;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.TitrationEngine;
using MyDoseCoach.UI;
using MyDoseCoach.UI.Dialogs;
using MyDoseCoach.UI.Pages;
using MyDoseCoach.UI.Themes;
using MyDoseCoach.Utils;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach
{
    public partial class App : Xamarin.Forms.Application
    {

        public static bool HasShownDoseSuggestion = false;
        /// <summary>
        /// Set to true only at the end of a successful OnStart; it stops a second OnStart from
        /// repeating setup and holds deep-link handling back until setup is done.
        /// </summary>
        internal static bool AppStarted { get; set; } = false;

        // Host of the deep link the app was opened with
        public static string StartedWithNewURL = null;
        // Token of the deep link the app was opened with
        public static string StartedWithNewToken = null;

        // To control OnResume for unwanted moments 
        public static bool DisableOnResumeMethod = false;

        /// <summary>
        /// Clock used for session timing, shifted by a stored offset in milliseconds; for example
        /// an offset of 3600000 makes Now one hour ahead of DateTime.Now, and with no stored offset
        /// it equals DateTime.Now.
        /// </summary>
        public static DateTime Now { get => DateTime.Now.AddMilliseconds(Preferences.Get(Constants.MockTimeOffsetMilliseconds, 0d)); }

        // Current Page in display
        public static Page GetDisplayedPage()
        {
            // The top modal page wins over the top pushed page, which wins over MainPage itself;
            // the result is null only when there is no MainPage.
            var currentDisplayedPage =
                (Application.Current.MainPage?.Navigation?.ModalStack?.LastOrDefault()) ??
                (Application.Current.MainPage?.Navigation?.NavigationStack?.LastOrDefault()) ??
                 Application.Current.MainPage;

            Logger.LogInformation(nameof(currentDisplayedPage), nameof(GetDisplayedPage), currentDisplayedPage?.GetType()?.Name);

            return currentDisplayedPage;
        }

        /// <summary>
        /// Default Lazy is thread-safe, so the DataSource is built once, on first access to
        /// MDCDatabase.
        /// </summary>
        static Lazy<DataSource> db = new Lazy<DataSource>(() => new DataSource());
        internal static DataSource MDCDatabase { get { return db.Value; } }

        public static TitrationEngineManager MDCTitrationManager;
        /// <summary>
        /// Assigned only in OnStart when a host setting exists; Login, LogOut and OnResume call it,
        /// so they rely on that having happened.
        /// </summary>
        public static RestClient NetworkManager;
        public static BootStrapCoordinator BootStrapCoord;
        public static AppStatusManager StatusManager;

        /// <summary>
        /// PublicationOnly lets racing threads each run the factory, but only the first finished
        /// coordinator is kept and returned to all callers; the same applies to the three
        /// coordinators below.
        /// </summary>
        static readonly Lazy<OnBoardingCoordinator> _onBoardingCoordinator = new Lazy<OnBoardingCoordinator>(() => new OnBoardingCoordinator(), LazyThreadSafetyMode.PublicationOnly);
        public static OnBoardingCoordinator OnBoardingCoord { get { return _onBoardingCoordinator.Value; } }

        static readonly Lazy<HomeCoordinator> _homeCoordinator = new Lazy<HomeCoordinator>(() => new HomeCoordinator(), LazyThreadSafetyMode.PublicationOnly);
        public static HomeCoordinator HomeCoordinator { get { return _homeCoordinator.Value; } }

        static readonly Lazy<RegistrationCoordinator> _registrationCoordinator = new Lazy<RegistrationCoordinator>(() => new RegistrationCoordinator(), LazyThreadSafetyMode.PublicationOnly);
        public static RegistrationCoordinator RegistrationCoordinator { get { return _registrationCoordinator.Value; } }

        static readonly Lazy<LoginCoordinator> _loginCoordinator = new Lazy<LoginCoordinator>(() => new LoginCoordinator(), LazyThreadSafetyMode.PublicationOnly);
        public static LoginCoordinator LoginCoordinator { get { return _loginCoordinator.Value; } }

        public static NotificationsCreatorManager NotificationManager = new NotificationsCreatorManager();

        public static AnalyticsManager Analytics;

        public ICustomLocalization CustomLocalization { get; private set; }

        /// <summary>
        /// Analytics is created first and the culture is set before InitializeComponent, so the
        /// culture is already set when the XAML is loaded.
        /// </summary>
        public App()
        {
            Analytics = new AnalyticsManager();

            SetLocationSettings();

            InitializeComponent();

            MDCTitrationManager = new TitrationEngineManager();
            StatusManager = new AppStatusManager();
            // Subscribing here, before OnStart runs, makes sure the first status set during
            // startup is already routed to navigation.
            StatusManager.AppStatusChanged += StatusManager_AppStatusChanged;

            // The theme index comes from preferences and falls back to the Neutral product type
            // when none was saved.
            ThemesManager.ChangeTheme(Preferences.Get("currentTheme", (int)Data.LocalDb.ProductType.Neutral));
        }

        /// <summary>
        /// Runs at construction and on every resume, so a region or language change made while the
        /// app was in the background triggers a fresh resource download; the download is not
        /// awaited.
        /// </summary>
        private void SetLocationSettings()
        {

            // This will check if the country and culture were successfully set according to what is being detected.
            if (CultureRegionHelper.SetCultureInfo())
            {

                // If the culture has changed then the resources need to be downloaded again, according to the new locale
                SymenixResources.GetResourcesFromRemote().Forget();
            }
        }

        /// <summary>
        /// Status can be raised from background tasks, so navigation is marshalled to the main
        /// thread; a null status, or any status not listed (such as data corruption), falls through
        /// to the bootstrap flow.
        /// </summary>
        private void StatusManager_AppStatusChanged(object sender, MDCAppStatus? e) =>
            MainThread.BeginInvokeOnMainThread(() =>
            {
                switch (e)
                {
                    case MDCAppStatus.STATUS_OK:
                        {
                            // Clearing the bootstrap page before starting Home records that no
                            // bootstrap page is current any more.
                            BootStrapCoord.CurrentPage = BootStrapCoordinator.BootStrapPages.None;
                            HomeCoordinator.Start();
                        }
                        break;
                    case MDCAppStatus.STATUS_UNAUTHORIZED:
                        {
                            LoginCoordinator.Start();
                        }
                        break;
                    case MDCAppStatus.STATUS_RESET_PASSWORD:
                        {
                            LoginCoordinator.StartUpdatePassword(LoginUpdate.LoginUpdateType.RESET);
                        }
                        break;

                    case MDCAppStatus.STATUS_SET_PASSWORD:
                        {
                            Analytics.LogScreenView("Set Password First Time Activation");
                            LoginCoordinator.StartUpdatePassword(LoginUpdate.LoginUpdateType.SET);
                        }
                        break;
                    default:
                        BootStrapCoord.Start();
                        break;

                }
            });
        public static bool RUNNING_TESTS = false;

        protected override async void OnStart()
        {
            base.OnStart();
            // A new bootstrap coordinator is made on every OnStart call, even when the AppStarted
            // guard below returns early.
            BootStrapCoord = new BootStrapCoordinator();

            if (AppStarted) return;

            Logger.LogInformation("===================== APP STARTED =====================");

            NotificationManager.Initialize();
            NotificationManager.NotificationReceived += (sender, eventArgs) =>
            {
                var evntData = (NotificationEventArgs)eventArgs;
                Logger.LogInformation("Notification Received ************* " + evntData);
            };

            // Database
            if (!await MDCDatabase.Initialize())
            {
                // On this path no migration, login or status update runs and AppStarted stays
                // false; the status handler's default branch starts the bootstrap flow.
                StatusManager.SetStatus(MDCAppStatus.STATUS_CHECK_DATA_CORRUPTION_DETECTED);
            }
            else
            {
                // Migrations run before any reads, so the care plan and settings below are read in
                // the migrated schema.
                await MigrationManager.Check();

                var lastCarePlan = MDCDatabase.GetLastCarePlan();
                Logger.LogInformation("Last Care Plan ", nameof(OnStart), lastCarePlan);
                if (lastCarePlan != null)
                {
                    Analytics.InitializeAnalyticsBasedOnCarePlan(lastCarePlan.CollectAnalytics);
                }

                string server = MDCDatabase.GetSetting(DbSettings.Host, "");
                if (!string.IsNullOrWhiteSpace(server))
                {
                    NetworkManager = new RestClient();
                    NetworkManager.InitializeBaseAddress(server);
                    // If the care plan requires authentication, the user is sent to login unless
                    // the showSetPassword preference is set; with no care plan, or one without
                    // authentication, the stored secret is used to log in without showing alerts.
                    if (lastCarePlan?.AuthenticationActive == true)
                    {
                        if (!Preferences.Get("showSetPassword", false))
                        {
                            StatusManager.SetCriticalStatus(MDCAppStatus.STATUS_UNAUTHORIZED);
                        }
                    }
                    else
                    {
                        // Auto login
                        string pass = MDCDatabase.GetSetting(DbSettings.Secret, string.Empty);
                        await Login(pass, false);
                    }
                }


                // Registration process
                await MDCDatabase.SetSetting(DbSettings.RegistrationNeeded, "0");

                // Connectivity listening starts here and again on resume, and stops on sleep.
                ConnectivityManager.StartListening();

                // The status update is not awaited, so AppStarted is set without waiting for the
                // first status evaluation.
                StatusManager.UpdateAppStatus().Forget();

                AppStarted = true;

                Analytics.LogEventCategory("ApplicationLaunch", "Launch", null);
            }
        }

        /// <summary>
        /// Needs NetworkManager to be set up. A temporary password is stored and leads to the
        /// set-password flow. A normal success installs the token, reloads remote resources and
        /// clears the critical status. INVALID_CREDENTIALS only shows an alert when asked.
        /// PASSWORD_EXPIRED stores the password and forces set-password. Any other error just
        /// returns the response to the caller.
        /// </summary>
        public static async Task<AuthenticationResponse> Login(string password, bool displayAlert)
        {
            Logger.LogInformation("===================== APP Login =====================");

            string username = MDCDatabase.GetSetting(DbSettings.User, string.Empty);
            var login = await NetworkManager.Authenticate(username, password);

            if (login.Success)
            {
                if (login.TemporaryPassword)
                {
                    // The temporary password is kept so the set-password screen can use it as the
                    // current password.
                    await MDCDatabase.SetSetting(DbSettings.Secret, password);
                    StatusManager.SetCriticalStatus(MDCAppStatus.STATUS_SET_PASSWORD);
                }
                else
                {
                    NetworkManager.ResetAuthToken(login.Token);

                    // Resources are awaited before the critical status is removed, so the next
                    // screen opens with the resources fetched by this call.
                    await SymenixResources.GetResourcesFromRemote();

                    StatusManager.RemoveCriticalStatus();
                }
            }
            else
            {
                switch (login.Error)
                {
                    case "INVALID_CREDENTIALS":
                        if (displayAlert)
                        {
                            await DisplayAlert(Strings.LOGIN_AuthenticationError, Strings.LOGIN_BadCredentials, Strings.CANCEL);
                        }
                        break;

                    case "PASSWORD_EXPIRED":
                        // The expired password is saved before the alert so the set-password flow
                        // can still use it.
                        await MDCDatabase.SetSetting(DbSettings.Secret, password);
                        if (displayAlert)
                            await DisplayAlert(
                                    Strings.LOGIN_AuthenticationError,
                                    Strings.LOGIN_Password_Expired,
                                    Strings.OK);
                        StatusManager.SetCriticalStatus(MDCAppStatus.STATUS_SET_PASSWORD);
                        break;
                }
            }
            return login;
        }

        /// <summary>
        /// Logging out has an effect only for care plans with authentication active: the status
        /// becomes unauthorized and the auth token is cleared; otherwise nothing changes.
        /// </summary>
        public static void LogOut()
        {
            var lastCarePlan = MDCDatabase.GetLastCarePlan();
            bool isAuthPatient = lastCarePlan?.AuthenticationActive == true;
            if (isAuthPatient)
            {
                StatusManager.SetCriticalStatus(MDCAppStatus.STATUS_UNAUTHORIZED);
                NetworkManager.ResetAuthToken(null);
            }
        }


        /// <summary>
        /// Analytics logging and the culture check run even when this resume is skipped by the
        /// one-shot DisableOnResumeMethod flag, which is cleared so that only one resume is
        /// skipped.
        /// </summary>
        protected override void OnResume()
        {
            Logger.LogInformation("===================== APP OnResume =====================");

            Analytics.LogEventCategory("ApplicationLaunch", "Resume", null);

            SetLocationSettings();

            // To control OnResume for unwanted moments 
            if (DisableOnResumeMethod)
            {
                DisableOnResumeMethod = false;
                return;
            }

            // The timestamp comes from OnSleep; if none was saved the default is the current time,
            // which gives close to zero minutes.
            DateTime lastSessionTime = Preferences.Get("sessionExpiration", Now);

            // The cast drops the fraction: sleeping at 10:00 and resuming at 10:14:50 gives 14 and
            // keeps the session, while resuming at 10:15 or later gives 15 or more and locks an
            // authenticated patient out.
            int minutesAfterOnSleep = (int)(Now - lastSessionTime).TotalMinutes;

            CarePlanEntity lastCarePlan = MDCDatabase.GetLastCarePlan();
            bool isAuthPatient = lastCarePlan != null && lastCarePlan.AuthenticationActive == true;

            if (isAuthPatient && (minutesAfterOnSleep >= 15))
            {
                NetworkManager.ResetAuthToken(null);
                StatusManager.SetCriticalStatus(MDCAppStatus.STATUS_UNAUTHORIZED);
                // Returning here skips observation sync, connectivity listening and the resource
                // refresh until the user logs in again.
                return;
            }
            else
            {
                // To Check if we need to start AuthenticationController
                Task.Run(() => StatusManager.UpdateAppStatus());
            }

            MDCDatabase.ObservationsSync(); // Procesado de envio de nuevas observaciones Reading y AB
            ConnectivityManager.StartListening();

            if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
            {
                // Getting the Main Page
                MainPage mainPage = GetDisplayedPage() as MainPage;
                if (mainPage != null) mainPage.RefreshPage();
            }
            // QUICK FIX for resuming page in IOS after entering in background

            // Update Resources
            SymenixResources.GetResourcesFromRemote().Forget();
        }

        /// <summary>
        /// Saves the time used by OnResume's 15-minute check. It clears the ResetPassword flag so
        /// the next password-reset link can be handled, and stops connectivity listening.
        /// </summary>
        protected override void OnSleep()
        {
            base.OnSleep();
            Logger.LogInformation("===================== APP OnSleep =====================");

            Preferences.Set("sessionExpiration", Now);
            Preferences.Set("ResetPassword", false);

            ConnectivityManager.StopListening();
        }

        private static bool ANDROID_INTENT_RESET_PWD_DONE = false;
        /// <summary>
        /// Ignores links with a blank scheme, host or query. It polls every 20 ms until OnStart has
        /// finished, because both branches need the status manager and the network client set up.
        /// </summary>
        public static async void OnLinkOpened(string scheme, string host, string query)
        {
            Logger.LogInformation("===================== APP OnLinkOpened =====================", scheme, host, query);

            if (string.IsNullOrWhiteSpace(host) || string.IsNullOrWhiteSpace(query) || string.IsNullOrWhiteSpace(scheme)) return;

            while (App.AppStarted == false)
            {
                await Task.Delay(20);
            }


            switch (scheme)
            {
                case "jaltedex-mydosecoach":
                    // The query and host are kept in static fields for the status update below to
                    // read; an open ResourcesPage is closed first so that update is not shown
                    // behind it.
                    StartedWithNewToken = query;
                    StartedWithNewURL = host;

                    var displayedPage = App.GetDisplayedPage();
                    if (displayedPage?.GetType() == typeof(ResourcesPage))
                    {
                        await (App.GetDisplayedPage() as ResourcesPage)?.Close();
                    }

                    await StatusManager.UpdateAppStatus();
                    break;
                case "jaltedex-mydosecoach-pwd-reset":
                    // The query is parsed as URL parameters, for example "token=abc&salt=xyz"
                    // gives token "abc" and salt "xyz"; a missing key gives null.
                    var queryDictionary = HttpUtility.ParseQueryString(query);

                    string token = queryDictionary["token"];
                    string salt = queryDictionary["salt"];


                    // HOOK for Android so Dialog could appear
                    bool reset = Preferences.Get("ResetPassword", true);
                    if (reset) break;
                    else
                    {
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            Preferences.Set("ResetPassword", true);
                        }
                    }

                    var res = await App.NetworkManager.ResetPassword(token, salt);

                    // Success needs both the transport result and the response meta; afterwards
                    // the user must log in with the temporary password from the email flow.
                    if (res.Success && res.Meta.IsSuccess)
                    {
                        await App.DisplayAlert(
                             Strings.LOGIN_RESET_PASSWORD_TITLE,
                             Strings.LOGIN_reset_temporary_message,
                             Strings.OK);
                        App.StatusManager.SetCriticalStatus(MDCAppStatus.STATUS_UNAUTHORIZED);

                    }
                    else
                    {
                        await App.DisplayAlert(
                            Strings.LOGIN_ForgotPassword_Title,
                            res.ErrorMessage);
                    }


                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Being async void, it cannot be awaited; the caller continues while the error dialog is
        /// shown.
        /// </summary>
        public static async void ExceptionHandler(Exception ex)
        {
            await DisplayAlert("Error", ex.Message, "OK");
        }

        /// <summary>
        /// Every dialog helper shows on the root page's Navigation, so it needs MainPage to be set;
        /// this one has a single cancel button.
        /// </summary>
        public static Task DisplayAlert(string title, string message, string cancel)
        {
            var alert = new MessageDialog(title, message, new DialogButton(DialogButtonEnum.Cancel, cancel));

            return alert.Show(Current.MainPage.Navigation);
        }

        public static Task<DialogButtonEnum> DisplayAlert(string title, string message
              , params DialogButton[] buttons)
        {
            var alert = new MessageDialog(title, message, buttons);

            return alert.Show(Current.MainPage.Navigation);
        }

        /// <summary>
        /// Returns true only when the accept button is chosen; cancel or any other result gives
        /// false.
        /// </summary>
        public static async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var alert = new MessageDialog(title, message
                , new DialogButton(DialogButtonEnum.Ok, accept)
                , new DialogButton(DialogButtonEnum.Cancel, cancel));

            var result = await alert.Show(Current.MainPage.Navigation);

            return result == DialogButtonEnum.Ok;
        }

        public static Task<bool> DisplayActions(string title, string message, params ActionDialogButton[] buttons)
        {
            var alert = new ActionDialogPage(title, message, buttons);
            return alert.Show(Current.MainPage.Navigation);
        }

        /// <summary>
        /// Returns the chosen button together with the text typed into the dialog.
        /// </summary>
        public static async Task<(DialogButtonEnum Result, string Value)> DisplayInputWithActions(string title, string message, string accept, string cancel)
        {
            var alert = new DialogTextInput(title, message,
                new DialogButton(DialogButtonEnum.Ok, accept),
                  new DialogButton(DialogButtonEnum.Cancel, cancel));

            return await alert.Show(Current.MainPage.Navigation);
        }

        /// <summary>
        /// When there is no MainPage the null-conditional call returns null instead of a task; the
        /// prompt helper below behaves the same way.
        /// </summary>
        public static Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            return Current.MainPage?.DisplayActionSheet(title, cancel, destruction, buttons);
        }

        public static Task<string> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string placeholder = null, int maxLength = -1, Keyboard keyboard = null, string initialValue = "")
        {
            return Current.MainPage?.DisplayPromptAsync(title, message, accept, cancel, placeholder, maxLength, keyboard, initialValue);
        }
    }
}
