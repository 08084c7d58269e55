/*
 * Shows one of four sub-views inside gridContent, chosen by the SubPages value, and refreshes the
 * visible one whenever the page appears. Each view is built lazily on first use and kept for the
 * life of the page. OnAppearing raises OnViewAppearing, and its handler refreshes the data. For
 * Home that means updating app status, running the titration engine on the active care plan and
 * reloading the home view model. For Resources it refreshes the resource list. isFirstTime stops
 * the Home selection made during construction from raising the event before the page has appeared.
 */
using System;
using System.Collections.Concurrent;
using MyDoseCoach.Resources;
using MyDoseCoach.Managers;
using MyDoseCoach.Models;
using MyDoseCoach.TitrationEngine;
using MyDoseCoach.UI.Controls;
using MyDoseCoach.UI.Pages.ViewModels;
using MyDoseCoach.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyDoseCoach.Resources.Localization;
using System.Threading.Tasks;
using System.Threading;

namespace MyDoseCoach.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// ImageTextButton_OnClick casts the button's int straight to this enum, so these numbers
        /// pick the page; an int outside 0–3 matches no case in SetSubPage and only sets
        /// CurrentSubPage.
        /// </summary>
        public enum SubPages
        {
            Home = 0,
            Instructions = 1,
            History=2,            
            Resources=3            
        }

        /// <summary>
        /// The default value is Home (0), which is also what the constructor selects.
        /// </summary>
        public static readonly BindableProperty CurrentSubPageProperty =
    BindableProperty.Create("CurrentSubPage", typeof(SubPages), typeof(SubPages),
        default(SubPages),
        BindingMode.OneWay, null, null);

      
        public SubPages CurrentSubPage
        {
            get { return (SubPages)GetValue(CurrentSubPageProperty); }
            set { SetValue(CurrentSubPageProperty, value); }
        }

        /// <summary>
        /// Raised by RefreshPage, and by SetSubPage when Home is selected again; the handler wired
        /// in the constructor is the only subscriber here.
        /// </summary>
        public event EventHandler<SubPages> OnViewAppearing;


        /// <summary>
        /// PublicationOnly lets concurrent first reads each build an instance, but only one is kept
        /// and returned afterwards.
        /// </summary>
        readonly Lazy<HomeVM> HomeViewModel = new Lazy<HomeVM>(() => new HomeVM(), System.Threading.LazyThreadSafetyMode.PublicationOnly);
        readonly Lazy<InstructionsView> Instructions = new Lazy<InstructionsView>(() => new InstructionsView(), System.Threading.LazyThreadSafetyMode.PublicationOnly);
        readonly Lazy<ResourcesView> ResourcesV = new Lazy<ResourcesView>(() => new ResourcesView(ShowResourcesItemTypeEnum.RESOURCES), System.Threading.LazyThreadSafetyMode.PublicationOnly);
        readonly Lazy<MainView> Main = new Lazy<MainView>(() => new MainView(), System.Threading.LazyThreadSafetyMode.PublicationOnly);       
        readonly Lazy<HistoryView> History = new Lazy<HistoryView>(() => new HistoryView(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Holds the care plan read the last time Instructions was shown.
        /// </summary>
        CarePlanEntity cp;
        /// <summary>
        /// Cleared only by the Home branch of the appearing handler, so the first Home refresh
        /// always comes from OnAppearing.
        /// </summary>
        bool isFirstTime = true;
        public MainPage()
        {         
            IsBusy = true;
            InitializeComponent();
           // Loaded before SetPages binds the view model, so Home has stored data before any
           // engine run.
           HomeViewModel.Value.LoadDBInfo();
            OnViewAppearing += MainPage_OnViewAppearing;
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // Insets the content by the device safe area so it stays clear of notches and
                    // home indicators.
                    Padding = new Thickness(0, PlatformAPI.PlatformAPI.GetSafeArea().Top,0, PlatformAPI.PlatformAPI.GetSafeArea().Bottom);
                }
            }           
            // Must follow InitializeComponent because SetSubPage writes to gridContent.
            SetPages();
        }

        async void MainPage_OnViewAppearing(object sender, SubPages e)
        {
            if (this.CurrentSubPage == SubPages.Home)
            {
                isFirstTime = false;
                IsBusy = true;              
                await App.StatusManager.UpdateAppStatus();     
                // With no active care plan the engine and reload are skipped and IsBusy is still
                // cleared.
                CarePlanEntity c = CarePlanManager.GetActiveCP();
                if (c != null)
                {
                    await RunEngineMainPage(c);
                    // Reloading after the engine run lets the view model pick up values the engine
                    // wrote.
                    HomeViewModel.Value.LoadDBInfo(); //reload with new values
                    Main.Value.Date = App.Now;
                }
                IsBusy = false;
              
            }
            else if (this.CurrentSubPage == SubPages.Resources)
            {
                // History is not handled here; it refreshes each time SetSubPage shows it.
                ResourcesV.Value.RefreshData();
            }          
        }

        void ImageTextButton_OnClick(object sender, int e)
        {
            SetSubPage((SubPages)e);
        }    

		void SetPages()
        {
			// The wizard view model is created once, and each later visit only calls
			// InitializePage.
			Instructions.Value.BindingContext = new WizardViewModel();
            SetSubPage(SubPages.Home);
		}


        void SetSubPage(SubPages sp)
        {
            // Set before the switch so a handler raised from the Home case reads the new page.
            CurrentSubPage = sp;
            try
            {
                switch (sp)
                {
                    case SubPages.Home:
                        App.Analytics.LogScreenView("Home Page");
                        this.Title = Strings.main_activity_toolbar_title;                       
                        Main.Value.BindingContext = HomeViewModel.Value;
                        Main.Value.Date = App.Now;
                        gridContent.Content = Main.Value;                  

                        // Example: at construction isFirstTime is true, so nothing is raised;
                        // after the first appearance, tapping Home raises the event and reruns the
                        // engine.
                        if (!isFirstTime)
                        {
                            OnViewAppearing?.Invoke(this, CurrentSubPage);                      
                        }
                        break;
                    case SubPages.Instructions:
                        App.Analytics.LogScreenView("Instruction Page");
                        // Re-read on every visit so the instructions match the current active
                        // plan.
                        cp = CarePlanManager.GetActiveCP();
                        Instructions.Value.InitializePage(cp);
                        this.Title = Strings.activity_heading_clinicians_instructions;
                        gridContent.Content = Instructions.Value;
                        break;                    
                    case SubPages.History:
                        App.Analytics.LogScreenView("History Page");                       
                        this.Title = Strings.activity_heading_history;
                        gridContent.Content = History.Value;
                        History.Value.RefreshData();
                        break;
                    case SubPages.Resources:
                        App.Analytics.LogScreenView("Resources Page");
                        this.Title = Strings.activity_heading_more;                          
                        gridContent.Content = ResourcesV.Value;
                        break;
                }
            }          
             catch (Exception ex)
            {
                // CurrentSubPage has already changed when an error from building or initialising a
                // view lands here.
                App.ExceptionHandler(ex);
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Yielding moves the refresh into a continuation that runs after OnAppearing has
            // returned to its caller.
            await Task.Yield();
            RefreshPage();
        }

        public void RefreshPage()
        {    
            OnViewAppearing?.Invoke(this, CurrentSubPage);                     
        }     

        async Task RunEngineMainPage(CarePlanEntity cp)
        {
            // The adherence check runs on the same care plan before the engine processes it.
            HomeViewModel.Value.CheckAndPromptForAdherence(cp); //check status of missed or partial doses
            await TitrationManager.RunEngine(cp);
        }

	}

}
