/*
 * Modal dialog that asks for text and reports the pressed button together with the entered text
 * through an awaitable task. Show stores a new completion source, pushes the page without awaiting
 * the push, and returns that source's task. Button clicks and the hardware back button both go
 * through SetResult, which pops the page and completes the task. Show must run before any button
 * is clicked, because SetResult completes the stored source.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Dialogs {
    public partial class DialogTextInput : BaseDialogPage {

        TaskCompletionSource<(DialogButtonEnum result, string text)> tcs;

        public Task<(DialogButtonEnum result, string text)> Show(INavigation navigation) {
            // The local variable hides the field; SetTcs is what stores it for SetResult.
            TaskCompletionSource<(DialogButtonEnum, string)> tcs = new TaskCompletionSource<(DialogButtonEnum, string)>();
            SetTcs(tcs);
            _ = navigation.PushModalAsync(this, AnimateTransition);
            return tcs.Task;
        }
        private void SetTcs(TaskCompletionSource<(DialogButtonEnum result, string text)> t) {
            this.tcs = t;
        }
        public DialogTextInput(string title, string message, params DialogButton[] dialogButtons) {
            InitializeComponent();
            BackgroundColor = Color.Black.MultiplyAlpha(0.4);
            lbTitle.Text = title;
            lbTitle.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["Color_toolbar_background"];
            lbMessage.Text = message;

            flexButtons.Direction = FlexDirection.Row;
            foreach (var btn in dialogButtons) {
                // A button with blank text shows its enum name instead.
                if (string.IsNullOrWhiteSpace(btn.Text)) btn.Text = btn.Button.ToString();
                btn.Clicked += Btn_Clicked;
                // Each button gets the same grow factor, so the buttons share the row equally.
                FlexLayout.SetGrow(btn, 0.5f);
                flexButtons.Children.Add(btn);
            }
        }

        private void Btn_Clicked(object sender, EventArgs e) {
            Device.BeginInvokeOnMainThread(async () => {
                var btn = sender as DialogButton;
                // The entry text is read when the click is handled on the main thread.
                await SetResult((btn.Button, PayerEntry.Text));
            });
        }
        protected async Task SetResult((DialogButtonEnum result, string text) result) {
            // Once this page has left the modal stack, later calls do nothing, so the task is not
            // completed twice.
            if (Application.Current.MainPage.Navigation.ModalStack.Contains(this)) {
                await Application.Current.MainPage.Navigation.PopModalAsync(AnimateTransition);
                tcs.SetResult(result);
            }
        }

        protected override bool OnBackButtonPressed() {
            Device.BeginInvokeOnMainThread(async () => {
                await SetResult((DialogButtonEnum.Abort, ""));
            });
            // Returning true consumes the back press; the dialog closes itself with Abort and
            // empty text.
            return true;
        }
    }
}
