/*
 * Shows instructions with an optional back button; its button handler replaces the app's root page
 * with a fresh navigation stack starting at the main page.
 */
using MyDoseCoach.Resources.Localization;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    public partial class InstructionsPage : BaseTitlePage
    {
        public InstructionsPage(bool showBackButton)
        {
            if (showBackButton)
                LeftButtonStyle = LeftButtonStyle.Back;

            InitializeComponent();
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            // Replacing the root page drops the current navigation history, so back cannot return
            // here.
            Application.Current.MainPage = new NavigationPage(new MainPage());
        }
    }
}
