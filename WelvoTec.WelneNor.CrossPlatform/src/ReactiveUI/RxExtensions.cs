/*
 * Provides Reactive extensions for view bindings and polling. BindAccessibilityTo pushes each new
 * string to a bindable object's accessibility name on the main thread. DisposeWith ties a
 * subscription's lifetime to a composite. Poll repeatedly waits a period, reads the source and
 * wraps each value or error in a Try.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using Serilog;
using Xamarin.Forms;

namespace ReactiveUI
{
    public static class RxExtensions
    {
        public static IDisposable BindAccessibilityTo(this IObservable<string> self, BindableObject target)
        {
            // The null check runs before any subscription, so a bad target fails at bind time
            // rather than on the first value.
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            // Repeated equal strings are dropped, and values move to the main thread before
            // SetValue writes the property; the caller owns and disposes the returned
            // subscription.
            return self.DistinctUntilChanged()
                       .ObserveOn(RxApp.MainThreadScheduler)
                       .Subscribe(x =>
                       {
                           target.SetValue(AutomationProperties.NameProperty, x);
                       });
        }

        public static void DisposeWith(this IDisposable disposable, CompositeDisposable eventSubscriptions)
        {
            eventSubscriptions.Add(disposable);
        }

        public static IObservable<Try<T>> Poll<T>(this IObservable<T> source, TimeSpan period, IScheduler scheduler)
        {
            // Timer fires once per period; Repeat resubscribes only after the source completes, so
            // a source that never completes is read once.
            return Observable.Timer(period, scheduler)
                         .SelectMany(_ => source)
                         .Select(Try<T>.Create)
                         .Catch<Try<T>, Exception>(ex =>
                         {
                             Log.Error("An error occurred: ", ex);
                             // An error becomes one failed Try instead of ending the stream, and
                             // Repeat then starts the next period.
                             return Observable.Return(Try<T>.Fail(ex));
                         })
                         .Repeat();
        }
    }
}
