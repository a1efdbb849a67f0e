/*
 * Shows the view model's active alerts, switching between the alert list and an empty-state
 * container by item count, and shows a close toolbar item when the view model enables the menu.
 * Tapping a row passes that alert to the view model's announcer dialog command.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static WelvoTec.WelneNor.CrossPlatform.i18n.Resx.Strings;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
    public partial class ActiveAlertsPage : BaseRxContentPage<ActiveAlertsViewModel>
    {
		public ActiveAlertsPage()
		{
			InitializeComponent();
		}

		protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            // This rule and the next are complementary, so with a count of 0 only the empty-state
            // container shows, and with 3 only the list shows.
            this.WhenAnyValue(vm => vm.ViewModel.ActiveAlertItems.Count)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(arg => arg > 0)
                .BindTo(this, v => v.activeAlertsList.IsVisible)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.ActiveAlertItems.Count)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(arg => arg < 1)
                .BindTo(this, v => v.noResultsContainer.IsVisible)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.ActiveAlertItems)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.activeAlertsList.ItemsSource)
                .DisposeWith(eventSubscriptions);

            // Marshalled to the main thread because toolbar items are UI state.
            this.WhenAnyValue(x => x.ViewModel.IsMenuEnabled)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => SetupToolbarItems(x))
                .DisposeWith(eventSubscriptions);
        }

		private void SetupToolbarItems(bool isEnabled)
        {
            if (isEnabled)
            {
                var toolbarItem = new ToolbarItem
                {
                    Text = Modal_Close_Popup
                };

                // Resolved by name against the page's binding context, so the view model must
                // expose CloseCommand.
                toolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("CloseCommand"));

                ToolbarItems.Add(toolbarItem);
                return;
            }

            // Clears every toolbar item, not only the close item.
            ToolbarItems.Clear();
        }

		private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Reads the list's selection rather than the event's tapped item.
            if (activeAlertsList.SelectedItem is ActiveAlertItem item)
            {
                ViewModel?.OpenAnnouncerDialogCommand?.Execute(item);
                // Resetting the selection stops the row from staying highlighted.
                activeAlertsList.SelectedItem = null;
            }
        }    
    }
}
