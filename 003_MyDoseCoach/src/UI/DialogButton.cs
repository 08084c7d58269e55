/*
 * Builds a rounded, toolbar-coloured button that fills its row and carries which dialog button it
 * stands for.
 */
namespace MyDoseCoach.UI
{
    using Xamarin.Forms;

    public class DialogButton : Button
    {
        /// <summary>
        /// Read-only, so the role is fixed at construction and a click handler can read it back
        /// from the sender.
        /// </summary>
        public DialogButtonEnum Button { get; }

        public DialogButton(DialogButtonEnum dialogButton, string text)
        {
            this.Button = dialogButton;
            this.Text = text;
            this.CornerRadius = 10;
            // Both colours are looked up in the application resources when the button is built, so
            // a missing key or a non-Color value throws here.
            this.BackgroundColor = (Color)App.Current.Resources["Color_toolbar_background"];
            this.TextColor = (Color)App.Current.Resources["Color_toolbar_text"];
            this.Padding = new Thickness(8);
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
        }
    }
}
