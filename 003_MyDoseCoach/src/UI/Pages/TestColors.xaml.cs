using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestColors : BaseTitlePage
    {
        public TestColors()
        {
            InitializeComponent();

            // Only merged dictionaries are walked, so colours declared directly in the application
            // resources are not listed.
            foreach (var dictionary in Application.Current.Resources.MergedDictionaries)
            {
                foreach (var key in dictionary.Keys)
                {
                    object obj = dictionary[key];
                    if (obj.GetType() == typeof(Color))
                    {
                        Frame testLabel = new Frame { HeightRequest = 20, CornerRadius = 0, BackgroundColor = (Color)obj };

                        // The white label background keeps the key readable on dark swatches.
                        testLabel.Content = new Label { Text = key, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center, HorizontalOptions= LayoutOptions.Center };
                        st.Children.Add(testLabel);
                    }
                }
            }
        }
    }
}
