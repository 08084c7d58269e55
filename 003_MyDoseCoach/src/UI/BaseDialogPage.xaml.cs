/*
 * Defines the shared base for dialog pages: the compiled XAML is loaded, two bindable colours with
 * defaults style the activity indicator overlay, and on iOS the page is shown as an
 * over-full-screen modal.
 */
namespace MyDoseCoach.UI
{
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration;
    using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
    using Xamarin.Forms.Xaml;
    using iOSPage = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseDialogPage
    {

        /// <summary>
        /// FromHex reads eight digits as alpha then red, green and blue, so this default is a
        /// partly transparent grey.
        /// </summary>
        public static readonly BindableProperty ActivityIndicatorBackgroundColorProperty =
            BindableProperty.Create(nameof(ActivityIndicatorBackgroundColor), typeof(Color), typeof(Color), Color.FromHex("#CCC0C0C0"), propertyChanged: null);

        public static readonly BindableProperty ActivityIndicatorColorProperty =
            BindableProperty.Create(nameof(ActivityIndicatorColor), typeof(Color), typeof(Color), Color.Black, propertyChanged: null);

        public Color ActivityIndicatorBackgroundColor
        {
            get => (Color)GetValue(ActivityIndicatorBackgroundColorProperty);
            set => SetValue(ActivityIndicatorBackgroundColorProperty, value);
        }

        public Color ActivityIndicatorColor
        {
            get => (Color)GetValue(ActivityIndicatorColorProperty);
            set => SetValue(ActivityIndicatorColorProperty, value);
        }

        protected bool AnimateTransition { get; set; }

        public BaseDialogPage()
        {
            this.InitializeComponent();
            // OverFullScreen keeps the presenting page drawn underneath, so it can show through a
            // translucent dialog; other platforms ignore this iOS-only setting.
            iOSPage.SetModalPresentationStyle(this.On<iOS>(), UIModalPresentationStyle.OverFullScreen);
        }
    }
}
