using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestFonts : BaseTitlePage
    {
        public TestFonts()
        {
            InitializeComponent();

            // Each alias is named in the default font, then a sample is written in the alias itself.
            foreach (var alias in new[] { CustomFonts.Regular, CustomFonts.Light, CustomFonts.Monospaced })
            {
                st.Children.Add(new Label { Text = alias, FontSize = 12, TextColor = Color.Gray });
                st.Children.Add(new Label { Text = "The quick brown fox jumps over the lazy dog 0123456789", FontFamily = alias, FontSize = 18 });
            }

            // The Icons font only draws the glyphs of CustomFonts.
            st.Children.Add(new Label { Text = CustomFonts.Icons, FontSize = 12, TextColor = Color.Gray });
            st.Children.Add(new Label
            {
                Text = string.Join(" ", CustomFonts.FABurger, CustomFonts.FABack, CustomFonts.FAExit, CustomFonts.FAClose, CustomFonts.FAMenu,
                    CustomFonts.FANext, CustomFonts.FACheck, CustomFonts.FADoubleCheck, CustomFonts.Insuline, CustomFonts.Clock, CustomFonts.FBG),
                FontFamily = CustomFonts.Icons,
                FontSize = 30
            });
        }
    }
}
