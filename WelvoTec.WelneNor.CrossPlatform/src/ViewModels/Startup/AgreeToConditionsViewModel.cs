/*
 * Backs the conditions-of-use screen. Two flags, IsBusy and HasError, are combined into the single
 * derived flag IsBusyOrHasError. AgreeCommand records acceptance of the conditions and replaces
 * the application's root page with the tabbed navigation page.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamvvm;
using Xamarin.Forms;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup
{
    /// <summary>
    /// View Model for the ViewModels/Startup/AgreeToConditionsViewModel page.
    /// </summary>    
    public class AgreeToConditionsViewModel : BaseRxViewModel
    {
        private readonly IAccountSettings _accountSettings;

        public override string AnalyticsTitle => "Agree To Conditions";

        public string Url => "https://app.example/plan-your-journey/conditions-of-use";

        [Reactive] public bool IsBusy { get; set; }


        [Reactive] public bool HasError { get; set; }


        /// <summary>
        /// Read-only output property filled by the subscription set up in the constructor; for
        /// example IsBusy true and HasError false gives true, and it is false only when both are
        /// false.
        /// </summary>
        [ObservableAsProperty] public bool IsBusyOrHasError { get; }


        // Command Properties
        public ReactiveCommand<Unit, Unit> AgreeCommand { get; private set; }

        public AgreeToConditionsViewModel(IAccountSettings accountSettings)
        {
            _accountSettings = accountSettings;
            AgreeCommand = ReactiveCommand.Create(Agree);
            Title = Strings.PageTitle_Conditions;
            // Watches both flags and recomputes the OR on the main thread scheduler; the
            // subscription is added to EventSubscriptions so it is disposed together with the view
            // model's other event subscriptions.
            this.WhenAnyValue(x => x.IsBusy, x => x.HasError).ObserveOn(RxApp.MainThreadScheduler).Select(x => x.Item1 || x.Item2).ToPropertyEx(this, vm => vm.IsBusyOrHasError).DisposeWith(EventSubscriptions);
        }

        /// <summary>
        /// Sets IsBusy first so the derived flag turns true, then stores 1 as the accepted terms
        /// version. Navigation pages are registered with the current factory before the tabbed page
        /// is created from it; the cast throws if that factory is of another type. Setting MainPage
        /// to a new NavigationPage removes this page from the navigation stack.
        /// </summary>
        private void Agree()
        {
            IsBusy = true;
            _accountSettings.TermsAndConditionsVersion = 1;
            NavigationPageRegistrations.RegisterNavigationPages((XamvvmFormsRxUIFactory)XamvvmCore.CurrentFactory);
            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(this.GetPageAsNewInstance<TabbedNavigationViewModel>() as Page);
        }
    }
}
