/*
 * Shows a modal dialog with a title, a message and a set of buttons, and reports the pressed
 * button through a task. Show creates a TaskCompletionSource, pushes the page modally and returns
 * that task. A button click pops the page and completes the task with that button's value. The
 * hardware back button does the same with Abort.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI
{
    public partial class MessageDialog : BaseDialogPage
    {
        private TaskCompletionSource<DialogButtonEnum> tcs;

        public Task<DialogButtonEnum> Show(INavigation navigation)
        {
            var currentTcs = new TaskCompletionSource<DialogButtonEnum>();
            SetTcs(currentTcs);

            // The push is not awaited, so the caller gets the task at once and awaits the user's
            // choice instead.
            navigation.PushModalAsync(this, AnimateTransition);

            return currentTcs.Task;
        }

        private void SetTcs(TaskCompletionSource<DialogButtonEnum> t)
        {
            tcs = t;
        }

        public MessageDialog(string title, string message, params DialogButton[] dialogButtons)
        {
            InitializeComponent();

            BackgroundColor = Color.Black.MultiplyAlpha(0.4);

            lbTitle.Text = title;
            lbTitle.TextColor = (Color)Application.Current.Resources["Color_toolbar_background"];
            lbMessage.Text = message;

            // Two buttons or fewer sit side by side in columns, and three or more stack in rows.
            // Each button takes the index it got when added, for example 0, 1, 2.
            var displayColumns = dialogButtons.Count() <= 2;

            foreach (var b in dialogButtons)
            {
                if (string.IsNullOrWhiteSpace(b.Text))
                    b.Text = b.Button.ToString();
                b.Clicked += Btn_Clicked;

                slButtons.Children.Add(b);

                if (displayColumns)
                    Grid.SetColumn(b, slButtons.Children.Count() - 1);
                else
                    Grid.SetRow(b, slButtons.Children.Count() - 1);
            }
        }

        private void Btn_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var dialogButton = sender as DialogButton;
                await SetResult(dialogButton.Button);
            });
        }

        protected async Task SetResult(DialogButtonEnum result)
        {
            // The result is set only while this page is on the modal stack. It is set after the
            // pop finishes, so the awaiting caller resumes with the dialog already closed.
            if (Application.Current.MainPage.Navigation.ModalStack.Contains(this))
            {
                await Application.Current.MainPage.Navigation.PopModalAsync(AnimateTransition);
                tcs.SetResult(result);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await SetResult(DialogButtonEnum.Abort);
            });

            // Returning true stops the default back navigation, so the page is closed only through
            // SetResult.
            return true;
        }
    }
}
