/*
 * Modal page that shows each preformatted result string as its own Label in ResultsList. The close
 * handler pops the modal that BaseTest pushed.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UnitTesting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestResultsPage : ContentPage
    {
        public TestResultsPage(List<string> results)
        {
            InitializeComponent();
            SetupList(results);

        }

        private void SetupList(List<string> results)
        {
            foreach (var item in results)
            {
                Label label = new Label
                {
                    Text = item
                };
                // ResultsList is defined in the XAML, so InitializeComponent must run before
                // SetupList is called.
                ResultsList.Children.Add(label); 
            }
        }

        private void close_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
