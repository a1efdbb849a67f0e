// Stand-in for ReactiveUI.XamForms' registration on a device: ReactiveUI's main-thread scheduler runs its work on
// the Forms main thread (Device.BeginInvokeOnMainThread).
using System.Reactive.Concurrency;
using System.Runtime.CompilerServices;
using System.Threading;
using Xamarin.Forms;

namespace ReactiveUI.XamForms
{
    static class MainThreadScheduler
    {
        // Set as the package is loaded, before any of its pages, views or cells is made.
        [ModuleInitializer]
        internal static void Register() => RxApp.MainThreadScheduler = new SynchronizationContextScheduler(new FormsMainThread());

        class FormsMainThread : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Device.BeginInvokeOnMainThread(() => d(state));
        }
    }
}
