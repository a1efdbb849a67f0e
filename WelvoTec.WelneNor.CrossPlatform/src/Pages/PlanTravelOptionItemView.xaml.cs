/*
 * Mirrors the view model's action title, title, description and two icon sources onto named XAML
 * controls, updating them on the main thread whenever a value changes. The constructor builds the
 * controls, then registers every binding in EventSubscriptions so they can be disposed together.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Linq;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using WelvoTec.WelneNor.CrossPlatform.ViewModels;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanTravelOptionItemView : BaseRxContentView<PlanTravelOptionItemViewModel>
    {
        public PlanTravelOptionItemView()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because the bindings write to controls it creates.
            SetupSubscriptions(EventSubscriptions);
        }

        void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            // WhenAnyValue also tracks the ViewModel property itself, so assigning a new view
            // model re-pushes each value.
            this.WhenAnyValue(vm => vm.ViewModel.ActionTitle)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.actionTitleLabel.Text)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.Title)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.titleLabel.Text)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.Description)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, v => v.descriptionLabel.Text)
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.Description)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(x => !x.IsNullOrEmpty())
                .BindTo(this, v => v.descriptionLabel.IsVisible)
                .DisposeWith(eventSubscriptions);

            // The icons are set in Subscribe instead of BindTo; each new source replaces the
            // previous image.
            this.WhenAnyValue(vm => vm.ViewModel.LeftIconSource)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    leftIcon.Source = x;
                })
                .DisposeWith(eventSubscriptions);

            this.WhenAnyValue(vm => vm.ViewModel.RightIconSource)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    rightIcon.Source = x;
                })
                .DisposeWith(eventSubscriptions);
        }
    }
}
