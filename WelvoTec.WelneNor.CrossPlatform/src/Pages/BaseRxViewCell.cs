/*
 * Base ReactiveUI view cell that lets subclasses add subscriptions to a shared CompositeDisposable
 * when the cell appears. They are built on the first appearance only, or on every appearance when
 * AggresiveDisposable is set, in which case OnDisappearing clears them between appearances.
 * Dispose runs once, disposing the binding context and view model when disposable, then the
 * subscriptions and the composite.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI.XamForms;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public class BaseRxViewCell<TViewModel> : ReactiveViewCell<TViewModel>, IDisposable
        where TViewModel : class
    {
        protected readonly CompositeDisposable EventSubscriptions = new CompositeDisposable();
        private bool _hasInitSusbcribe;

        protected bool AggresiveDisposable { get; set; }

        protected virtual void SetupSubscriptions(System.Reactive.Disposables.CompositeDisposable eventSubscriptions)
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // With AggresiveDisposable set this runs on every appearance; because OnDisappearing
            // cleared the previous set, subscriptions are not stacked as long as each appearance
            // follows a disappearance.
            if (!_hasInitSusbcribe || AggresiveDisposable)
            {
                _hasInitSusbcribe = true;
                SetupSubscriptions(EventSubscriptions);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (AggresiveDisposable)
            {
                EventSubscriptions.Clear();
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Guards Dispose so that repeated calls have no effect.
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
