/*
 * Builds the page's XAML content, then reloads view-model data half a second after each
 * appearance; resource lookups prefer the page's dictionary over the application's.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using ReactiveUI;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.Common;
using Xamarin.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.Pages.Common
{
	public partial class DisruptionListPage : BaseRxContentPage<DisruptionListViewModel>
	{
		public DisruptionListPage() : base()
		{
			InitializeComponent();

			AfterBindings();
		}

		protected void AfterBindings()
		{
			// Each appearance waits 0.5 s on the main-thread scheduler before running DataReload.
			DidAppear.Delay(TimeSpan.FromSeconds(0.5), RxApp.MainThreadScheduler)
					 .InvokeCommand(ViewModel, vm => vm.DataReload);
		}

		private object FindResource(string key)
		{
			// Page-level resources win over application-wide ones with the same key.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;

			return Application.Current.Resources[key];
		}
	}
}
