/*
 * Binds a favourites list row's labels, images and remove button to its FavouriteItemViewModel
 * through ReactiveUI. The constructor loads the XAML and then adds every binding to the inherited
 * EventSubscriptions set, so disposing that set tears them all down together. Most text and
 * visibility come from one-way bindings. The description, remove-button and icon blocks instead
 * combine several values on the main thread. The remove-button block also writes actionTitleLabel
 * and disclosureImage visibility, so its updates and the one-way bindings overwrite each other.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using WelvoTec.WelneNor.CrossPlatform.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.Data.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public partial class FavouriteListItemView : BaseRxContentView<FavouriteItemViewModel>
    {
        public FavouriteListItemView()
        {
            this.InitializeComponent();

            // InitializeComponent must run first so the named controls exist before the bindings
            // reach them.
            SetupSubscriptions(EventSubscriptions);
        }

        void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            //Placeholder
            this.OneWayBind(ViewModel, vm => vm.IsPlaceholderVisible, v => v.titleLabel.IsVisible, x => !x)
                .DisposeWith(eventSubscriptions);
            this.OneWayBind(ViewModel, vm => vm.Title, v => v.titleLabel.Text)
                .DisposeWith(eventSubscriptions);

            // The same flag drives titleLabel inverted and placeholderLabel directly, so exactly
            // one of the two shows.
            this.OneWayBind(ViewModel, vm => vm.IsPlaceholderVisible, v => v.placeholderLabel.IsVisible)
                .DisposeWith(eventSubscriptions);
            this.OneWayBind(ViewModel, vm => vm.PlaceholderText, v => v.placeholderLabel.Text)
                .DisposeWith(eventSubscriptions);

            // Description
            this.WhenAnyValue(x => x.ViewModel.IsDescriptionVisible, x => x.descriptionLabel.Text)
                .ObserveOn(RxApp.MainThreadScheduler)
                .DistinctUntilChanged()
                .Select(x => x.Item1 && x.Item2.IsNullOrEmpty() == false)
                .BindTo(this, v => v.descriptionLabel.IsVisible)
                .DisposeWith(eventSubscriptions);
            // Description visibility needs both IsDescriptionVisible and non-empty label text: a
            // true flag with an empty Description still hides the label.
            this.OneWayBind(ViewModel, vm => vm.Description, v => v.descriptionLabel.Text)
                .DisposeWith(eventSubscriptions);

            // Action
            this.OneWayBind(ViewModel, vm => vm.IsActionVisible, v => v.actionTitleLabel.IsVisible)
                .DisposeWith(eventSubscriptions);
            this.OneWayBind(ViewModel, vm => vm.ActionTitle, v => v.actionTitleLabel.Text)
                .DisposeWith(eventSubscriptions);

            // Disc
            this.OneWayBind(ViewModel, vm => vm.IsDisclosureVisible, v => v.disclosureImage.IsVisible)
                .DisposeWith(eventSubscriptions);

            // Remove button
            this.WhenAnyValue(
                    x => x.ViewModel.IsVoiceOverEnabled,
                    x => x.ViewModel.IsPlaceholder,
                    x => x.ViewModel.FavouriteType,
                    x => x.ViewModel.RemoveButtonRefresh)
                .ObserveOn(RxApp.MainThreadScheduler)
                .DistinctUntilChanged()
                .Subscribe(x =>
                {
                    // With the screen reader on, both indicators hide; otherwise a placeholder row
                    // shows the action title and any other row shows the disclosure image.
                    actionTitleLabel.IsVisible = !x.Item1 && x.Item2;
                    disclosureImage.IsVisible = !x.Item1 && !x.Item2;

                    removeButton.IsVisible = x.Item1;
                    // The button is enabled only when visible and the row is not a placeholder;
                    // FavouriteType and RemoveButtonRefresh are watched only to re-run this block.
                    removeButton.IsEnabled = removeButton.IsVisible && !x.Item2;
                    removeButton.SetAutomationPropertiesIsInAccessibleTree(removeButton.IsEnabled);
                    removeButton.SetAutomationPropertiesName("Remove favourite");
                    // Title is read only when this block fires, so a title change alone does not
                    // refresh the help text.
                    removeButton.SetAutomationPropertiesHelpText($"Tap to remove favourite {ViewModel.Title}");
                })
                .DisposeWith(eventSubscriptions);

            // Icon
            this.WhenAnyValue(x => x.ViewModel.IconSource)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    iconImage.Source = x;
                    // Both stop types scale to 1.2 and every other type to 1; the type is read
                    // only when IconSource changes.
                    iconImage.Scale = ViewModel.FavouriteType == FavouriteType.WelvoTecStop
                    || ViewModel.FavouriteType == FavouriteType.LocationStop
                        ? 1.2
                        : 1;
                })
                .DisposeWith(eventSubscriptions);
        }
    }
}
