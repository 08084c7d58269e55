using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DosePlaneViewCell : ViewCell
    {
        public DosePlaneViewCell()
        {
            // Loads the compiled XAML row; bindings read each item's BindingContext.
            InitializeComponent();
        }
    }
}
