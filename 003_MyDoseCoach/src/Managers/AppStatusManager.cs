/*
 * Works out which startup status the app is in and publishes each change through AppStatusChanged.
 * UpdateAppStatus runs a fixed chain of device and database checks under a static one-slot
 * semaphore. It stops at the first failing check and assigns that check's status. When the
 * connection check passes, it asks the server for a client check and then inspects the
 * registration, patient and user settings. Critical statuses, once set, block every non-critical
 * assignment until the field is cleared directly. CheckConnection also consumes a pending host URL
 * and token held on App, storing them and rebuilding the REST client.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MyDoseCoach.Managers.Database;
using MyDoseCoach.Managers.Network;
using MyDoseCoach.Managers.Network.Reachability;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyDoseCoach.Managers
{
    public class AppStatusManager
    {
        /// <summary>
        /// Once the current status is one of these, the setter accepts only another value from this
        /// list, and UpdateAppStatus returns without running any checks.
        /// </summary>
        private MDCAppStatus[] CriticalStatuses = { 
            MDCAppStatus.STATUS_UNAUTHORIZED,
            MDCAppStatus.STATUS_RESET_PASSWORD,
            MDCAppStatus.STATUS_SET_PASSWORD
        };

        /// <summary>
        /// Backing field; null means no status has been set yet or it was cleared by
        /// RemoveCriticalStatus or SetHost.
        /// </summary>
        private MDCAppStatus? _appStatus;

        public event EventHandler<MDCAppStatus?> AppStatusChanged;
        public event EventHandler UpdateAppStatusStarted;
        public event EventHandler UpdateAppStatusStopped;

        public bool IsCritical => _appStatus != null && CriticalStatuses.Contains((MDCAppStatus)_appStatus);

        public MDCAppStatus? AppStatus
        {
            get { return _appStatus; }
            private set
            {
                // While a critical status is current, a null or non-critical value is dropped
                // silently. For example, with STATUS_UNAUTHORIZED current, assigning
                // STATUS_CHECK_NO_INTERNET_ACCESS leaves it unchanged and raises no event.
                if (!IsCritical || (value != null && CriticalStatuses.Contains((MDCAppStatus)value)))
                {
                    // The event fires only on a real change, so assigning the current status again
                    // notifies nobody.
                    if (_appStatus != value)
                    {
                        _appStatus = value;
                        AppStatusChanged?.Invoke(this, value);
                    }
                }
            }
        }

        public IDeviceState DeviceState { get; private set; }

        /// <summary>
        /// Static, so it is shared by every instance: only one UpdateAppStatus body runs at a time
        /// in the process, and other callers wait their turn.
        /// </summary>
        private static SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

        public AppStatusManager()
        {
            // Resolves the platform implementation registered with Xamarin.Forms
            // DependencyService; all device checks below go through it.
            DeviceState = DependencyService.Get<IDeviceState>();
        }

        public void SetCriticalStatus(MDCAppStatus status)
        {
            // Pops every modal page before the critical status is set, re-reading the stack count
            // on each pass.
            while (Xamarin.Forms.Application.Current.MainPage?.Navigation?.ModalStack?.Count > 0)
            {
                Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
            }

            // If this preference is true, an unauthorized status is turned into
            // STATUS_SET_PASSWORD; every other status passes through unchanged.
            bool showSetPassword = Preferences.Get("showSetPassword", false);

            if (status == MDCAppStatus.STATUS_UNAUTHORIZED && showSetPassword)
            {
                SetStatus(MDCAppStatus.STATUS_SET_PASSWORD);
            }
            else
            {
                SetStatus(status);
            }
        }

        /// <summary>
        /// Writes the field directly, bypassing the setter. This clears any status, critical or
        /// not, raises no AppStatusChanged, and lets the next assignment pass the critical guard.
        /// </summary>
        public void RemoveCriticalStatus()
        {
            _appStatus = null;
        }

        /// <summary>
        /// Goes through the property setter, so the critical-status rule and change-only
        /// notification both apply.
        /// </summary>
        public void SetStatus(MDCAppStatus status)
        {
            AppStatus = status;
        }

        public async Task UpdateAppStatus()
        {
            // Paired with the Release in the finally block, so the slot is freed on every return
            // path.
            await semaphoreSlim.WaitAsync();

            try
            {
                // Returning here still runs the finally block, so UpdateAppStatusStopped fires
                // without a matching UpdateAppStatusStarted.
                if (IsCritical)
                {
                    return;
                }

                Logger.LogInformation("Start", "UpdateAppStatus");

                // Every return inside this block disposes the ExecutionTime object before the
                // finally block runs.
                using (new ExecutionTime("UpdateAppStatus"))
                {
                    UpdateAppStatusStarted?.Invoke(this, new System.EventArgs());

                    // The order matters: device size, database validity, lock screen, battery
                    // optimization, then WebView. The first failure sets its status and skips
                    // every later check, including the network. The lock-screen check is inverted,
                    // so a true result from IsLockScreenDisabled is the failing case.
                    if (!IsSizeDeviceSupported())
                    {
                        AppStatus = MDCAppStatus.STATUS_CHECK_DEVICE_BLOCKED;
                        return;
                    }

                    if (!await IsValidDatabase())
                    {
                        AppStatus = MDCAppStatus.STATUS_CHECK_DATA_CORRUPTION_DETECTED;
                        return;
                    }

                    if (IsLockScreenDisabled())
                    {
                        AppStatus = MDCAppStatus.STATUS_CHECK_LOCKSCREEN_DISABLED;
                        return;
                    }

                    if (!IsBatteryOptimizationDisabled())
                    {
                        AppStatus = MDCAppStatus.STATUS_CHECK_BATTERY_OPTIMIZATION;
                        return;
                    }

                    if (!IsWebViewDetected())
                    {
                        AppStatus = MDCAppStatus.STATUS_NO_WEBVIEW_DETECTED;
                        return;
                    }

                    // When CheckConnection returns false it has already set its own status; only a
                    // true result leads on to the server check.
                    if (await CheckConnection())
                    {
                        await CheckDeviceSupported();
                    }
                }
            }
            finally
            {
                // The semaphore is released before UpdateAppStatusStopped fires, so a handler can
                // start another update without waiting on this one.
                semaphoreSlim.Release();
                UpdateAppStatusStopped?.Invoke(this, new System.EventArgs());

                Logger.LogInformation("Stop", "UpdateAppStatus");
            }
        }

        private bool IsSizeDeviceSupported()
        {
            return DeviceState.IsDeviceSizeSupported();
        }

        private bool IsLockScreenDisabled()
        {
            return DeviceState.IsLockScreenDisabled();
        }

        private async Task<bool> IsValidDatabase()
        {
            return await App.MDCDatabase.ValidDB();
        }

        private bool IsBatteryOptimizationDisabled()
        {
            return DeviceState.IsBatteryOptimizationDisabled();
        }

        private bool IsWebViewDetected()
        {
            return DeviceState.IsWebViewDetected();
        }

        /// <summary>
        /// Requires Play Services before contacting the server; otherwise the status becomes
        /// STATUS_CHECK_PLAY_SERVICES_UNAVAILABLE.
        /// </summary>
        private async Task CheckDeviceSupported()
        {
            if (DeviceState.CheckPlayServices())
            {
                var response = await App.NetworkManager.GetClientCheck();

                if (response.Success)
                {
                    var apiVersionID = response.Meta.ApiVersionID;

                    // Blank IDs are not written, so a previously stored value survives a response
                    // that leaves them empty.
                    if (!string.IsNullOrWhiteSpace(apiVersionID))
                    {
                        Preferences.Set("apiVersionID", apiVersionID);
                    }

                    var apiBuildID = response.Meta.ApiBuildID;

                    if (!string.IsNullOrWhiteSpace(apiBuildID))
                    {
                        Preferences.Set("apiBuildID", apiBuildID);
                    }

                    // Stored on every successful response, unlike the two IDs above.
                    Preferences.Set("ClientCheckIsProduction", response.Meta.Production);

                    // Blocked takes precedence over supported when both would be true.
                    if (response.FirstElement.IsBlocked())
                    {
                        AppStatus = MDCAppStatus.STATUS_CHECK_DEVICE_BLOCKED;
                    }
                    else if (response.FirstElement.IsSupported())
                    {
                        // A supported result clears ShowContinue, so a later
                        // not-supported-but-not-blocked answer continues instead of stopping.
                        App.BootStrapCoord.ShowContinue = false;
                        await AfterDeviceSupportedChecks();
                    }
                    else
                    {
                        // Neither blocked nor supported. If ShowContinue is already false, the
                        // flow continues as if supported; otherwise it stops at
                        // STATUS_CHECK_DEVICE_NOT_SUPPORTED.
                        if (!App.BootStrapCoord.ShowContinue)
                        {
                            await AfterDeviceSupportedChecks();
                        }
                        else
                        {
                            AppStatus = MDCAppStatus.STATUS_CHECK_DEVICE_NOT_SUPPORTED;
                        }
                    }
                }
                else
                {
                    // Any unsuccessful response is treated as a connection issue and logged as an
                    // analytics event.
                    AppStatus = MDCAppStatus.STATUS_CHECK_CONNECTION_ISSUE;
                    App.Analytics.LogEventCategory("Error", "Retrieve Device Compatibility");
                }
            }
            else
            {
                AppStatus = MDCAppStatus.STATUS_CHECK_PLAY_SERVICES_UNAVAILABLE;
            }
        }

        /// <summary>
        /// True when the database has no patient record.
        /// </summary>
        private bool IsFirstConfig => App.MDCDatabase.Patient() == null;

        /// <summary>
        /// With RegistrationNeeded set to "1", this starts the registration coordinator on the main
        /// thread and sets no status. Otherwise: a patient and a non-blank user leads to the
        /// care-plan check, a patient with a blank user gives STATUS_CHECK_CARE_DEACTIVATED, and no
        /// patient gives STATUS_CHECK_UNACTIVATED.
        /// </summary>
        private async Task AfterDeviceSupportedChecks()
        {
            if (App.MDCDatabase.GetSetting(DbSettings.RegistrationNeeded, "0") == "1")
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    App.RegistrationCoordinator.Start();
                });
            }
            else
            {
                var patient = App.MDCDatabase.Patient();
                var userIsNull = String.IsNullOrWhiteSpace(App.MDCDatabase.GetSetting(DbSettings.User, ""));

                if (patient != null)
                {
                    if (!userIsNull)
                    {
                        await CarePlanManager.CheckCarePlan();
                    }
                    else
                    {
                        AppStatus = MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED;
                    }
                }
                else
                {
                    AppStatus = MDCAppStatus.STATUS_CHECK_UNACTIVATED;
                }
            }
        }

        /// <summary>
        /// Returns whether UpdateAppStatus should go on to the server check. Without internet
        /// access it picks STATUS_CHECK_NO_INTERNET_ACCESS when a patient exists, otherwise
        /// STATUS_CHECK_UNACTIVATED.
        /// </summary>
        public async Task<bool> CheckConnection()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                if (App.MDCDatabase.Patient() != null)
                {
                    AppStatus = MDCAppStatus.STATUS_CHECK_NO_INTERNET_ACCESS;
                }
                else
                {
                    AppStatus = MDCAppStatus.STATUS_CHECK_UNACTIVATED;
                }

                return false;
            }

            // With no pending URL, an uninitialized or missing NetworkManager means the app was
            // never activated.
            if (string.IsNullOrWhiteSpace(App.StartedWithNewURL))
            {
                if (App.NetworkManager == null || !App.NetworkManager.IsInitialized)
                {
                    AppStatus = MDCAppStatus.STATUS_CHECK_UNACTIVATED;
                    return false;
                }
            }
            else
            {
                var currentHost = App.MDCDatabase.GetSetting(DbSettings.Host, "");
                var currentToken = App.MDCDatabase.GetSetting(DbSettings.Token, "");
                var patientIsNull = App.MDCDatabase.Patient() == null;

                // Same host with a new token: only the stored token is replaced, and no reset or
                // new client is made.
                if (currentHost.Equals(App.StartedWithNewURL) && !currentToken.Equals(App.StartedWithNewToken))
                {
                    await App.MDCDatabase.SetSetting(DbSettings.Token, App.StartedWithNewToken);
                }

                // No host stored yet, so the new one is applied without asking the user.
                if (string.IsNullOrWhiteSpace(currentHost))
                {
                    await SetHost(App.StartedWithNewURL, App.StartedWithNewToken);
                }
                else if (!string.IsNullOrWhiteSpace(currentHost) && !currentHost.Equals(App.StartedWithNewURL))
                {
                    // A different host needs user confirmation on the main thread. OK wipes all
                    // stored data before switching; Cancel keeps the current host. In either case
                    // the pending URL is still cleared below and the method returns true.
                    await Xamarin.Forms.Device.InvokeOnMainThreadAsync(async () =>
                    {
                        var result = await App.DisplayAlert(
                            Strings.changing_host_alert_title,
                            string.Format(Strings.changing_host_alert_body, currentHost, App.StartedWithNewURL),
                            Strings.OK,
                            Strings.CANCEL
                        );

                        if (result)
                        {
                            await App.MDCDatabase.ResetAllAsync();
                            await SetHost(App.StartedWithNewURL, App.StartedWithNewToken);
                        }
                    });
                }
                else if (patientIsNull)
                {
                    // Same host with no patient: registration is flagged so
                    // AfterDeviceSupportedChecks starts the registration coordinator.
                    await App.MDCDatabase.SetSetting(DbSettings.RegistrationNeeded, "1");
                }
            }

            // Cleared on every path that reaches here, so each pending URL and token is handled
            // only once.
            App.StartedWithNewURL = string.Empty;
            App.StartedWithNewToken = string.Empty;

            return true;
        }

        private async Task SetHost(string host, string token)
        {
            // Clears the field without the setter, like RemoveCriticalStatus, so a critical status
            // cannot block the statuses set after the host switch.
            _appStatus = null;

            await App.MDCDatabase.SetSetting(DbSettings.Token, token);
            await App.MDCDatabase.SetSetting(DbSettings.Host, host);

            // Replaces the shared client so later server calls go to the new host.
            App.NetworkManager = new RestClient();
            App.NetworkManager.InitializeBaseAddress(host);

            // Setting this flag makes the next AfterDeviceSupportedChecks start registration
            // against the new host.
            await App.MDCDatabase.SetSetting(DbSettings.RegistrationNeeded, "1");
        }
    }
}
