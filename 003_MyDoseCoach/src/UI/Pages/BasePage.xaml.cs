/*
 * Lets a page push itself onto the main page's navigation, modally or not, and pop itself off the
 * stack that holds it.
 */
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BasePage : ContentPage
    {
        protected bool AnimateTransition { get; set; }

        public BasePage()
        {
            InitializeComponent();
        }

        public Task Show(bool modal = false)
        {
            // When the displayed page has this exact runtime type, nothing is pushed, so a second
            // instance of the same page type can't stack on top.
            if (App.GetDisplayedPage().GetType() == GetType()) return Task.CompletedTask;

            if (modal)
                return Application.Current.MainPage.Navigation.PushModalAsync(this, AnimateTransition);

            return Application.Current.MainPage.Navigation.PushAsync(this, AnimateTransition);
        }

        public Task Close()
        {
            var navigation = Application.Current.MainPage.Navigation;

            // The modal stack is checked first; a page in neither stack completes at once.
            if (navigation.ModalStack.Contains(this))
                return navigation.PopModalAsync(AnimateTransition);

            if (navigation.NavigationStack.Contains(this))
                return navigation.PopAsync(AnimateTransition);

            return Task.CompletedTask;
        }
    }
}
