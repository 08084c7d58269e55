using MyDoseCoach.UI.Pages;
using Xamarin.Forms;

namespace MyDoseCoach.Managers.Navigation
{
    public class RegistrationCoordinator : ICoordinator
    {
        public RegistrationCoordinator()
        {
        }

        /// <summary>
        /// This is the beginning of the registration
        /// This screen, is shown introducing the user to the registration step
        /// </summary>        
        public void Start()
        {
            var page = new ConfirmIdentityPage();

            // Replaces the root page, so no earlier page stays on the back stack.
            Application.Current.MainPage = new NavigationPage(page)
            {
                BarTextColor = Color.White
            };
        }
    }
}
