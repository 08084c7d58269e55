/*
 * Shows dosing instructions and fills a titration-day container with views the bound wizard view
 * model builds from a care plan.
 */
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.UI.Controls;
using MyDoseCoach.UI.Pages.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DoseRecommendationView : Grid
	{
		/// <summary>
		/// Null unless BindingContext is a WizardViewModel, in which case InitializePage throws.
		/// </summary>
		private WizardViewModel WizardVM => BindingContext as WizardViewModel;
		public DoseRecommendationView()
		{
			InitializeComponent();
		}

		public void InitializePage(MyDoseCoach.Models.CarePlanEntity Cp)
		{
			DoseInstructions.Text = string.Format(Strings.onboarding_tutorial_01_part1, Strings.product_name);
			var listItems = WizardVM.SetDosingRecommendationView(Cp);

			// Clearing first keeps repeated calls from stacking duplicate day rows.
			TitrationDays.Children.Clear();
			foreach (var item in listItems)
			{
				TitrationDays.Children.Add(item);
			}
		}
	}
}
