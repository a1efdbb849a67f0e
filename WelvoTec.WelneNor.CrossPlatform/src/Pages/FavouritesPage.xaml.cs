/*
 * Shows the favourites list and keeps it in step with FavouritesViewModel: grouped items,
 * selection and tap command are bound in both directions where needed, while reactive watchers
 * show the alert banner and loading indicator and scroll to the selected item. Bindings and
 * watchers are added to eventSubscriptions, and MessagingCenter messages pass deletions and
 * refresh progress on to the view model.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using ReactiveUI;
using ReactiveUI.XamForms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
  [XamlCompilation (XamlCompilationOptions.Compile)]
  public partial class FavouritesPage : BaseRxContentPage<FavouritesViewModel>
  {
    public FavouritesPage ()
    {
      InitializeComponent();
    }

    protected override void SetupSubscriptions(System.Reactive.Disposables.CompositeDisposable eventSubscriptions)
    {
      this.OneWayBind (ViewModel, vm => vm.SourceCollection.Groups, v => v.favouriteList.ItemsSource).DisposeWith (eventSubscriptions);
      this.Bind (ViewModel, vm => vm.SelectedItem, v => v.favouriteList.SelectedItem).DisposeWith (eventSubscriptions);
      // Raises ItemTappedCommand on the list's ItemTapped event, passing the current SelectedItem
      // as the command parameter.
      this.BindCommand(
        ViewModel,
        vm => vm.ItemTappedCommand,
        v => v.favouriteList,
        vm => vm.SelectedItem,
        nameof(ListView.ItemTapped)).DisposeWith(eventSubscriptions);

      // Viewmodel state watcher

      this.WhenAnyValue(x => x.ViewModel.SiteAlert)
        .DistinctUntilChanged()
        .ObserveOn(RxApp.MainThreadScheduler)
        .Select(x => x != null)
        .BindTo(this, v => v.siteAlertBannner.IsVisible)
        .DisposeWith(eventSubscriptions);

      // Fires again whenever any of the three values changes, but scrolls only when an item is
      // selected, the scroll flag is set and the page is visible.
      this.WhenAnyValue(x => x.ViewModel.SelectedItem, x => x.ViewModel.ShouldScrollToItem, x => x.ViewModel.IsVisible)
        .ObserveOn(RxApp.MainThreadScheduler)
        .Where(x => x.Item1 != null && x.Item2 && x.Item3)
        .Subscribe(x => ScrollToSelectedItem(x.Item1))
        .DisposeWith(eventSubscriptions);

      this.WhenAnyValue(x => x.ViewModel.IsLoading)
        .DistinctUntilChanged()
        .ObserveOn(RxApp.MainThreadScheduler)
        .BindTo(this, v => v.loadingIndicator.IsVisible)
        .DisposeWith(eventSubscriptions);

      // Message center

      MessagingCenter.Subscribe<FavouriteItemDeletedMessage>(this, nameof(FavouriteItemDeletedMessage), (result) =>
      {
        ViewModel.RemoveFavourite(result.FavouriteItem);
      });

      // Any status other than RefreshStarted ends loading, marks the view model visible and drops
      // this subscription, so later refresh messages are ignored unless SetupSubscriptions runs
      // again.
      MessagingCenter.Subscribe<FavouritesRefreshedMessage>(this, nameof(FavouritesRefreshedMessage), (result) =>
      {
        if (result.Status == FavouritesRefreshedMessage.FavouritesRefreshedStatus.RefreshStarted)
        {
          ViewModel.IsLoading = true;
        }
        else
        {
          ViewModel.VisibilityChanged(isVisible: true);
          ViewModel.IsLoading = false;
          MessagingCenter.Unsubscribe<FavouritesRefreshedMessage>(this, nameof(FavouritesRefreshedMessage));
        }
      });
    }

    void ScrollToSelectedItem(FavouriteItemViewModel item)
    {
      Device.BeginInvokeOnMainThread(() =>
      {
        favouriteList.ScrollTo(item, ScrollToPosition.MakeVisible, animated: true);
        // Clearing the flag keeps the watcher above from scrolling again until the view model sets
        // it anew.
        ViewModel.ShouldScrollToItem = false;
      });
    }
  }
}
