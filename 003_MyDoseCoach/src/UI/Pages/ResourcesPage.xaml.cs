/*
 * Builds the resources screen and picks which set of resource items to show based on whether the
 * local database holds a patient record.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyDoseCoach.UI.Views;
using MyDoseCoach.Resources;
using MyDoseCoach.Resources.Localization;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResourcesPage : BaseTitlePage
    {
        public ResourcesPage()
        {
            InitializeComponent();
            // When Patient() returns null, the UNACTIVATED item set is shown; otherwise the
            // INFORMATION set is shown.
            this.BasePageContent = new ResourcesView((App.MDCDatabase.Patient()==null)? ShowResourcesItemTypeEnum.UNACTIVATED: ShowResourcesItemTypeEnum.INFORMATION);
        }
    }
}
