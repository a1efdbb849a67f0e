/*
 * Registration screen that binds its link label and register button to view-model commands and
 * disables the button while busy. Subscriptions go into the disposable passed to
 * SetupSubscriptions, so they end when it is disposed. The main page's bar text turns white on
 * appearing and back to black on disappearing.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Linq;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Startup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationPage : BaseRxContentPage<RegistrationViewModel>
    {
        public RegistrationPage()
        {
            InitializeComponent();
            // Turns off the iOS safe area so content can reach the screen edges; the navigation
            // bar is hidden too.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), false);
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {            
            this.BindCommand(ViewModel, vm => vm.ShowConditionsOfUseCommand, v => v.linkLabel).DisposeWith(eventSubscriptions);
            this.BindCommand(ViewModel, vm => vm.RegisterCommand, v => v.registerButton).DisposeWith(eventSubscriptions);
            // Observes the page's own IsBusy and switches to the main thread before touching the
            // button; true disables it.
            this.WhenAnyValue(vm => vm.IsBusy)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => registerButton.IsEnabled = !x)
                .DisposeWith(eventSubscriptions);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.Black);
        }
    }
}
