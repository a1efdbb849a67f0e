/*
 * Connects the page's controls to TrackerViewModel: the position list, map pins, and the start,
 * stop and save buttons follow the view model's values, and its three commands are bound to the
 * buttons. Every subscription is added to the disposable passed into SetupSubscriptions, so
 * disposing it ends them all together.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using ReactiveUI;
using ReactiveUI.XamForms;

using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;

using Xamarin.Forms.Xaml;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
	public partial class TrackerPage : BaseRxContentPage<TrackerViewModel>
	{
		public TrackerPage()
		{
			InitializeComponent();
		}

		protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions) {

			this.WhenAnyValue(vm => vm.ViewModel.Positions)
				.ObserveOn(RxApp.MainThreadScheduler)
				.BindTo(this, v => v.positionList.ItemsSource)
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(vm => vm.ViewModel.IsTracking)
				.ObserveOn(RxApp.MainThreadScheduler)
				.BindTo(this, v => v.StopTrackingButton.IsVisible)
				.DisposeWith(eventSubscriptions);

			this.BindCommand(ViewModel, vm => vm.StartTrackingCommand, v => v.StartTrackingButton)
				.DisposeWith(eventSubscriptions);
			this.BindCommand(ViewModel, vm => vm.StopTrackingCommand, v => v.StopTrackingButton)
				.DisposeWith(eventSubscriptions);
			this.BindCommand(ViewModel, vm => vm.GenerateFileCommand, v => v.SaveLocationFileButton)
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(x => x.ViewModel.IsTracking, x => x.ViewModel.Positions, x => x.ViewModel.PositionPins)
				.Subscribe(x => {
					StopTrackingButton.IsVisible = x.Item1;
					StartTrackingButton.IsVisible = !x.Item1;
					// Saving is offered only once tracking has stopped and positions exist; for
					// example, IsTracking false with three positions shows the button.
					SaveLocationFileButton.IsVisible = !x.Item1 && !x.Item2.IsNullOrEmpty();

					// The binding below skips null pins, so clearing the map for null or empty
					// pins is left to this step.
					if (x.Item3.IsNullOrEmpty()) {
						mapView.Pins = new System.Collections.Generic.List<Imports.UnifiedMaps.MapPin>();
					}
				})
				.DisposeWith(eventSubscriptions);

			this.WhenAnyValue(vm => vm.ViewModel.PositionPins)
				.Where(pins => pins != null)
				.ObserveOn(RxApp.MainThreadScheduler)
				.BindTo(this, v => v.mapView.Pins)
				.DisposeWith(eventSubscriptions);

		}
	}
}
