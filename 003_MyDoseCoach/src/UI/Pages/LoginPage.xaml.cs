/*
 * Runs the login screen. The typed password, or a stored secret released by a successful
 * fingerprint or face check, goes to App.Login, and a successful login is followed by an app
 * status update. The constructor fills in the user name from the stored patient's phone and starts
 * biometric setup without awaiting it, so the biometric button shows up only after the
 * availability check finishes. Network actions set IsBusy while they run and clear it in finally,
 * whatever the outcome.
 */
using MyDoseCoach.Resources.Localization;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BaseBootStrapStart
    {
        public LoginPage() : base(true)
        {
            InitializeComponent();
            // The null-conditional leaves the field empty when no patient is stored.
            userNameEntry.Text = App.MDCDatabase.Patient()?.Phone;
            SetupBiometric();
        }

        private void btnLogin_Clicked(object sender, EventArgs e)
        {
            LoginButton(passwordEntry.Text);
        }

        private async void Forgot_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Nothing is sent unless the user picks OK. On Cancel the method only resets
                // IsBusy.
                if (await App.DisplayAlert(Strings.LOGIN_ForgotPassword_Title, Strings.LOGIN_ForgotPassword_Request, Strings.OK, Strings.CANCEL))
                {
                    IsBusy = true;
                    var result = await App.NetworkManager.ForgotPassword();
                    if (result.Success)
                    {
                        await App.DisplayAlert(Strings.LOGIN_ResetPassword, Strings.LOGIN_ForgotPasswordConfirmed, Strings.OK);
                    }
                    else
                    {
                        // A failed reset shows the result's own error text instead of a localized
                        // string.
                        await App.DisplayAlert(Strings.LOGIN_ResetPassword, result.ErrorMessage, Strings.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                App.ExceptionHandler(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void Biometric_Clicked(object sender, EventArgs e)
        {
            var request = new AuthenticationRequestConfiguration("MDC", "Please authenticate ");
            var result = await CrossFingerprint.Current.AuthenticateAsync(request);

            if (result.Authenticated)
            {
                // The stored secret takes the place of a typed password. If the setting is
                // missing, the empty default goes through the same login path.
                var secret = App.MDCDatabase.GetSetting(Managers.Database.DbSettings.Secret, "");
                LoginButton(secret);
            }
            else
            {
                await DisplayAlert("Failed", result.ErrorMessage, Strings.CANCEL);
            }
        }

        private async void LoginButton(string pwd)
        {
            try
            {
                IsBusy = true;
                var result = await App.Login(pwd, true);
                // When Success is false nothing more happens here, and any exception goes to the
                // app-wide handler.
                if (result.Success)
                {
                    await App.StatusManager.UpdateAppStatus();
                }
            }
            catch (Exception ex)
            {
                App.ExceptionHandler(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void SetupBiometric()
        {
            var availability = await CrossFingerprint.Current.GetAvailabilityAsync(false);
            // The button stays hidden unless availability is exactly Available.
            Biometric_Button.IsVisible = (availability == FingerprintAvailability.Available);
            var type = await CrossFingerprint.Current.GetAuthenticationTypeAsync();
            switch (type)
            {
                case AuthenticationType.Fingerprint:
                    Biometric_Button.Source = ImageSource.FromResource("MyDoseCoach.Resources.images.fingerprint_icon.png");
                    break;
                case AuthenticationType.Face:
                    Biometric_Button.Source = ImageSource.FromResource("MyDoseCoach.Resources.images.faceid.png");
                    break;
                // Other authentication types keep whatever image the button already has.
                default:
                    //Ignore
                    break;
            }
        }
    }
}
