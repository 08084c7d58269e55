/*
 * Builds the history page and asks its history view to load its data straight after the XAML is
 * initialised.
 */
namespace MyDoseCoach.UI.Pages
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryPage : BaseTitlePage
    {
        public HistoryPage()
        {
            this.InitializeComponent();
            // This runs after InitializeComponent, because historyView only exists once the XAML
            // has been loaded.
            this.historyView.RefreshData();
        }
    }
}
