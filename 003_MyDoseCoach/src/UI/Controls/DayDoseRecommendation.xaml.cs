/*
 * Shows one day's dose recommendation as a Grid holding two items and a separator line, all
 * declared in XAML. ReverseOrder swaps which item sits in row 0. TopItemVisibility acts on
 * whichever item is currently in row 0. LastItem restyles the bottom item and its text. Both
 * TopItemVisibility and LastItem write bottomItem's background, so whichever setter runs last
 * decides it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DayDoseRecommendation : Grid
    {
        public static readonly BindableProperty DayNumberProperty = BindableProperty.Create(
            propertyName: "DayNumber",
            returnType: typeof(int),
            declaringType: typeof(int),
            defaultValue: 1,
            defaultBindingMode: BindingMode.OneWay);

        public int DayNumber
        {
            get => (int)GetValue(DayNumberProperty);
            set => SetValue(DayNumberProperty, value);
        }

        private bool _reverseOrder = false;
        public bool ReverseOrder
        {
            get
            {
                return _reverseOrder;
            }
            set
            {
                _reverseOrder = value;
                // When true, topItem moves to row 1 and bottomItem to row 0; only their rows
                // change, not which field refers to which item.
                Grid.SetRow(topItem, value ? 1 : 0);
                Grid.SetRow(bottomItem, value ? 0 : 1);
            }
        }

        public bool TopItemVisibility
		{
			get
			{
                // Without reversal topItem is in row 0; with reversal bottomItem is, so this
                // always targets the item shown on top.
                if (!ReverseOrder)
                    return topItem.Content.IsVisible;

                return bottomItem.Content.IsVisible;
			}
			set
			{
                if (ReverseOrder)
                {
                    bottomItem.Content.IsVisible = value;
                    // A hidden item's panel becomes transparent instead of staying white.
                    bottomItem.BackgroundColor = value
                        ? Color.White
                        : Color.Transparent;
                }
				else
				{
                    topItem.Content.IsVisible = value;
                    topItem.BackgroundColor = value
                        ? Color.White
                        : Color.Transparent;
                }
			}
		}

        private bool _lastItem = false;
        public bool LastItem
        {
            get
            {
                return _lastItem;
            }
            set
            {
                _lastItem = value;
                SeparatorLine.StrokeColor = value ? Color.Transparent : Color.White;
                // This applies to bottomItem even when ReverseOrder is set, so after a reversal it
                // restyles the item shown in row 0.
                bottomItem.BackgroundColor = value
                    ? (Color)Application.Current.Resources["Color_panel_insulin_header"]
                    : Color.White;
                bottomItem.TextColor = value ? Color.White : Color.Black;
                // The localized text holds literal backslash-n pairs, which are turned into real
                // line breaks here.
                bottomItem.Text = value
                    ? MyDoseCoach.Resources.Localization.Strings.onboarding_tutorial_01_part2.Replace("\\n", Environment.NewLine)
                    : MyDoseCoach.Resources.Localization.Strings.onboarding_tutorial_01_fbg;
            }
        }

        public DayDoseRecommendation()
        {
            InitializeComponent();
        }
    }
}
