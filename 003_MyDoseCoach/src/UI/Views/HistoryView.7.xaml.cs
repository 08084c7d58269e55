using MyDoseCoach.Resources.Localization;
using MyDoseCoach.UI.Controls;
using MyDoseCoach.UI.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyDoseCoach.Models;
using MyDoseCoach.Services;
using MyDoseCoach.ViewModels;
using MyDoseCoach.Helpers;

namespace MyDoseCoach.UI.Views
{
	public partial class HistoryView : Grid
	{
		private View LoadNewDoseCycleTemplate()
		{
			// The centre column sizes to the label and the two star columns split what is left, so
			// the lines on either side stay equal in length.
			var grid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star }
				},
				ColumnSpacing = 0
			};
			grid.BindingContextChanged += Template_BindingContextChanged;

			// With a height of 1 and centred vertically, each BoxView draws as a thin rule level
			// with the label text.
			var leftLine = new BoxView
			{
				HeightRequest = 1,
				VerticalOptions = LayoutOptions.Center,
				Color = Color.Black
			};
			grid.Children.Add(leftLine);

			var label = new Label
			{
				Margin = new Thickness(20, 0, 20, 0),
				Padding = new Thickness(5),
				FontAttributes = FontAttributes.Bold,
				FontFamily = "Light",
				FontSize = 14,
				HorizontalTextAlignment = TextAlignment.Center,
				Text = Strings.HISTORY_LIST_NEW_DOSE_PLAN,
				TextColor = Color.Black
			};
			Grid.SetColumn(label, 1);
			grid.Children.Add(label);

			var rightLine = new BoxView
			{
				HeightRequest = 1,
				VerticalOptions = LayoutOptions.Center,
				Color = Color.Black
			};
			Grid.SetColumn(rightLine, 2);
			grid.Children.Add(rightLine);

			return grid;
		}

		private View LoadTextTemplate()
		{
			var grid = new Grid();
			grid.BindingContextChanged += Template_BindingContextChanged;

			var label = new LabelHtml
			{
				Margin = new Thickness(8, 8, 8, -10),
				HorizontalTextAlignment = TextAlignment.Center
			};
			label.SetBinding(Label.TextProperty, "Text");

			var frame = new Frame
			{
				Margin = new Thickness(0, 10, 0, 10),
				Padding = new Thickness(1),
				HasShadow = false,
				IsClippedToBounds = true,
				Content = label
			};
			grid.Children.Add(frame);

			return grid;
		}

		private View LoadHeaderTemplate()
		{
			var label = new Label
			{
				TextColor = Color.White
			};
			label.SetBinding(Label.TextProperty, "Header");
			return label;
		}
	}

	/// <summary>
	/// Each template property can be left unset, and then the selector returns null for that kind.
	/// </summary>
	public class HistoryDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate CarePlaneTemplate { get; set; }
		public DataTemplate InsulinTemplate { get; set; }
		public DataTemplate LBSTemplate { get; set; }
		public DataTemplate FBGTemplate { get; set; }
		public DataTemplate NoInfoTemplate { get; set; }
		public DataTemplate NewDoseCycleTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			// A null item, or one that is not a BaseHistoryItem, throws here rather than falling
			// back to NoInfoTemplate.
			switch ((item as BaseHistoryItem).ModelType)
			{
				case BaseHistoryItem.HistoryItemType.CarePlane:
					return CarePlaneTemplate;

				case BaseHistoryItem.HistoryItemType.Insulin:
					return InsulinTemplate;

				case BaseHistoryItem.HistoryItemType.LBS:
					return LBSTemplate;

				case BaseHistoryItem.HistoryItemType.FBG:
					return FBGTemplate;

				case BaseHistoryItem.HistoryItemType.NewDoseCycle:
					return NewDoseCycleTemplate;

				// Any other ModelType value gets the NoInfoTemplate layout, so a new kind shows
				// that until it is given its own case.
				default:
					return NoInfoTemplate;
			}
		}
	}
}
