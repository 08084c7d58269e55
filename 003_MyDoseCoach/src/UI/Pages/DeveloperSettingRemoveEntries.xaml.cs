/*
 * Shows every stored titration entry as a tappable list and deletes an entry when it is tapped.
 * DevSetEntryCell is the row template: it binds three labels to the Date, Type and Value of each
 * DevEntryModel. The page copies App.MDCDatabase.Titrations into an ObservableCollection in
 * DateRecorded order. A tap removes the entry from the database by its tID and from the
 * collection, and the collection change makes the ListView drop the row.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using MyDoseCoach.Managers;
using MyDoseCoach.Managers.Navigation;
using MyDoseCoach.Models;
using System.Collections.ObjectModel;
using MyDoseCoach.Extensions;

namespace MyDoseCoach.UI.Pages
{
    /// <summary>
    /// The ListView sets each cell's BindingContext to its DevEntryModel item, so the bindings
    /// below resolve against that item.
    /// </summary>
    public class DevSetEntryCell : ViewCell
    {
        public DevSetEntryCell()
        {
            SetupCell();
        }

        private void SetupCell()
        {
            var stack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,

                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(16),
            };

            var lblDate = new Label
            {
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            };
            var lblType = new Label();
            var lblValue = new Label
            {
                FontSize = 16,
                FontAttributes = FontAttributes.Bold
            };

            // The binding paths must match DevEntryModel property names; a path that doesn't match
            // leaves that label empty and raises no error.
            lblDate.SetBinding(Label.TextProperty, new Binding("Date"));
            lblType.SetBinding(Label.TextProperty, new Binding("Type"));
            lblValue.SetBinding(Label.TextProperty, new Binding("Value"));

            stack.Children.Add(lblDate);
            stack.Children.Add(lblType);
            stack.Children.Add(lblValue);

            View = stack;
        }
    }

    public partial class DeveloperSettingRemoveEntries : BaseTitlePage
    {
        public ObservableCollection<DevEntryModel> entries { get; set; }

        public DeveloperSettingRemoveEntries()
        {
            InitializeComponent();

            ReloadEntries();
        }

        private void ReloadEntries()
        {
            // Rows have a fixed height because the ListView does not size rows from their content
            // here.
            lstView.RowHeight = 120;
            Title = "Titration Entries";
            // Setup Entry Display List
            lstView.ItemTemplate = new DataTemplate(typeof(DevSetEntryCell));
            // Setup ListView Event
            lstView.ItemTapped += (o, e) => {

                var list = o as ListView;

                var entry = list.SelectedItem as DevEntryModel;

                DeleteRow(entry.tID);
                entries.Remove(entry);
            };

            entries = new ObservableCollection<DevEntryModel>();
            
            // Rows are ordered by DateRecorded, but the date shown is DateSpecifiedByUser, so the
            // shown dates need not be in order.
            foreach (TitrationEntry e in App.MDCDatabase.Titrations.OrderBy(x => x.DateRecorded))
            {
                var devEntry = new DevEntryModel();
                devEntry.tID = e.Id;
                // Produces the long date, then " - ", then the short time, each passed through
                // ToStringCulture.
                devEntry.Date = e.DateSpecifiedByUser.ToLongDateString().ToStringCulture() + " - " + e.DateSpecifiedByUser.ToShortTimeString().ToStringCulture();
                devEntry.Type = Utils.Enums.TitrationEntryDataTypeChecks.GetTitrationEntryDataType(e.DataType);
                devEntry.Value = e.VisualizationValue;
                entries.Add(devEntry);
            }

            lstView.ItemsSource = entries;
            BasePageContent = lstView;
        }

        /// <summary>
        /// Looks the entry up by id and deletes it only if found; being async void, the caller
        /// continues without waiting for the delete.
        /// </summary>
        private async void DeleteRow(long row)
        {
            var delete = App.MDCDatabase.TitrationEntry(row);
            if(delete != null)
            {
                await App.MDCDatabase.DeleteTitrationEntry(delete);
            }
        }
    }
}
