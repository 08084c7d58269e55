/*
 * Lets the user change, reset or first set a password. The constructor stores the mode and sets up
 * the layout for it, and the submit handler sends that mode to one of two flows. Each flow checks
 * the new password locally, calls the network password change with the stored user name, and on
 * success stores the new secret in the local settings database. After that the app either moves to
 * an unauthorized status, logs in again, or shows a confirmation and closes the page.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MyDoseCoach.Managers.Database;
using MyDoseCoach.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    public partial class LoginUpdate : BaseBootStrapStart
    {
        /// <summary>
        /// Chooses the wording, which fields are shown and what happens after a successful submit.
        /// </summary>
        public enum LoginUpdateType { UPDATE, RESET, SET }

        /// <summary>
        /// Set once in the constructor and read again after the network call, so that one method
        /// can end UPDATE and RESET in different ways.
        /// </summary>
        private LoginUpdateType CurrentType;

        /// <summary>
        /// The mode must be known before SetupLayout runs, because the layout is built from it.
        /// </summary>
        public LoginUpdate(LoginUpdateType type) : base(false)
        {
            InitializeComponent();

            CurrentType = type;

            SetupLayout(type);
        }

        private async void btnSubmit_Clicked(object sender, EventArgs e)
        {
            string oldPswd = OldPassword.Text;
            string newPswd = NewPassword.Text;
            string confirmPswd = ConfirmPassword.Text;

            switch (CurrentType)
            {
                // UPDATE and RESET both go through ResetPassword, which sends the typed old or
                // reset value as the current password. ResetPassword branches on CurrentType only
                // after the server accepts the change.
                case LoginUpdateType.RESET: await ResetPassword(oldPswd, newPswd, confirmPswd); break;
                case LoginUpdateType.UPDATE: await ResetPassword(oldPswd, newPswd, confirmPswd); break;
                // SET ignores the old-password field, which is hidden in this mode, and always
                // asks for an automatic login.
                case LoginUpdateType.SET: await SetPassword(newPswd, confirmPswd, true); break;
            }
        }

        private void cancel_Clicked(object sender, EventArgs e)
        {
            Close();
        }

        //Private
        private void SetupLayout(LoginUpdateType type)
        {
            // Fills the localized rules text with three groups of characters as format arguments.
            PasswordRules.Text = string.Format(MyDoseCoach.Resources.Localization.Strings.LOGIN_UPDATE_PASSWORD_RULES, "!*@#$%^+=", "<>&", "'");

            switch (type)
            {
                case LoginUpdateType.UPDATE:
                    Title = MyDoseCoach.Resources.Localization.Strings.LOGIN_UPDATE_PASSWORD_TITLE;
                    LoginUpdateLabel.Text = MyDoseCoach.Resources.Localization.Strings.LOGIN_UPDATE_PASSWORD_LABEL;

                    OldPassword.Placeholder = MyDoseCoach.Resources.Localization.Strings.LOGIN_OLD_PASSWORD;
                    OldPassword.IsVisible = true;

                    NewPassword.Placeholder = MyDoseCoach.Resources.Localization.Strings.LOGIN_NEW_PASSWORD;
                    btnSubmit.Text = MyDoseCoach.Resources.Localization.Strings.LOGIN_UPDATE_PASSWORD_BUTTON;
                    Cancel.IsVisible = true;
                    break;

                case LoginUpdateType.RESET:
                    Title = MyDoseCoach.Resources.Localization.Strings.LOGIN_ResetPassword;
                    LoginUpdateLabel.Text = MyDoseCoach.Resources.Localization.Strings.LOGIN_RESET_PASSWORD_LABEL;

                    OldPassword.Placeholder = MyDoseCoach.Resources.Localization.Strings.LOGIN_RESET_PASSWORD_ENTRY;
                    OldPassword.IsVisible = true;

                    NewPassword.Placeholder = MyDoseCoach.Resources.Localization.Strings.LOGIN_NEW_PASSWORD;
                    btnSubmit.Text = MyDoseCoach.Resources.Localization.Strings.LOGIN_ResetPassword;
                    Cancel.IsVisible = false;
                    break;

                case LoginUpdateType.SET:
                    Title = MyDoseCoach.Resources.Localization.Strings.LOGIN_SetPassword;
                    LoginUpdateLabel.Text = MyDoseCoach.Resources.Localization.Strings.LOGIN_SET_PASSWORD_LABEL;

                    OldPassword.IsVisible = false;

                    NewPassword.Placeholder = MyDoseCoach.Resources.Localization.Strings.LOGIN_SET_PASSWORD_ENTRY;
                    btnSubmit.Text = MyDoseCoach.Resources.Localization.Strings.LOGIN_SetPassword;
                    Cancel.IsVisible = false;
                    break;
            }

            // Only UPDATE shows Cancel, so the submit button takes one column there and spans both
            // columns in the other modes.
            Grid.SetColumnSpan(btnSubmit, type == LoginUpdateType.UPDATE ? 1 : 2);
        }

        private async Task ResetPassword(string oldPswd, string newPswd, string confirmPswd)
        {
            try
            {
                // The finally block clears the busy flag on every path, including validation
                // failure and exceptions passed to App.ExceptionHandler.
                IsBusy = true;

                if (await CheckPasswordValidity(newPswd, confirmPswd))
                {
                    string user = App.MDCDatabase.GetSetting(DbSettings.User, "");
                    var response = await App.NetworkManager.ChangePassword(user, oldPswd, newPswd);
                    if (response.Success)
                    {
                        // The local secret is replaced only after the server reports success. This
                        // keeps the stored secret matching the server's password.
                        await App.MDCDatabase.SetSetting(DbSettings.Secret, newPswd);

                        // After a reset, the unauthorized status sends the user back through
                        // login. After an update, the user sees a success alert and the page
                        // closes.
                        if (CurrentType == LoginUpdateType.RESET)
                            App.StatusManager.SetCriticalStatus(MDCAppStatus.STATUS_UNAUTHORIZED);
                        else
                        {
                            await App.DisplayAlert(MyDoseCoach.Resources.Localization.Strings.LOGIN_ChangePassword, MyDoseCoach.Resources.Localization.Strings.LOGIN_ChangePasswordSuccess, MyDoseCoach.Resources.Localization.Strings.OK);
                            await Close();
                        }
                    }
                    else
                        await App.DisplayAlert(MyDoseCoach.Resources.Localization.Strings.LOGIN_AuthenticationError, MyDoseCoach.Resources.Localization.Strings.LOGIN_BadCredentials, MyDoseCoach.Resources.Localization.Strings.CANCEL);
                }
            }
            catch (Exception e)
            {
                App.ExceptionHandler(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task SetPassword(string pswd, string confirm, bool automaticLogin)
        {
            try
            {
                IsBusy = true;

                if (await CheckPasswordValidity(pswd, confirm))
                {
                    string user = App.MDCDatabase.GetSetting(DbSettings.User, "");
                    // The stored secret is used as the current password. No old-password entry is
                    // shown in SET mode.
                    string oldPassword = App.MDCDatabase.GetSetting(DbSettings.Secret, "");
                    var resp = await App.NetworkManager.ChangePassword(user, oldPassword, pswd);

                    if (resp.Success)
                    {
                        await App.MDCDatabase.SetSetting(DbSettings.Secret, pswd);
                        // Clears this preference flag so the app can tell that the password has
                        // now been set.
                        Xamarin.Essentials.Preferences.Set("showSetPassword", false);

                        if (automaticLogin)
                        {
                            // Logs in with the new password and then refreshes the app status.
                            await App.Login(pswd, true);
                            await App.StatusManager.UpdateAppStatus();
                        }
                        else
                            App.StatusManager.SetCriticalStatus(MDCAppStatus.STATUS_UNAUTHORIZED);
                    }
                    else
                        await App.DisplayAlert(MyDoseCoach.Resources.Localization.Strings.LOGIN_AuthenticationError, MyDoseCoach.Resources.Localization.Strings.LOGIN_BadCredentials, MyDoseCoach.Resources.Localization.Strings.CANCEL);
                }
            }
            catch (Exception e)
            {
                App.ExceptionHandler(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task<bool> CheckPasswordValidity(string pswd, string confirm)
        {
            // A blank or whitespace field returns false without any alert, so the submit does
            // nothing visible.
            if (string.IsNullOrWhiteSpace(pswd) || string.IsNullOrWhiteSpace(confirm))
                return false;

            //Validate password strength
            Regex passwordValidation = new Regex("^(?=.*[a-z])(?=.*[A-Z])(?=.*\\d)(?=.*[^\\da-zA-Z]).{8,32}$");
            // Requires a lowercase letter, an uppercase letter, a digit and a character that is
            // neither, with 8 to 32 characters in total. For example, "Abcdef1!" passes, while
            // "abcdef1!" fails because it has no uppercase letter.
            bool isStrength = passwordValidation.Match(pswd).Success;

            // The match check comes before the strength check. A mismatched pair that is also weak
            // shows only the mismatch alert.
            if (pswd != confirm)
            {
                await App.DisplayAlert(MyDoseCoach.Resources.Localization.Strings.LOGIN_PasswordMatchTitle, MyDoseCoach.Resources.Localization.Strings.LOGIN_PasswordMatchDescription, MyDoseCoach.Resources.Localization.Strings.OK);
                return false;
            }
            if (!isStrength)
            {
                await App.DisplayAlert(MyDoseCoach.Resources.Localization.Strings.LOGIN_PasswordStrengthTitle, MyDoseCoach.Resources.Localization.Strings.LOGIN_PasswordStrengthDescription, MyDoseCoach.Resources.Localization.Strings.OK);
                return false;
            }

            // True is returned only when both entries are non-blank, identical and strong.
            return true;
        }
    }
}
