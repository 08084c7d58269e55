/*
 * Shows the alert dialogs used around fasting blood glucose entry: out-of-range and low-value
 * warnings worded in the care plan's unit, a yes/no hypo confirmation, and a prompt to call the
 * care provider's phone number.
 */
using System;
using System.Threading.Tasks;
using MyDoseCoach.Extensions;
using MyDoseCoach.Managers;
using MyDoseCoach.Models;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.UI;
using Xamarin.Essentials;
using Xamarin.Forms;

using static System.Net.Mime.MediaTypeNames;

namespace MyDoseCoach.Utils
{
    class FBGDialogUtils
    {
        public static async Task ShowOutOfBoundsDialog(CarePlanEntity cp)
        {
            var title = Strings.fbg_reading_out_of_bounds_title;
            var isMMOL = cp.BgUOM == Constants.MMOL;
            // The bounds are stored in mg/dL, so for mmol/L plans they are converted: 20 becomes
            // 1.1 and 600 becomes 33.3.
            var value1 = isMMOL ? BgUomConversions.ConvertValue(Constants.FBGLowBound.ToString(), BgUomConversionTypeEnum.FROMMGTOMMOL) : Constants.FBGLowBound;
            var value2 = isMMOL ? BgUomConversions.ConvertValue(Constants.FBGHighBound.ToString(), BgUomConversionTypeEnum.FROMMGTOMMOL) : Constants.FBGHighBound;

            // Here the unit comes from GetLocalizedBgUom, while the other dialogs insert cp.BgUOM
            // as stored.
            var message = Strings.fbg_reading_out_of_bounds_message.Replace("#VALUE1#", value1.ToStringCulture()).Replace("#VALUE2#", value2.ToStringCulture()).Replace("#UNITS#", CarePlanManager.GetLocalizedBgUom(cp.BgUOM));

            await App.DisplayAlert(title, message, Strings.popup_button_ok);
        }

        /// <summary>
        /// Show hypo confirmation dialog
        /// </summary>
        /// <returns>True for Yes / False for No</returns>
        public static async Task<bool> ShowConfirmHypoDialog(CarePlanEntity cp, string value)
        {
            var title = Strings.hypo_warning_title;
            var message = Strings.hypo_warning_message.Replace("#VALUE#", value.ToStringCulture()).Replace("#UNITS#", cp.BgUOM);

            // Returns the button choice: true when the confirm option is tapped, false for cancel.
            return await App.DisplayAlert(title, message, Strings.hypo_warning_confirm_option, Strings.hypo_warning_cancel_option);
        }

        /// <summary>
        /// Show hypo FBG out of bounds dialog
        /// </summary>
        public static async Task ShowLowFBGOutOfBoundsDialog(CarePlanEntity cp, string value)
        {
            var title = Strings.hypo_reading_out_of_bounds_title;
            var message = Strings.hypo_reading_out_of_bounds_message.Replace("#VALUE#", value.ToStringCulture()).Replace("#UNITS#", cp.BgUOM);
            await App.DisplayAlert(title, message, Strings.popup_button_ok);
        }

        public static async Task ShowCallHCPDialog(CarePlanEntity cp)
        {
            var title = Strings.fbg_call_and_continue_dialog_title;
            // The template's @Phone placeholder receives the care plan's phone number, the same
            // value the Call button dials.
            var message = Strings.fbg_call_and_continue_dialog_message.Replace("@Phone", cp.HcpPhone);

            ActionDialogButton buttonCancel = new ActionDialogButton(Strings.CANCEL, null);
            // The call action dials only on a physical device; on an emulator, tapping Call does
            // nothing.
            ActionDialogButton buttonCall = new ActionDialogButton(Strings.CALL, () =>
            {
                if (Xamarin.Essentials.DeviceInfo.DeviceType == DeviceType.Physical)
                {
                    try
                    {
                        PhoneDialer.Open(cp.HcpPhone);
                    }
                    catch (Exception phoneCallException)
                    {
                        // A dialer failure is passed to App.ExceptionHandler instead of escaping
                        // from the button action.
                        App.ExceptionHandler(phoneCallException);
                    }
                }
            });

            await App.DisplayActions(title, message, buttonCall, buttonCancel);
        }
    }
}
