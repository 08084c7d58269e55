/*
 * Runs a setup wizard through four steps (dosing routine, dose recommendation, notification,
 * summary), showing one lazily created view at a time inside subPageContent. SetSubPage is the
 * only place that changes the step: it sets CurrentSubPage, the title and the buttons, and gives
 * the shared WizardViewModel and care plan to that step's view. Next and back move between steps
 * by adding or subtracting one from the enum value. On the summary step, first-run and
 * care-plan-update modes activate the plan on the server and then record it locally, while
 * settings mode closes the page.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyDoseCoach.Extensions;
using MyDoseCoach.Models;
using MyDoseCoach.UI.Pages.ViewModels;
using MyDoseCoach.UI.Views;
using MyDoseCoach.Utils;

namespace MyDoseCoach.UI.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WizardPage : BaseTitlePage
	{

		/// <summary>
		/// Step navigation adds and subtracts 1 and compares the step with 0, so these values must
		/// stay contiguous from DosingRoutine = 0, with Summary last.
		/// </summary>
		public enum Steps 
		{
			DosingRoutine,
			DoseRecommendation,
			Notification,
			Summary
		}

		public static readonly BindableProperty CurrentSubPageProperty = BindableProperty.Create("CurrentSubPage", typeof(Steps), typeof(Steps), Steps.DosingRoutine, BindingMode.TwoWay);
		public Steps CurrentSubPage
		{
			get { return (Steps)GetValue(CurrentSubPageProperty); }
			set { SetValue(CurrentSubPageProperty, value); }
		}

		private WizardMode WizardMode;
		/// <summary>
		/// Every step view gets this same instance as its BindingContext. PublicationOnly means
		/// that if threads race, more than one instance may be built, but only one is stored and
		/// returned.
		/// </summary>
		private readonly Lazy<WizardViewModel> WizardVM = new Lazy<WizardViewModel>(() => { return new WizardViewModel(); }, LazyThreadSafetyMode.PublicationOnly);

		/// <summary>
		/// Used for the Summary step, with the starting dose shown.
		/// </summary>
		private readonly Lazy<InstructionsView> instructionsView = new Lazy<InstructionsView>(() => { return new InstructionsView { ShowStartingDose = true }; }, LazyThreadSafetyMode.PublicationOnly);
		private readonly Lazy<NotificationView> notificationView;
		private readonly Lazy<DosingRoutineView> dosingRoutineView = new Lazy<DosingRoutineView>(() => { return new DosingRoutineView { VerticalOptions = LayoutOptions.Start }; }, LazyThreadSafetyMode.PublicationOnly);
		private readonly Lazy<DoseRecommendationView> doseRecommendationView = new Lazy<DoseRecommendationView>(() => { return new DoseRecommendationView { VerticalOptions = LayoutOptions.Start }; }, LazyThreadSafetyMode.PublicationOnly);
		private CarePlanEntity Cp;

		public WizardPage(WizardMode mode, Steps step, CarePlanEntity cp)
		{
			InitializeComponent();

			Cp = cp;

			// Created here rather than in a field initializer because the factory uses this.
			// Choosing an option advances the wizard the same way Next does, which is why the
			// Notification step hides btnNext.
			notificationView = new Lazy<NotificationView>(() =>
			{
				var n = new NotificationView();
				n.OptionSelected += (a, c) => { Next_Clicked(this, new EventArgs()); };
				return n;
			}, LazyThreadSafetyMode.PublicationOnly);

			// Four steps give five stepper positions.
			stepper.StepsNumber = Enum.GetValues(typeof(Steps)).Length + 1;

			WizardMode = mode;


			// Only settings mode gets a close button. A mode outside these three cases leaves
			// RightButtonStyle unchanged.
			switch (mode)
			{
				case WizardMode.FIRSTRUN:
					RightButtonStyle = RightButtonStyle.None;
					break;
				case WizardMode.SETTINGS:
					RightButtonStyle = RightButtonStyle.Close;
					break;
				case WizardMode.UPDATECAREPLAN:
					RightButtonStyle = RightButtonStyle.None;
					break;
			}
			SetSubPage(step);
		}

		public void ShowSummary()
		{
			SetSubPage(Steps.Summary);
		}

		private void SetSubPage(Steps sp)
		{
			CurrentSubPage = sp;
			// Reset on every step change because the Notification step hides the button. Without
			// this line, going back from Notification would leave Next hidden.
			btnNext.IsVisible = true;
			switch (sp)
			{
				case Steps.DosingRoutine:
					App.Analytics.LogScreenView("Dosing Routine");
					Title = MyDoseCoach.Resources.Localization.Strings.toolbar_onboarding_0;
					LeftButtonStyle = LeftButtonStyle.None;

					btnNext.Text = MyDoseCoach.Resources.Localization.Strings.onboarding_next_button;
					dosingRoutineView.Value.BindingContext = WizardVM.Value;
					// InitializePage runs on every visit, not only when the view is first created,
					// so the view reloads from Cp each time.
					dosingRoutineView.Value.InitializePage(Cp);
					subPageContent.Content = dosingRoutineView.Value;
					break;

				case Steps.DoseRecommendation:
					App.Analytics.LogScreenView("Dose Recommendation");
					Title = MyDoseCoach.Resources.Localization.Strings.toolbar_onboarding_1;
					LeftButtonStyle = LeftButtonStyle.Back;

					btnNext.Text = MyDoseCoach.Resources.Localization.Strings.onboarding_next_button;
					doseRecommendationView.Value.BindingContext = WizardVM.Value;
					doseRecommendationView.Value.InitializePage(Cp);
					subPageContent.Content = doseRecommendationView.Value;
					break;

				case Steps.Notification:
					App.Analytics.LogScreenView("Notification");
					Title = MyDoseCoach.Resources.Localization.Strings.toolbar_onboarding_2;
					LeftButtonStyle = LeftButtonStyle.Back;

					btnNext.IsVisible = false;

					// Unlike the other steps, this one sets the content before it calls
					// InitializePage.
					notificationView.Value.BindingContext = WizardVM.Value;
					subPageContent.Content = notificationView.Value;
					notificationView.Value.InitializePage(Cp);
					break;

				case Steps.Summary:
					App.Analytics.LogScreenView("Summary");
					Title = MyDoseCoach.Resources.Localization.Strings.toolbar_onboarding_4;
					LeftButtonStyle = LeftButtonStyle.Back;
					// After a care plan update the summary has no back button, which matches the
					// check in OnBackButtonPressed.
					switch (WizardMode)
					{
						case WizardMode.FIRSTRUN:
							btnNext.Text = MyDoseCoach.Resources.Localization.Strings.onboarding_tutorial_04_NextButton;
							break;
						case WizardMode.UPDATECAREPLAN:
							btnNext.Text = MyDoseCoach.Resources.Localization.Strings.onboarding_tutorial_04_NextButton;
							LeftButtonStyle = LeftButtonStyle.None;
							break;
						case WizardMode.SETTINGS:
							btnNext.Text = MyDoseCoach.Resources.Localization.Strings.onboarding_tutorial_04_DoneButton;
							break;
					}



					instructionsView.Value.BindingContext = WizardVM.Value;
					instructionsView.Value.InitializePage(Cp);
					subPageContent.Content = instructionsView.Value;
					break;

				default:
					break;
			}
		}

		private async void Next_Clicked(object sender, EventArgs e)
		{

			await WizardButtonClick();

		}

		/// <summary>
		/// On the summary step this either activates the care plan or closes the page. On any other
		/// step it moves to the next step.
		/// </summary>
		private async Task WizardButtonClick()
		{
			if (CurrentSubPage == Steps.Summary)
			{
				if (WizardMode == WizardMode.FIRSTRUN || WizardMode == WizardMode.UPDATECAREPLAN)
				{
					var patient = App.MDCDatabase.Patient();

					IsBusy = true;
					// Local status, the preference, the activation entry and the sync marker
					// change only after the server reports success. A failed call leaves them
					// untouched and shows an alert.
					var resCarePlanActivation = await App.NetworkManager.ActivateCarePlan(patient.ExternalId, Cp.PlanID);
					if (resCarePlanActivation.Success)
					{
						Cp.ActivationDate = App.Now;
						await App.MDCDatabase.ChangeCarePlanStatus(Cp, Managers.Database.DataSource.CarePlanStatus.active);
						Xamarin.Essentials.Preferences.Set("showWizardPage", false);


						//adding activation entry
						await SetActivationEntry(Cp.Id, App.Now);


						//stores from which time on new recordings are going to be sent to the server
						Managers.ConfigurationManager.StoreServerSyncUUIDForObservations(Cp.Id);

						await App.StatusManager.UpdateAppStatus();

						IsBusy = false;
					}
					else
					{
						App.Analytics.LogEventCategory("Error", "Dose Plan Activation", null);
						IsBusy = false;
						await DisplayAlert(MyDoseCoach.Resources.Localization.Strings.onboarding_activation_error, MyDoseCoach.Resources.Localization.Strings.onboarding_activation_error_body, MyDoseCoach.Resources.Localization.Strings.OK);
					}
				}
				else
				{
					// Close is started without being awaited.
					Close().Forget();
				}

				// Runs after either branch on the summary step, including when activation failed.
				App.NotificationManager.UpdateNotifications();
			}
			else
			{
				// For example, DoseRecommendation (1) becomes Notification (2). This branch never
				// runs from Summary, so the step can't go past the last enum value.
				SetSubPage(CurrentSubPage + 1);
			}
		}

		/// <summary>
		/// Saves a CARE_PLAN_ACTIVATION titration entry for the plan. The recorded date and the
		/// user-specified date are both the given date, and the timezone is worked out from that
		/// date for the server.
		/// </summary>
		private async Task SetActivationEntry(long id, DateTime date)
		{

			var te = new TitrationEntry
			{
				FKCarePlan = id,
				DataType = (int)Utils.Enums.TitrationEntryDataTypeEnum.CARE_PLAN_ACTIVATION,
				DateRecorded = date,
				DateSpecifiedByUser = date,
				DateSpecifiedByUserTimezone = TimeUtils.GetTimeZoneForServer(date)
			};
			await App.MDCDatabase.SaveTitrationEntry(te);
		}


		/// <summary>
		/// For example, Notification (2) goes back to DoseRecommendation (1). On DosingRoutine (0)
		/// the press does nothing.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			// Steps start at 0, so the first step has nowhere to go back to, and the summary after
			// a care plan update offers no way back. Returning true always consumes the hardware
			// back press, so this never pops the page; only Close() leaves it.
			if (CurrentSubPage > 0 && !(CurrentSubPage == Steps.Summary && WizardMode == WizardMode.UPDATECAREPLAN))
				SetSubPage(CurrentSubPage - 1);
			return true;
		}

		/// <summary>
		/// The close button appears only in settings mode, and it leaves without activating
		/// anything.
		/// </summary>
		private void BaseTitlePage_RightButtonClicked(object sender, EventArgs e)
		{
			Close().Forget();
		}
	}
}
