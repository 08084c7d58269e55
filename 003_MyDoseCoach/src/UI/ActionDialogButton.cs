using System;
using Xamarin.Forms;

namespace MyDoseCoach.UI
{
    /// <summary>
    /// Buttons which are used on dialogs (<see cref="ActionDialogPage"/> as an example)
    /// </summary>
    public class ActionDialogButton : Button
    {
        /// <summary>
        /// This action will executed when button will be clicked. So you can specify your after click action in constructor
        /// </summary>
        public Action OnButtonClick { get; }
        /// <summary>
        /// Instance of <see cref="ActionDialogPage"/>. This needed for closing
        /// </summary>
        public ActionDialogPage ParentDialog { get; set; }


        /// <summary>
        /// Initializes new instance of <see cref="ActionDialogButton"/>
        /// </summary>
        /// <param name="text">Button text</param>
        /// <param name="onButtonClick">Action, which will be executed after button will be clicked</param>
        public ActionDialogButton(string text, Action onButtonClick)
        {
            Text = text;

            OnButtonClick = onButtonClick;

            CornerRadius = 0;
            // Both colours are cast from app resources, so the keys must exist and hold Color
            // values or construction throws.
            BackgroundColor = (Color)Application.Current.Resources["Color_toolbar_background"];
            TextColor = (Color)Application.Current.Resources["Color_toolbar_text"];
            Padding = new Thickness(8);
            Clicked += DialogButton_Clicked;

            // Fills the row so the flex layout can share width between the buttons.
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        private void DialogButton_Clicked(object sender, EventArgs e)
        {
            // Closes first, so the dialog is already popped before the caller's action runs.
            // ParentDialog is set only when the button is passed to an ActionDialogPage; a button
            // used elsewhere throws here.
            ParentDialog.Close();
            OnButtonClick?.Invoke();
        }
    }
}
