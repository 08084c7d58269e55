/*
 * A base page that puts caller-supplied content under a title bar with a left button, a right
 * button and a bindable background color. The left and right styles set each button's text and
 * visibility. A tap on the left button closes the page or runs custom back handling, and a tap on
 * the right button is passed on through an event. On iOS, the title and content are padded by the
 * device safe-area insets.
 */
using MyDoseCoach.PlatformAPI;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyDoseCoach.Extensions;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseTitlePage : BasePage
    {
        /// <summary>
        /// The default value is read from the application resources when the type is first used, so
        /// Application.Current must already exist by then.
        /// </summary>
        public static readonly BindableProperty TitleBackgroundColorProperty = BindableProperty.Create("TitleBackgroundColor", typeof(Color), typeof(Color), Application.Current.Resources["Color_toolbar_background"], BindingMode.OneWay, null);
        /// <summary>
        /// When true and the left style is Back, a left tap calls OnBackButtonPressed instead of
        /// Close.
        /// </summary>
        public bool BackButtonCustom { get; set; }

        public Color TitleBackgroundColor
        {
            get { return (Color)GetValue(TitleBackgroundColorProperty); }
            set { SetValue(TitleBackgroundColorProperty, value); }
        }

        LeftButtonStyle _leftButtonStyle;
        RightButtonStyle _rightButtonStyle;

        public BaseTitlePage()
        {
            InitializeComponent();
            TitleBackgroundColor = (Color)Application.Current.Resources["Color_toolbar_background"];
            // The top inset keeps the title bar clear of the top safe area, and the bottom inset
            // keeps the content clear of the bottom one.
            if (Device.RuntimePlatform == "iOS")
            {
                gTitle.Padding = new Thickness(0, PlatformAPI.PlatformAPI.GetSafeArea().Top, 0, 0);
                gridContent.Padding = new Thickness(0, 0, 0, PlatformAPI.PlatformAPI.GetSafeArea().Bottom);
            }

        }

        public event EventHandler RightButtonClicked;

        public Xamarin.Forms.View BasePageContent
        {
            get
            {
                return gridContent.Content;
            }
            set
            {
                gridContent.Content = value;
            }
        }

        public LeftButtonStyle LeftButtonStyle
        {
            get
            {
                return _leftButtonStyle;
            }
            set
            {
                _leftButtonStyle = value;
                // Any value without a case here, None included, sets the text to null.
                leftButton.Text = value switch
                {
                    LeftButtonStyle.Burger => "\uF000",
                    LeftButtonStyle.Back => "\uF001",
                    LeftButtonStyle.Exit => "\uF002",
                    LeftButtonStyle.Close => "\uF003",
                    LeftButtonStyle.Menu => "\uF004",
                    _ => null,
                };
                leftButton.IsVisible = value != LeftButtonStyle.None;
            }
        }

        public RightButtonStyle RightButtonStyle
        {
            get
            {
                return _rightButtonStyle;
            }
            set
            {
                _rightButtonStyle = value;

                // Styles without a case here, None included, get null text.
                rightButton.Text = value switch
                {
                    RightButtonStyle.Burger => "\uF000",
                    RightButtonStyle.Exit => "\uF002",
                    RightButtonStyle.Close => "\uF003",
                    RightButtonStyle.Menu => "\uF004",
                    _ => null,
                };
                rightButton.IsVisible = value != RightButtonStyle.None;
            }
        }

        private void leftButton_Clicked(object sender, EventArgs e)
        {
            // Burger, Menu and None fall through, so a left tap does nothing for them.
            if (this.LeftButtonStyle.IsOneOf(LeftButtonStyle.Close, LeftButtonStyle.Exit, LeftButtonStyle.Back))
            {
                if (BackButtonCustom && LeftButtonStyle == LeftButtonStyle.Back)
                {
                    OnBackButtonPressed();
                    return;
                }
                // Forget is called on the task that Close returns, so this handler does not await
                // it.
                Close().Forget();
            }
        }

        private void rightButton_Clicked(object sender, EventArgs e)
        {
            // Subscribers receive the button as the sender, not the page.
            RightButtonClicked?.Invoke(sender, e);
        }
    }
}
