/*
 * Shows a full-screen page without navigation bar or iOS safe-area insets, and sets the root
 * page's bar text colour to white while visible, then to black on leaving.
 */
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Startup
{
    public partial class EndOfLifePage : BaseRxContentPage<EndOfLifeViewModel>
    {
        public EndOfLifePage()
        {
            InitializeComponent();
            // Disabling the safe area lets content extend under the iOS status bar and notch.
            On<iOS>().SetUseSafeArea(false);
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Setting this on MainPage affects the app's root navigation bar, not just this page.
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.Black);
        }
    }
}
