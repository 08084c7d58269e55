/*
 * Draws a row of wizard step markers in a Grid and colors each one by its position relative to the
 * selected step. Setting StepsNumber rebuilds the row: it creates WizardStep frames in Auto-width
 * columns and binds each frame's border and background colors to SelectedIndex through the two
 * converters, with the step itself as the converter parameter. SelectedIndex has no change
 * callback, so only those bindings repaint the steps when it changes.
 */
using MyDoseCoach.UI.Themes;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WizardSteps : Grid
	{
		/// <summary>
		/// Changing this value calls CreateSteps, which rebuilds every step.
		/// </summary>
		public static readonly BindableProperty StepsNumberProperty =
			BindableProperty.Create(nameof(StepsNumber), typeof(int), typeof(int), 0, BindingMode.OneWay, propertyChanged: CreateSteps);


		public static readonly BindableProperty SelectedIndexProperty =
		BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(int), 0, BindingMode.OneWay);

		public class BorderColorConverter : IValueConverter
        {
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// value is SelectedIndex and parameter is the step being painted, as set up in
				// Init.
				var wizardStep = parameter as WizardStep;
				// A step after the selection gets the fixed gray; the selected step and those
				// before it get the theme's white.
				if ((int)value < wizardStep.Index)
					return Color.FromHex("#FFDDD9D3");
				else if ((int)value > wizardStep.Index)
					return ThemesManager.CurrentTheme["white"];
				else
					return ThemesManager.CurrentTheme["white"];
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				return Color.White;
			}
		}

		public class BackgroundColorConverter : IValueConverter
		{
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				var wizardStep = parameter as WizardStep;
				// Same split as the border converter, except the selected step is transparent:
				// with SelectedIndex 1, step 0 is white, step 1 transparent and step 2 gray.
				if ((int)value < wizardStep.Index)
					return Color.FromHex("#FFDDD9D3");
				else if ((int)value > wizardStep.Index)
					return ThemesManager.CurrentTheme["white"];
				else
					return Color.Transparent;
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				return Color.White;
			}
		}

		public int StepsNumber
        {
            get { return (int)GetValue(StepsNumberProperty); }
            set { SetValue(StepsNumberProperty, value); }
        }
		public int SelectedIndex
		{
			get { return (int)GetValue(SelectedIndexProperty); }
			set { SetValue(SelectedIndexProperty, value); }
		}

		public WizardSteps()
		{
			InitializeComponent();
		}

		static void CreateSteps(BindableObject bindable, object oldValue, object newValue)
        {
			(bindable as WizardSteps).Init();
		}

		/// <summary>
		/// Clearing first keeps a rebuild from stacking new steps onto old ones. The loop runs
		/// StepsNumber-1 times, so StepsNumber 4 gives steps 0 to 2 in columns 0 to 2.
		/// </summary>
		private void Init()
        {
			this.Children.Clear();
			this.ColumnDefinitions.Clear();
			for (int i = 0; i < StepsNumber-1; i++)
			{ 
				this.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				
				var step = new WizardStep
				{
					CornerRadius = 0,
					Index = i, WParent = this,
					HasShadow= false
				};
				this.Children.Add(step);
				Grid.SetColumn(step,i);
				var colorBinding = new Binding("SelectedIndex", BindingMode.OneWay, new BorderColorConverter(), step);
				var bgColorBinding = new Binding("SelectedIndex", BindingMode.OneWay, new BackgroundColorConverter(), step);
				// Makes this control the binding source, so the SelectedIndex path resolves
				// against WizardSteps rather than the step.
				step.BindingContext = this;
				step.SetBinding(Frame.BorderColorProperty, colorBinding);
				step.SetBinding(BackgroundColorProperty, bgColorBinding);
			}
        }
	}
}
