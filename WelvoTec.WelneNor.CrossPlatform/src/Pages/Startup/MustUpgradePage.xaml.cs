/*
 * Full-screen Xamarin.Forms page for MustUpgradeViewModel that hides the navigation bar and sets
 * the app's main page bar text colour to white while visible.
 */
using WelvoTec.WelneNor.CrossPlatform.Controls;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Startup
{
    public partial class MustUpgradePage : BaseRxContentPage<MustUpgradeViewModel>
    {
        public MustUpgradePage()
        {
            InitializeComponent();
            // Turning off the iOS safe area lets the layout extend under the status bar and notch.
            On<iOS>().SetUseSafeArea(false);
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Sets black on leaving rather than restoring whatever colour was set before.
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.Black);
        }
    }
}
