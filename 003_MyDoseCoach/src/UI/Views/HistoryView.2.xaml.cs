using MyDoseCoach.UI.Controls;
using MyDoseCoach.UI.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Views
{
    public partial class HistoryView : Grid
    {
        public HistoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the grouped history list in code and registers "self" and "list" for name lookup.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            var cultureConverter = new CultureValueConverter();
            var noInfoTemplate = new DataTemplate(LoadNoInfoTemplate);
            var fbgTemplate = new DataTemplate(LoadFbgTemplate);
            var lbsTemplate = new DataTemplate(LoadLbsTemplate);
            var insulinTemplate = new DataTemplate(LoadInsulinTemplate);
            var newDoseCycleTemplate = new DataTemplate(LoadNewDoseCycleTemplate);
            var carePlaneTemplate = new DataTemplate(LoadCarePlaneTemplate);

            var dataTemplateSelector = new HistoryDataTemplateSelector
            {
                CarePlaneTemplate = carePlaneTemplate,
                FBGTemplate = fbgTemplate,
                InsulinTemplate = insulinTemplate,
                LBSTemplate = lbsTemplate,
                NewDoseCycleTemplate = newDoseCycleTemplate,
                NoInfoTemplate = noInfoTemplate
            };

            var resources = new ResourceDictionary();
            resources.Add("cv", cultureConverter);
            resources.Add("noInfoTemplate", noInfoTemplate);
            resources.Add("fbgTemplate", fbgTemplate);
            resources.Add("lbsTemplate", lbsTemplate);
            resources.Add("insulinTemplate", insulinTemplate);
            resources.Add("newDoseCycleTemplate", newDoseCycleTemplate);
            resources.Add("carePlaneTemplate", carePlaneTemplate);
            resources.Add("dataTemplateSelector", dataTemplateSelector);
            Resources = resources;

            var collectionView = new CollectionView
            {
                Margin = new Thickness(20, 0, 20, 0),
                IsGrouped = true,
                ItemTemplate = dataTemplateSelector,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 1 },
                GroupHeaderTemplate = new DataTemplate(LoadGroupHeaderTemplate)
            };

            nameScope.RegisterName("self", this);
            if (StyleId == null)
            {
                StyleId = "self";
            }
            nameScope.RegisterName("list", collectionView);
            if (collectionView.StyleId == null)
            {
                collectionView.StyleId = "list";
            }

            self = this;
            list = collectionView;

            Children.Add(collectionView);
        }
    }
}
