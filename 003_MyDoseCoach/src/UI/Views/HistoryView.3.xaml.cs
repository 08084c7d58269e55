using System;
using System.Linq;
using MyDoseCoach.Models;
using MyDoseCoach.Resources.Localization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Views
{
    public partial class HistoryView : Grid
    {
        private HistoryItemsGroup arg( TitrationEntry entry)
        {
            var foundGroup = HistoryItems.Where( x => x.DateStart.Date == entry.DateSpecifiedByUser.Date).FirstOrDefault();

            if (foundGroup == null )
            {

                // handle addition of non existent group heading for days with no entries
                var lastGroup = HistoryItems.LastOrDefault();
                if (  lastGroup != null )
                {
                    var daysDifference = ( lastGroup.DateStart.Date - entry.DateSpecifiedByUser.Date ).TotalDays;

                    if ( daysDifference > 1)
                    {
                        HistoryItems.Add(new HistoryItemsGroup(entry.DateSpecifiedByUser.Date.AddDays(1), 
                            daysDifference == 2 ? (DateTime?)null : lastGroup.DateStart.AddDays(-1)));

                    }
                }

                foundGroup = new HistoryItemsGroup(entry.DateSpecifiedByUser.Date, entry.DataType == 0, entry.DateSpecifiedByUser);
                HistoryItems.Add(foundGroup);
            }

            return foundGroup;
        }

        private DataTemplate CreateNoInfoTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Padding = new Thickness(5),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = Strings.HISTORY_LIST_NO_INFO_TEXT,
                    TextColor = Color.Black
                };
                label.BindingContextChanged += Template_BindingContextChanged;
                return label;
            });
        }
    }
}
