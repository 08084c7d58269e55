using System;
using MyDoseCoach.Extensions;
using MyDoseCoach.PlatformAPI;
using MyDoseCoach.UI.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Views
{
    public partial class BootStrapHtmlView : ContentView
    {
        /// <summary>
        /// The default is true, so the more-info button shows unless a binding sets this to false.
        /// </summary>
        public static readonly BindableProperty ShowMoreInfoVisibilityProperty = BindableProperty.Create
            (
                propertyName: nameof(ShowMoreInfoVisibility),
                returnType: typeof(bool),
                declaringType: typeof(bool),
                defaultValue: true,
                defaultBindingMode: BindingMode.OneWay);

        public bool ShowMoreInfoVisibility
        {
            get => (bool)GetValue(ShowMoreInfoVisibilityProperty);
            set => SetValue(ShowMoreInfoVisibilityProperty, value);
        }

        /// <summary>
        /// The default is false, so the continue button stays hidden until a binding sets this to
        /// true.
        /// </summary>
        public static readonly BindableProperty ShowContinueProperty = BindableProperty.Create
            (
                propertyName: nameof(ShowContinue),
                returnType: typeof(bool),
                declaringType: typeof(bool),
                defaultValue: false,
                defaultBindingMode: BindingMode.OneWay);

        public bool ShowContinue
        {
            get => (bool)GetValue(ShowContinueProperty);
            set => SetValue(ShowContinueProperty, value);
        }

        public BootStrapHtmlView()
        {
            InitializeComponent();

            // On iOS, the bottom padding is set to the safe-area bottom inset so the grid's
            // content ends above that inset.
            if(Device.RuntimePlatform == Device.iOS)
                gridContent.Padding = new Thickness(0, 0, 0, PlatformAPI.PlatformAPI.GetSafeArea().Bottom);

            App.Analytics.LogScreenView("Bootstrap HTML");
        }

        public void LoadHtmlFromMessage(string message)
        {
            // The paragraph opened here is closed after the message in the format string, and the
            // message is inserted as raw HTML, so any markup it holds is rendered.
            var background = @"<p style='opacity:0.6;background-color:#FFFFFF;padding:10px;'>";

            webView.LoadHtmlString($"{background}{message}</p>", Color.Black);
        }

        void webView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // The "http" prefix matches both http and https, and cancelling keeps the web view on
            // the message while the browser opens.
            if (e.Url.StartsWith("http"))
            {
                Browser.OpenAsync(e.Url, BrowserLaunchMode.SystemPreferred);
                e.Cancel = true;
            }
            else if (e.Url.StartsWith("command://"))
            {
                App.MDCDatabase.Patient();
                e.Cancel = true;
                var cmd = e.Url.Replace("command://", "");

                if (cmd.Contains("?"))
                    cmd = cmd.Split("?")[0];


                switch (cmd.ToLower())
                {
                    case "visit":
                        {
                            if (Device.RuntimePlatform == Device.iOS)
                                Launcher.OpenAsync(new Uri("https://apps.apple.com/app/my-dose-coach/idYOUR_APP_STORE_ID?mt=8"));
                            else
                                Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=YOUR_PLAY_STORE_PACKAGE_ID"));
                        }
                        break;
                    case "phone":
                       
                        // The number is the text after the first "?" in the full URL, and the try
                        // block covers only the dialer call.
                        var phoneNumber = e.Url.Split("?")[1];
                        try
                        {
                            PhoneDialer.Open(phoneNumber);
                        }
                        catch(Exception ex)
                        {
                            App.ExceptionHandler(ex);
                        }

                        break;
                    case "passcode":
                        App.StatusManager.DeviceState.StartPassCodeSettings();
                        break;
                    case "battery":
                        App.StatusManager.DeviceState.StartBatteryOptimizationSettings();
                        break;
                    case "contact":
                        ResourcesView.ShowContactPage();
                        break;
                    case "userguide":
                        ResourcesView.ShowUserGuidePage();
                        break;
                    case "payercode":
                        // The returned task is handed to Forget rather than awaited, because this
                        // handler is synchronous.
                        ResourcesView.ShowPayerCode().Forget();
                        break;
                    case "history":
                        ResourcesView.ShowHistory();
                        break;
                }
            }
        }

        void BtnMoreInfo_Clicked(object sender, System.EventArgs e)
        {
            var resourcesPage = new ResourcesPage();
            resourcesPage.Show(false);
        }

        private async void BtnContinue_Clicked(object sender, EventArgs e)
        {
            // The coordinator flag is cleared first, and then the app status is recomputed
            // asynchronously.
            App.BootStrapCoord.ShowContinue = false;
            await App.StatusManager.UpdateAppStatus();
        }
    }
}
