/*
 * Shows a start page that displays a bootstrap message in a web view, driven by status manager
 * events. Update start and stop events toggle the busy indicator, and each app status change calls
 * RefreshData, which rebuilds the view model's message on the main thread and shows the web view
 * only when that message has text.
 */
using MyDoseCoach.UI.Pages.ViewModels;
using MyDoseCoach.Utils;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BootStrapStart : BaseBootStrapStart
    {
        public BootStrapStart() : base(true)
        {
            InitializeComponent();
            // The page starts busy with the web view hidden until the first status change fills
            // it.
            IsBusy = true;
            webView.IsVisible = false;
            App.StatusManager.AppStatusChanged += StatusManager_AppStatusChanged;
            App.StatusManager.UpdateAppStatusStarted += StatusManager_UpdateAppStatusStarted;
            App.StatusManager.UpdateAppStatusStopped += StatusManager_UpdateAppStatusStopped;
        }

        private void StatusManager_UpdateAppStatusStopped(object sender, EventArgs e)
        {
            IsBusy = false;
        }

        private void StatusManager_UpdateAppStatusStarted(object sender, EventArgs e)
        {
            IsBusy = true;
        }

        private void StatusManager_AppStatusChanged(object sender, MDCAppStatus? e)
        {
            RefreshData();
        }

        public void RefreshData()
        {
            // Runs on the main thread because it changes view properties.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Does nothing until a BootStrapVM is bound and a status exists.
                if (vm != null && App.StatusManager.AppStatus != null)
                {
                    IsBusy = true;
                    vm.InitBootstrap();
                    IsBusy = false;

                    // A null or whitespace message hides the web view.
                    webView.IsVisible = !string.IsNullOrWhiteSpace(vm.Message?.ToString());
                    if (webView.IsVisible)
                    {
                        // Continue is offered only for the unsupported-device status, and only if
                        // the coordinator also allows it.
                        webView.ShowContinue = App.StatusManager.AppStatus == MDCAppStatus.STATUS_CHECK_DEVICE_NOT_SUPPORTED && App.BootStrapCoord.ShowContinue;
                        webView.LoadHtmlFromMessage(vm.Message);
                        App.BootStrapCoord.Start();
                    }
                    App.NotificationManager.UpdateNotifications();
                }
            });
        }

        /// <summary>
        /// Null when the binding context is not a BootStrapVM.
        /// </summary>
        BootStrapVM vm => BindingContext as BootStrapVM;
    }
}
