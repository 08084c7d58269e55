/*
 * Developer tools page: it stores a clock offset for mocked time, opens the entry-removal page,
 * creates the unit tests, throws a test exception and starts the login flow.
 */
using System;
using MyDoseCoach.Managers;
using MyDoseCoach.Managers.Navigation;
using MyDoseCoach.UnitTesting;
using MyDoseCoach.Utils;
using Xamarin.Essentials;
using MyDoseCoach.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    public partial class DeveloperSettings : BaseTitlePage
    {
        public DeveloperSettings()
        {
            InitializeComponent();
            // The picker starts from App.Now rather than the real clock.
            timePicker.DateTime = App.Now;
        }

        public void Save_Mocked_Date(object sender, EventArgs e)
        {
            // The offset is stored as signed milliseconds from the real clock; for example,
            // picking a time two hours ahead stores about 7200000.
            var diff = (timePicker.DateTime - DateTime.Now).TotalMilliseconds;
            Preferences.Set("mockTimeOffsetMilliseconds", diff);
            // After saving, navigation returns to the root page.
            Application.Current.MainPage.Navigation.PopToRootAsync();
        }

        private async void RemoveEntries(object sender, EventArgs e)
        {
            var page = new DeveloperSettingRemoveEntries();
            await page.Show();
        }

        private async void StartUnitTesting(object sender, EventArgs e)
        {
            // Only constructs MainUnitTest; the instance is not kept.
            var mainTest = new MainUnitTest();
        }

        private void DummyError_Clicked(object sender, EventArgs e)
        {
            throw new Exception("Dummy Error");
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            var coordinator = new LoginCoordinator();
            coordinator.Start();
        }
    }
}
