using System.ComponentModel;

using MyDoseCoach.Extensions;
using static MyDoseCoach.Managers.Database.DataSource;
using MyDoseCoach.Models;
using MyDoseCoach.Utils;

using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

using Xamarin.Essentials;

using Device = Xamarin.Forms.Device;

namespace MyDoseCoach.UI.Pages.ViewModels
{
    public class BootStrapVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts true and is set back to true at the start of each status check. Only the
        /// lock-screen and unsupported-device statuses turn it off.
        /// </summary>
        bool _showMoreInfo = true;

        public bool IsSetPasscode { get; private set; }

        public bool IsBatteryOpt { get; private set; }

        public bool IsCallHCPAndStop { get; private set; }

        public bool IsNoWebView { get; private set; }

        public bool IsNewVersion { get; private set; }

        public bool IsBlocked { get; private set; }

        public bool ShowMoreInfo
        {
            get => _showMoreInfo;
            set
            {
                if (_showMoreInfo != value)
                {
                    _showMoreInfo = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowMoreInfo)));
                }
            }
        }

        /// <summary>
        /// Stored in Preferences, so the value survives restarts. A change notification is raised
        /// only when the stored value actually differs.
        /// </summary>
        public bool HasConfirmedUnsupportedClient
        {
            get => Preferences.Get("HAS_CONFIRMED_UNSUPPORTED_CLIENT", false);
            set
            {
                if (Preferences.Get("HAS_CONFIRMED_UNSUPPORTED_CLIENT", false) != value)
                {
                    Preferences.Set("HAS_CONFIRMED_UNSUPPORTED_CLIENT", value);
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasConfirmedUnsupportedClient)));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This is a plain field without change notification, so readers must take it after
        /// InitBootstrap returns.
        /// </summary>
        public string Message = string.Empty;

        public BootStrapVM() {}

        private void CheckAppStatus()
        {
            ShowMoreInfo = true;
            // All flags are cleared before the switch, so flags from an earlier status never carry
            // over into the new one.
            IsSetPasscode = IsBatteryOpt = IsCallHCPAndStop = IsNoWebView = IsNewVersion = IsBlocked = false;
            switch (App.StatusManager.AppStatus)
            {
                // For null, STATUS_CARE_PENDING and any unlisted status, Message is not assigned.
                // It keeps its earlier value, which is empty on a fresh instance.
                case null:
                case MDCAppStatus.STATUS_CARE_PENDING:
                    break;
                case MDCAppStatus.STATUS_CHECK_NO_INTERNET_ACCESS:
                    Message = Resources.Localization.Strings.onboarding_no_internet_access;
                    break;
                case MDCAppStatus.STATUS_CHECK_CONNECTION_ISSUE:
                    Message = Resources.Localization.Strings.onboarding_connection_issue;
                    break;
                case MDCAppStatus.STATUS_CHECK_LOCKSCREEN_DISABLED:
                    Message = Resources.Localization.Strings.onboarding_lock_screen_disabled;
                    // IsSetPasscode later lets InitBootstrap turn @PassCode into a passcode link.
                    IsSetPasscode = true;
                    ShowMoreInfo = false;
                    break;
                case MDCAppStatus.STATUS_CHECK_BATTERY_OPTIMIZATION:
                    Message = Resources.Localization.Strings.onboarding_battery_optimization_active;
                    IsBatteryOpt = true;
                    break;
                case MDCAppStatus.STATUS_CHECK_UNACTIVATED:
                    Message = Resources.Localization.Strings.onboarding_needs_activation;
                    break;
                case MDCAppStatus.STATUS_CHECK_INCORRECT_TIME:
                    Message = Resources.Localization.Strings.onboarding_time_clock_wrong;
                    break;
                case MDCAppStatus.STATUS_CHECK_DEVICE_BLOCKED:
                    Message = Resources.Localization.Strings.onboarding_device_blocked;
                    IsBlocked = true;
                    break;
                case MDCAppStatus.STATUS_CHECK_DEVICE_NOT_SUPPORTED:
                    Message = Resources.Localization.Strings.onboarding_device_not_supported;
                    ShowMoreInfo = false;
                    break;
                case MDCAppStatus.STATUS_CHECK_LOCKED_OUT:
                    Message = Resources.Localization.Strings.onboarding_time_shift;
                    break;
                case MDCAppStatus.STATUS_CHECK_CARE_PLAN_EXPIRED:
                    Message = Resources.Localization.Strings.onboarding_no_care_plan;
                    break;
                case MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED_LOW_BG:
                    Message = Resources.Localization.Strings.onboarding_care_plan_deactivated_low_bg;
                    IsCallHCPAndStop = true;
                    break;
                case MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED_CLINIC:
                    Message = Resources.Localization.Strings.onboarding_clinic_deactivated;
                    break;
                case MDCAppStatus.STATUS_CHECK_CARE_DEACTIVATED:
                    // Reads the inactive care plan. If there is no such plan, the null-conditional
                    // yields null, which never equals the reason code, so the generic deactivation
                    // text is used.
                    Message = App.MDCDatabase.GetCarePlan(CarePlanStatus.inactive)?.DeactivationReason == (int)Utils.Enums.CarePlanDeactivationReason.CarePlanDeactivationReasons.PATIENT_ENTERED_UNSAFE_DOSE
                        ? Resources.Localization.Strings.onboarding_unsafe_lockout_text
                        : Resources.Localization.Strings.onboarding_care_plan_deactivated;
                    break;
                case MDCAppStatus.STATUS_CHECK_DATA_CORRUPTION_DETECTED:
                    Message = Resources.Localization.Strings.onboarding_data_corruption;
                    break;
                case MDCAppStatus.STATUS_CHECK_PLAY_SERVICES_UNAVAILABLE:
                    Message = Resources.Localization.Strings.onboarding_play_services;
                    break;
                case MDCAppStatus.STATUS_NO_WEBVIEW_DETECTED:
                    Message = Resources.Localization.Strings.onboarding_no_webview_package_installed;
                    IsNoWebView = true;
                    break;
                case MDCAppStatus.STATUS_NEW_VERSION_AVAILABLE:
                    Message = Resources.Localization.Strings.onboarding_new_care_plan_version;
                    IsNewVersion = true;
                    break;
                case MDCAppStatus.STATUS_OK:
                    Message = "";
                    break;
                case MDCAppStatus.STATUS_PAYER_CODE_TRIAL_EXPIRED:
                    Message = Resources.Localization.Strings.onboarding_trial_payer_code_expired;
                    break;
                case MDCAppStatus.STATUS_PAYER_CODE_EXTRA_EXPIRED:
                    Message = Resources.Localization.Strings.onboarding_payer_code_inactive;
                    break;
                default:
                    break;
            }
        }

        public void InitBootstrap()
        {
            // The status check has to run first, because every placeholder step below depends on
            // Message and the flags it sets.
            CheckAppStatus();
            CarePlanEntity hcp = App.MDCDatabase.GetLastCarePlan();
            if (Message.Contains("AppName")) {
                Message = Message.Replace("AppName", "MY DOSE COACH");
            }
            if (Message.Contains("@DevicePlatform")) {
                Message = Message.Replace("@DevicePlatform", Device.RuntimePlatform);
            }
            // @OS and @APP are replaced only inside this block. A message that contains @OS but
            // not @MODEL keeps @OS as literal text.
            if (Message.Contains("@MODEL")) {
                string os = DeviceInfo.Version.ToString();
                string deviceModel = DeviceInfo.Model;
                string currentVersion = VersionTracking.CurrentVersion;
                Message = Message.Replace("@MODEL", deviceModel);
                Message = Message.Replace("@OS", os);
                Message = Message.Replace("@APP", currentVersion);
            }
            if (Message.Contains("@Date")) {
                // If the key was never stored, the default DateTime (year 1, January 1) is the
                // date that gets shown.
                var date = Preferences.Get("LockoutUntilDate", default(System.DateTime));
                Message = Message.Replace("@Date", date.ToShortDateString().ToStringCulture());
            }
            // Line breaks become HTML breaks before any anchors are inserted. Only
            // System.Environment.NewLine sequences are matched.
            Message = Message.Replace(System.Environment.NewLine, "<br/>");
            // When no care plan exists the phone number is empty, which gives an anchor with empty
            // text and an empty command argument. The link is built the same way whether or not
            // IsCallHCPAndStop is set.
            if (Message.Contains("@Phone")) {
                try {
                    string hcpPhone = "";
                    if (hcp != null) {
                        hcpPhone = hcp.HcpPhone;
                    }
                    if (IsCallHCPAndStop) {
                        Message = Message.Replace("@Phone", "<a href='command://phone?" + hcpPhone + "'>" + hcpPhone + "</a>");
                    } else {
                        Message = Message.Replace("@Phone", "<a href='command://phone?" + hcpPhone + "'>" + hcpPhone + "</a>");
                    }
                }
                catch (System.Exception exc) {
                    // If an exception is thrown before the replacement happens, Message keeps the
                    // literal @Phone.
                    Logger.LogInformation("Bootstrap error hcpPhone: " + exc?.ToString(), "InitBootstrap");
                }
            }
            string tapHere = Resources.Localization.Strings.onboarding_tap_here;
            Message = Message.Replace("@payerCode", "<a href='command://payerCode'> " + tapHere + " </a>");
            Message = Message.Replace("@history", "<a href='command://history'> " + tapHere + " </a>");
            if (IsSetPasscode) {
                string passcode = Resources.Localization.Strings.onboarding_set_passcode;
                Message = Message.Replace("@PassCode", "<a href='command://passcode'>" + passcode + "</a>");
            }
            if (IsBatteryOpt) {
                string disableBattery = Resources.Localization.Strings.onboarding_disable_battery;
                Message = Message.Replace("@Battery", "<a href='command://battery'>" + disableBattery + "</a>");
            }
            if (IsNoWebView) {
                Message = Message.Replace("@Tap", "<a href='command://tap'>" + tapHere + "</a>");
            }
            // The new-version and blocked-device statuses share the store and customer-service
            // links. The user-guide link is added only for a blocked device.
            if (IsNewVersion || IsBlocked) {
                string visitPlayStore = Resources.Localization.Strings.onboarding_visit_play_store;
                string contactCustomer = Resources.Localization.Strings.onboarding_contact_customer_service;
                string deviceBlockedUserGuide = Resources.Localization.Strings.onboarding_device_blocked_user_guide;
                Message = Message.Replace("@visit", "<a href='command://visit'>" + visitPlayStore + "</a>");
                if (IsBlocked) {
                    Message = Message.Replace("@userguide", "<a href='command://userguide'>" + deviceBlockedUserGuide + "</a>");
                }
                Message = Message.Replace("@contact", "<a href='command://contact'>" + contactCustomer + "</a>");
            }
        }
    }
}
