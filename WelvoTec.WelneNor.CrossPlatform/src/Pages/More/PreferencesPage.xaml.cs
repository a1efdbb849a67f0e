/*
 * Code-behind for a preferences screen where the user picks which page opens at start and which
 * colour theme the app uses. Tap handlers hand each choice to the view model. Two reactive
 * subscriptions watch the view model's selection flags and rewrite each button's screen-reader
 * name and help text to match. The view model is told to save when the page disappears.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
    public partial class PreferencesPage : BaseRxContentPage<PreferencesViewModel>
    {
        /// <summary>
        /// InitializeComponent builds the named XAML controls, so it must run before anything
        /// touches planHomeScreenButton, fromTimePicker and the rest.
        /// </summary>
        public PreferencesPage() : base()
        {
            InitializeComponent();

            Title = Strings.PageTitle_Preferences;
        }

        /// <summary>
        /// Each WhenAnyValue merges three view model flags into one tuple and emits whenever any of
        /// them changes. DistinctUntilChanged drops a tuple equal to the last one, so the labels
        /// are not reset for nothing. ObserveOn moves the work to the main thread, because control
        /// properties are changed there. Each subscription is added to EventSubscriptions, so it
        /// ends when that collection is disposed.
        /// </summary>
        protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {

            // Home screen accessibility labels
            this.WhenAnyValue(x => x.ViewModel.PlanPageIsSelected, 
                              x => x.ViewModel.FavouritesPageIsSelected, 
                              x => x.ViewModel.TimetablePageIsSelected)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => {
                    // planHomeScreenButton
                    if(x.Item1)
                    {
                    	// Each button is set from its own flag, so this code does not force
                    	// exactly one to be on. For example, the tuple (true, false, false) gives
                    	// Plan "on" and both Favourites and Timetable "off".
                    	planHomeScreenButton.SetAutomationPropertiesName("Plan. Switch button, on.");
                	    planHomeScreenButton.SetAutomationPropertiesHelpText($"Plan is your home screen.");
                    } else {
                    	planHomeScreenButton.SetAutomationPropertiesName("Plan. Switch button, off.");
                	    planHomeScreenButton.SetAutomationPropertiesHelpText($"Tap to make Plan your home screen when you start My Welvotec.");
                    }
                    
                    // favouritesHomeScreenButton
                    if(x.Item2)
                    {
                    	favouritesHomeScreenButton.SetAutomationPropertiesName("Favourites. Switch button, on.");
                	    favouritesHomeScreenButton.SetAutomationPropertiesHelpText($"Favourites is your home screen.");
                    } else {
                    	favouritesHomeScreenButton.SetAutomationPropertiesName("Favourites. Switch button, off.");
                	    favouritesHomeScreenButton.SetAutomationPropertiesHelpText($"Tap to make Favourites your home screen when you start My Welvotec.");
                    }
                    
                    // timetableHomeScreenButton
                    if(x.Item3)
                    {
                    	timetableHomeScreenButton.SetAutomationPropertiesName("Timetable. Switch button, on.");
                	    timetableHomeScreenButton.SetAutomationPropertiesHelpText($"Timetable is your home screen.");
                    } else {
                    	timetableHomeScreenButton.SetAutomationPropertiesName("Timetable. Switch button, off.");
                	    timetableHomeScreenButton.SetAutomationPropertiesHelpText($"Tap to make Timetable your home screen when you start My Welvotec.");
                    }
                })
                .DisposeWith(EventSubscriptions);
            
            // This works the same way as the home screen block, with the light, dark and device
            // theme flags in that order as Item1, Item2 and Item3.
            this.WhenAnyValue(x => x.ViewModel.LightThemeIsSelected, 
                              x => x.ViewModel.DarkThemeIsSelected, 
                              x => x.ViewModel.OsThemeIsSelected)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => {
                    // lightThemeButton
                    if(x.Item1)
                    {
                    	lightThemeButton.SetAutomationPropertiesName("Light theme. Switch button, on.");
                	    lightThemeButton.SetAutomationPropertiesHelpText($"Light theme is selected.");
                    } else {
                    	lightThemeButton.SetAutomationPropertiesName("Light theme. Switch button, off.");
                	    lightThemeButton.SetAutomationPropertiesHelpText($"Tap to make My Welvotec use light theme.");
                    }
                    
                    // darkThemeButton
                    if(x.Item2)
                    {
                    	darkThemeButton.SetAutomationPropertiesName("Dark theme. Switch button, on.");
                	    darkThemeButton.SetAutomationPropertiesHelpText($"Dark theme is selected.");
                    } else {
                    	darkThemeButton.SetAutomationPropertiesName("Dark theme. Switch button, off.");
                	    darkThemeButton.SetAutomationPropertiesHelpText($"Tap to make My Welvotec use dark theme.");
                    }
                    
                    // deviceThemeButton
                    if(x.Item3)
                    {
                    	deviceThemeButton.SetAutomationPropertiesName("Device theme. Switch button, on.");
                	    // The platform name in the text comes from Device.RuntimePlatform. Any
                	    // platform other than iOS is described as Android.
                	    deviceThemeButton.SetAutomationPropertiesHelpText($"Your theme is the same as your {(Device.RuntimePlatform == Device.iOS ? "iOS" : "Android")} settings.");
                    } else {
                    	deviceThemeButton.SetAutomationPropertiesName("Device theme. Switch button, off.");
                	    deviceThemeButton.SetAutomationPropertiesHelpText($"Tap to make My Welvotec use the same theme as your {(Device.RuntimePlatform == Device.iOS ? "iOS" : "Android")} settings.");
                    }
                })
                .DisposeWith(EventSubscriptions);
        }

        /// <summary>
        /// These handlers only forward the tap to the view model. The matching accessibility text
        /// changes later, when the view model's flags change and the subscriptions above run.
        /// </summary>
        private void Handle_Plan_Tapped(object sender, EventArgs e)
        {
            ViewModel.SelectPlanAsHomePage();
        }

        private void Handle_Favourites_Tapped(object sender, EventArgs e)
        {
            ViewModel.SelectFavouritesAsHomePage();
        }

        private void Handle_Timetable_Tapped(object sender, EventArgs e)
        {
            ViewModel.SelectTimetableAsHomePage();
        }

        private void Handle_LightTheme_Tapped(object sender, EventArgs e)
        {
            ViewModel.SelectLightAsTheme();
        }

        private void Handle_DarkTheme_Tapped(object sender, EventArgs e)
        {
            ViewModel.SelectDarkAsTheme();
        }

        private void Handle_OsTheme_Tapped(object sender, EventArgs e)
        {
            ViewModel.SelectOsAsTheme();
        }

        /// <summary>
        /// Tapping the From or To row moves focus to its time picker, so a tap anywhere on the row
        /// reaches the picker.
        /// </summary>
        private void Handle_From_Tapped(object sender, EventArgs e)
        {
            fromTimePicker.Focus();
        }

        private void Handle_To_Tapped(object sender, EventArgs e)
        {
            toTimePicker.Focus();
        }

        /// <summary>
        /// The base method runs first. Saving here means that leaving the page by any route stores
        /// the current choices.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ViewModel.Save();
        }
    }
}
