using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogTextInput : BaseDialogPage
    {
    }
}
