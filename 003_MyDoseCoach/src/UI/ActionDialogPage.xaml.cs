using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI
{
    /// <summary>
    /// Represents a custom dialog. You can add buttons to it in <see cref="ActionDialogButton"/>
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionDialogPage : BaseDialogPage
    {
        /// <summary>
        /// Needed for internal truks of showing "dialog" window. Do not try to change it.
        /// </summary>
        private TaskCompletionSource<bool> tcs;

        /// <summary>
        /// Determines, whether user will be able to go back for this page (if true, user is able to go back, if false - no)
        /// </summary>
        public bool CanGoBack { get; set; } = true;

        /// <summary>
        /// Initializes new instance of <see cref="ActionDialogPage"/>
        /// </summary>
        /// <param name="title">Dialog title</param>
        /// <param name="message">Dialog message</param>
        /// <param name="buttons">Buttons (<see cref="ActionDialogButton"/>)</param>
        public ActionDialogPage(string title, string message, params ActionDialogButton[] buttons)
        {
            InitializeComponent();
            BackgroundColor = Color.Black.MultiplyAlpha(0.4);

            lbTitle.Text = title;
            lbTitle.TextColor = (Color)Application.Current.Resources["Color_toolbar_background"];


            lbMessage.Text = message;

            flexButtons.AlignItems = FlexAlignItems.Center;
            flexButtons.Direction = FlexDirection.Row;
            flexButtons.JustifyContent = FlexJustify.SpaceAround;

            // Each button must know its dialog before it is clicked, or its click handler fails.
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].ParentDialog = this;

                flexButtons.Children.Add(buttons[i]);
                // Equal grow factors let the buttons split the row evenly; three buttons each take
                // a third.
                FlexLayout.SetGrow(buttons[i], 0.5f);
                buttons[i].Margin = new Thickness(0, 1, 0, 0);
            }

        }

        /// <summary>
        /// Event, which will be executed when user do back
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (CanGoBack)
                Close();
            // Always reports the back press as handled. When CanGoBack is false, the dialog stays
            // open.
            return true;
        }

        /// <summary>
        /// Closes current page
        /// </summary>
        /// <param name="dialogResult">The result, which will be returned in <seealso cref="Show(INavigation)"/> method. Default - false</param>
        public void Close(bool dialogResult = false)
        {
            // Close always goes through the main page's navigation, whatever INavigation was
            // passed to Show.
            if (Application.Current.MainPage == null)
                throw new Exception("MainPage is NULL");
            // Only a dialog still on the modal stack completes its task. A second Close, or a back
            // press after a button click, does nothing instead of setting the result twice.
            if (Application.Current.MainPage.Navigation.ModalStack.Contains(this))
            {
                // The pop is not awaited. The result is set at once, so the awaiting caller
                // resumes before the close animation ends.
                Application.Current.MainPage.Navigation.PopModalAsync(AnimateTransition);
                tcs.SetResult(dialogResult);
            }
        }

        /// <summary>
        /// Shows current page
        /// </summary>
        /// <param name="navigation">INavigation, which will be used. Specify here YOUR navigation (For an instance: PageName.Navigation)</param>
        public Task<bool> Show(INavigation navigation)
        {
            // A fresh source per Show replaces any earlier one, so only the latest Show's task
            // receives the result.
            var tcs = new TaskCompletionSource<bool>();
            SetTcs(tcs);
            navigation.PushModalAsync(this, AnimateTransition);
            return tcs.Task;
        }

        /// <summary>
        /// Sets TaskCompletionSource for this page
        /// </summary>
        private void SetTcs(TaskCompletionSource<bool> t)
        {
            tcs = t;
        }
    }
}
