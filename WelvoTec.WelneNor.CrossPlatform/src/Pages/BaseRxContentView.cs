/*
 * Base ReactiveUI content view holding a CompositeDisposable for subclasses' subscriptions.
 * Dispose disposes the binding context and the view model when they implement IDisposable, then
 * clears the subscriptions and disposes the composite.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI.XamForms;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public class BaseRxContentView<TViewModel> : ReactiveContentView<TViewModel>, IDisposable
        where TViewModel : class
    {
        protected readonly CompositeDisposable EventSubscriptions = new CompositeDisposable();

        #region IDisposable Support
        /// <summary>
        /// Makes Dispose do its work only once; later calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    (BindingContext as IDisposable)?.Dispose();
                    (ViewModel as IDisposable)?.Dispose();
                    EventSubscriptions.Clear();
                    if (!EventSubscriptions.IsDisposed)
                        {
                        EventSubscriptions.Dispose();
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
}
