/*
 * App states a status check can report, grouped by blank lines. The groups cover connectivity and
 * device settings; activation, clock, blocking, support and lockout; care-plan, data, service and
 * web-view problems; an available update; two payer-code expiries; the normal state; and account
 * password states.
 */
using MyDoseCoach.Extensions;
using MyDoseCoach.Managers.Amplitude;
using MyDoseCoach.Models;
using MyDoseCoach.UI;
using MyDoseCoach.UI.Pages;
using MyDoseCoach.UI.Themes;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace MyDoseCoach.Utils
{
    public enum MDCAppStatus
    {
        /// <summary>
        /// Values are implicit and count up from 0 in declaration order, so inserting a member
        /// renumbers every member after it.
        /// </summary>
        STATUS_CHECK_NO_INTERNET_ACCESS,
        STATUS_CHECK_CONNECTION_ISSUE,
        STATUS_CHECK_LOCKSCREEN_DISABLED,
        STATUS_CHECK_BATTERY_OPTIMIZATION,

        STATUS_CHECK_UNACTIVATED,
        STATUS_CHECK_INCORRECT_TIME,
        STATUS_CHECK_DEVICE_BLOCKED,
        STATUS_CHECK_DEVICE_NOT_SUPPORTED,
        STATUS_CHECK_LOCKED_OUT,

        STATUS_CHECK_CARE_PLAN_EXPIRED,
        STATUS_CHECK_CARE_DEACTIVATED_LOW_BG,
        STATUS_CHECK_CARE_DEACTIVATED_CLINIC,
        STATUS_CHECK_CARE_DEACTIVATED,
        STATUS_CARE_PENDING,
        STATUS_CHECK_DATA_CORRUPTION_DETECTED,
        STATUS_CHECK_PLAY_SERVICES_UNAVAILABLE,
        STATUS_NO_WEBVIEW_DETECTED,

        STATUS_NEW_VERSION_AVAILABLE,

        STATUS_PAYER_CODE_TRIAL_EXPIRED,

        STATUS_PAYER_CODE_EXTRA_EXPIRED,

        STATUS_OK,

        STATUS_UNAUTHORIZED,
        STATUS_RESET_PASSWORD,
        STATUS_SET_PASSWORD,
    }
}
