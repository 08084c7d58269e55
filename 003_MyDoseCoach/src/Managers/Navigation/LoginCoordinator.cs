/*
 * Shows the login page, or the password update page for a given update type, through each page's
 * Show with false.
 */
using MyDoseCoach.UI.Pages;

namespace MyDoseCoach.Managers.Navigation
{
    public class LoginCoordinator: ICoordinator
    {

        public LoginCoordinator() { }

        public void Start()
        {
            var login = new LoginPage();
            login.Show(false);
        }

        public void StartUpdatePassword(LoginUpdate.LoginUpdateType type)
        {
            var login = new LoginUpdate(type);
            login.Show(false);
        }
    }
}
