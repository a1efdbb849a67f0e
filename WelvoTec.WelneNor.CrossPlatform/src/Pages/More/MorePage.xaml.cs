/*
 * Displays app details, terms and acknowledgement buttons and a list of items, all tied to
 * MoreViewModel. SetupSubscriptions registers every ReactiveUI binding on one CompositeDisposable,
 * so they are released together. Label text then feeds accessibility bindings, logo taps switch
 * the view model's mode, and list taps run the selection command.
 */
using System;
using System.Reactive.Disposables;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using ReactiveUI;
using Xamarin.Forms;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using System.Reactive.Linq;
using System.Linq;
using WelvoTec.WelneNor.CrossPlatform.Controls;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
    public partial class MorePage : BaseRxContentPage<MoreViewModel>
    {
        public MorePage()
        {
            InitializeComponent();
            // The title comes from the localized string resources, not from the view model.
            Title = Strings.PageTitle_More;
        }

        protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            this.OneWayBind(ViewModel, vm => vm.AppTitle, v => v.appTitleLabel.Text).DisposeWith(eventSubscriptions);
            this.OneWayBind(ViewModel, vm => vm.Version, v => v.appVersionLabel.Text).DisposeWith(eventSubscriptions);
            this.OneWayBind(ViewModel, vm => vm.BetaEndpoint, v => v.betaEndpointLabel.Text).DisposeWith(eventSubscriptions);
            this.OneWayBind(ViewModel, vm => vm.Copyright, v => v.copyrightLabel.Text).DisposeWith(eventSubscriptions);
            this.OneWayBind(ViewModel, vm => vm.TermsTitle, v => v.termsButton.Text).DisposeWith(eventSubscriptions);
            this.BindCommand(ViewModel, vm => vm.ShowTermsCommand, v => v.termsButton).DisposeWith(eventSubscriptions);
            this.OneWayBind(ViewModel, vm => vm.AckTitle, v => v.ackButton.Text).DisposeWith(eventSubscriptions);
            this.BindCommand(ViewModel, vm => vm.ShowAckCommand, v => v.ackButton).DisposeWith(eventSubscriptions);
            this.OneWayBind(ViewModel, vm => vm.Items, v => v.moreList.ItemsSource).DisposeWith(eventSubscriptions);
            // SelectedItem is bound two ways, so setting it to null in Handle_ItemTapped also
            // clears the view model's value.
            this.Bind(ViewModel, vm => vm.SelectedItem, v => v.moreList.SelectedItem).DisposeWith(eventSubscriptions);
            // The command runs on the ListView ItemTapped event rather than its default event.
            this.BindCommand(ViewModel, vm => vm.ItemSelectedCommand, v => v.moreList,nameof(ListView.ItemTapped)).DisposeWith(eventSubscriptions);

            SetupAccessibilitySupport(eventSubscriptions);
        }
        
        private void SetupAccessibilitySupport(CompositeDisposable eventSubscriptions)
        {
            // Null or empty text is filtered out, so a label's accessibility value is only updated
            // once it has real text.
            this.WhenAnyValue(x => x.appTitleLabel.Text)
                .Where(x => !x.IsNullOrEmpty())
                .BindAccessibilityTo(appTitleLabel)
                .DisposeWith(eventSubscriptions);
            this.WhenAnyValue(x => x.appVersionLabel.Text)
                .Where(x => !x.IsNullOrEmpty())
                .BindAccessibilityTo(appVersionLabel)
                .DisposeWith(eventSubscriptions);
            this.WhenAnyValue(x => x.copyrightLabel.Text)
                .Where(x => !x.IsNullOrEmpty())
                .BindAccessibilityTo(copyrightLabel)
                .DisposeWith(eventSubscriptions);
        }
       
        private void OnWelvoTecLogoTapped(object sender, EventArgs args)
        {
            // ViewModel is used without a null check here, unlike in Handle_ItemTapped.
            ViewModel.BetaModeCommand.Execute(null);
        }

        private void OnQldGovLogoTapped(object sender, EventArgs args)
        {
            ViewModel.ProductionModeCommand.Execute(null);
        }

        private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The pattern match skips taps when nothing is selected or the selection is not a
            // drawer item.
            if (moreList.SelectedItem is IMoreDrawerItemViewModel drawerItem)
            {
                ViewModel?.ItemSelectedCommand?.Execute(drawerItem);
                // Clearing the selection stops the tapped row from staying highlighted.
                moreList.SelectedItem = null;
            }
        }
    }
}
