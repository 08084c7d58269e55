/*
 * Hosts caller-supplied content in a page shell, pads it for the iOS safe area, and toggles the
 * logo and product-name label.
 */
using MyDoseCoach.Resources.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseBootStrapStart : BasePage
    {
        /// <summary>
        /// Forwards to gridContent, so setting it replaces whatever the grid shows.
        /// </summary>
        public View BasePageContent { get => gridContent.Content; set => gridContent.Content = value; }

        public BaseBootStrapStart(bool showLogo = true)
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                // Only top and bottom insets are applied.
                gridMain.Padding = new Thickness(0, PlatformAPI.PlatformAPI.GetSafeArea().Top, 0, PlatformAPI.PlatformAPI.GetSafeArea().Bottom);
            }

            // FlowDirection is read once here, so later direction changes leave this label
            // unchanged.
            lbProductName.IsVisible = FlowDirection == FlowDirection.RightToLeft;
            MDCLogo.IsVisible = showLogo;
        }

    }

}
