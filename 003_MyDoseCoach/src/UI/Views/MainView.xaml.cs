/*
 * Code-behind for a page that exposes a two-way bindable Date and forwards taps to other code.
 * Taps on the two group boxes go to the HomeVM held in the binding context, while the icon label
 * tap goes to the app's home coordinator.
 */
using System;
using MyDoseCoach.Resources.Localization;
using Xamarin.Forms.Xaml;
using MyDoseCoach.UI.Pages.ViewModels;

namespace MyDoseCoach.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainView
    {
        /// <summary>
        /// The default App.Now is read once, when the static field initialises, so every instance
        /// defaults to that same moment.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty DateProperty = Xamarin.Forms.BindableProperty.Create(
            nameof(Date),
            typeof(DateTime),
            typeof(DateTime),
            App.Now,
            Xamarin.Forms.BindingMode.TwoWay);

        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        /// <summary>
        /// Evaluates to null whenever the binding context is not a HomeVM, and the handlers below
        /// call it without checking.
        /// </summary>
        private HomeVM MainViewModel => BindingContext as HomeVM;

        public MainView()
        {
            InitializePage();
        }

        private void InitializePage()
        {
            InitializeComponent();
        }

        #region events
        private void GroupBoxFBG_OnClick(object sender, EventArgs e)
        {
            MainViewModel.EditOrAddFBG();
        }

        private void GroupBoxInsulin_OnClick(object sender, EventArgs e)
        {
            MainViewModel.EditOrAddInsulinDose();
        }

        void IconLabel_OnClick(object sender, EventArgs e)
        {
            App.HomeCoordinator.StartLBGPage();
        }
        #endregion
    }
}
