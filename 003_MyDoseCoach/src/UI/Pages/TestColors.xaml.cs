/*
 * Shows a labelled swatch for each Color resource in the application's merged resource
 * dictionaries and stacks the swatches in the page's st container.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestColors : BaseTitlePage
    {
        public TestColors()
        {
            // Runs first so that st exists before swatches are added to it.
            InitializeComponent();

            foreach (var dictionary in Application.Current.Resources.MergedDictionaries)
            {
                foreach (var key in dictionary.Keys)
                {
                    object resource = dictionary[key];
                    // The type must match exactly, so only Color values get a swatch and other
                    // resources are skipped.
                    if (resource.GetType() == typeof(Color))
                    {
                        Frame swatch = new Frame { HeightRequest = 20, CornerRadius = 0, BackgroundColor = (Color)resource };

                        // The white background keeps the key readable on any swatch color.
                        swatch.Content = new Label { Text = key, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center, HorizontalOptions= LayoutOptions.Center };
                        st.Children.Add(swatch);
                    }
                }
            }
        }
    }
}
