/*
 * A modal Xamarin.Forms dialog lists the stored patient's payer-code licenses, fetched from the
 * network, and lets the user activate a new code. The constructor sets the localized texts and
 * starts the load. The load shows either one cell per license or a trial message. Show pushes the
 * page and returns a task that Close completes. The back button and the left button both close
 * with RestartBootstrap as the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MyDoseCoach.Managers.Network.Models;
using MyDoseCoach.PlatformAPI;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.UI.ViewCells;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayerCodePage : BaseDialogPage
    {
        /// <summary>
        /// Becomes true only after a successful activation while the app status is one of the two
        /// expired payer-code states, and is never reset, so an awaited Show then yields true.
        /// </summary>
        private bool RestartBootstrap;

        #region Constructors

        /// <summary>
        /// The default comes from application resources when the class is initialized, so that
        /// resource key must exist by then.
        /// </summary>
        public static readonly BindableProperty TitleBackgroundColorProperty =
            BindableProperty.Create(nameof(TitleBackgroundColor),
                typeof(Color),
                typeof(Color),
                (Color)Application.Current.Resources["Color_toolbar_background"]);

        public Color TitleBackgroundColor
        {
            get => (Color)GetValue(TitleBackgroundColorProperty);
            set => SetValue(TitleBackgroundColorProperty, value);
        }

        //#######################################################################################
        public PayerCodePage()
        {
            InitializeComponent();

            // Moves the title below the platform's top safe-area inset.
            gTitle.Padding = new Thickness(0, PlatformAPI.PlatformAPI.GetSafeArea().Top, 0, 0);

            Title = Strings.additional_information_heading_payer_code;
            payerCodeActivation.Text = Strings.activate_payer_code_button;

            GetPayerCode();
        }

        /// <summary>
        /// The constructor cannot await this async void method, so the list fills after
        /// construction. If no patient is stored, it returns with the list visible but empty.
        /// </summary>
        private async void GetPayerCode()
        {
            SetNoDataMessageVisibility(false);

            var patient = App.MDCDatabase.Patient();

            if (patient == null)
                return;

            var licensesResponseData = (await App.NetworkManager.GetPayerCode(patient.ExternalId)).Data;

            // Both a null and an empty result fall through to the trial message.
            if (licensesResponseData != null && licensesResponseData.Length > 0)
            {
                var myCells = new List<PayerCodeCell>();
                foreach (var license in licensesResponseData)
                {
                    var myCell = new PayerCodeCell();
                    myCell.SetupCell(license);
                    myCells.Add(myCell);
                }

                // Assigning a fresh array replaces the whole list, so reloading after an
                // activation does not duplicate cells.
                licenses.ItemsSource = myCells.ToArray();
            }
            else
            {
                NoLicenseMessage.Text = Strings.payer_code_trial_active;
                SetNoDataMessageVisibility(true);
            }
        }

        /// <summary>
        /// The list and the message are always set to opposite visibility, so exactly one of them
        /// shows.
        /// </summary>
        private void SetNoDataMessageVisibility(bool isVisible)
        {
            if (isVisible)
            {
                licenses.IsVisible = false;
                NoLicenseMessage.IsVisible = true;
            }
            else
            {
                licenses.IsVisible = true;
                NoLicenseMessage.IsVisible = false;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The push is not awaited. The returned task completes only when Close runs.
        /// </summary>
        public Task<bool> Show(INavigation navigation)
        {
            var ts = new TaskCompletionSource<bool>();
            SetTcs(ts);
            navigation.PushModalAsync(this, AnimateTransition);
            return ts.Task;
        }

        void SetTcs(TaskCompletionSource<bool> t)
        {
            tcs = t;
        }

        #endregion

        /// <summary>
        /// Returning true consumes the hardware back press, so Close does the pop and completes the
        /// task.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Close(RestartBootstrap);

            return true;
        }

        TaskCompletionSource<bool> tcs;

        /// <summary>
        /// This acts only while the page is on the modal stack, so a repeated Close does not call
        /// SetResult a second time. Show must have run first so tcs is set.
        /// </summary>
        public void Close(bool dialogResult = false)
        {
            if (Application.Current.MainPage.Navigation.ModalStack.Contains(this))
            {
                Application.Current.MainPage.Navigation.PopModalAsync(AnimateTransition);
                tcs.SetResult(dialogResult);
            }
        }

        private async void PayerCodeActivation_Clicked(object sender, System.EventArgs e)
        {
            (DialogButtonEnum userSelection, string InputText) = await MyDoseCoach.App.DisplayInputWithActions(Strings.activate_payer_code_dialog_title, Strings.activate_payer_code_dialog_message, Strings.OK, Strings.CANCEL);

            if (userSelection == DialogButtonEnum.Ok)
            {
                // If the user cancels or enters blank input, nothing happens.
                if (InputText == null || string.IsNullOrWhiteSpace(InputText))
                {
                    return;
                }

                var patient = App.MDCDatabase.Patient();
                var response = await App.NetworkManager.ActivatePayerCode(patient.ExternalId, InputText);

                if (response.Success)
                {
                    // The reload is not awaited, so the status check runs before the list
                    // refreshes.
                    GetPayerCode();

                    switch (App.StatusManager.AppStatus)
                    {
                        case MyDoseCoach.Utils.MDCAppStatus.STATUS_PAYER_CODE_EXTRA_EXPIRED:
                        case MyDoseCoach.Utils.MDCAppStatus.STATUS_PAYER_CODE_TRIAL_EXPIRED:
                            RestartBootstrap = true;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // A failed activation only shows an alert and leaves RestartBootstrap
                    // unchanged.
                    await App.DisplayAlert(Strings.activate_payer_code_dialog_title, Strings.failure_activate_payer_code_dialog_title, Strings.CANCEL);
                }
            }
        }

        private void leftButton_Clicked(object sender, EventArgs e)
        {
            Close(RestartBootstrap);
        }
    }
}
