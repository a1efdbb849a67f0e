/*
 * Shows the view model's location log text in the LocationLog control, pushing each change to it
 * on the main thread.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.More;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.More
{
	public partial class LocationLogPage : BaseRxContentPage<LocationLogViewModel>
	{
		public LocationLogPage()
		{
			InitializeComponent();
		}

		protected override void SetupSubscriptions(CompositeDisposable eventSubscriptions)
		{
			// WhenAnyValue also emits the current value at once, so the control is filled during
			// setup; the binding ends when eventSubscriptions is disposed.
			this.WhenAnyValue(vm => vm.ViewModel.LocationLogAsText)
				.ObserveOn(RxApp.MainThreadScheduler)
				.BindTo(this, v => v.LocationLog.Text)
				.DisposeWith(eventSubscriptions);
		}
	}
}
