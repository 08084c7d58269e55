/*
 * A list cell whose visual content is defined in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DosePlanViewCell : ViewCell
    {
        public DosePlanViewCell()
        {
            // Builds the controls declared in the XAML and attaches them to this cell.
            InitializeComponent();
        }
    }
}
