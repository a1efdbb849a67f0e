/*
 * Base ReactiveUI content page that lets subclasses add subscriptions to a shared
 * CompositeDisposable when the page appears. SetupSubscriptions runs on the first appearance only,
 * or on every appearance when AggresiveDisposable is set, and OnDisappearing then clears the
 * composite between appearances. Dispose clears and disposes the composite and disposes a
 * disposable binding context.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public class BaseReactiveContentPage<TViewModel> : ReactiveUI.XamForms.ReactiveContentPage<TViewModel>, IViewFor<TViewModel>, IViewFor, IActivatable, IDisposable
        where TViewModel : class
    {
        protected readonly CompositeDisposable EventSubscriptions = new CompositeDisposable();
        private bool _hasInitSusbcribe;

        protected bool AggresiveDisposable { get; set; }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // A value that is not a TViewModel, including null, sets ViewModel to null instead of
            // throwing.
            set => ViewModel = value as TViewModel;
        }

        protected virtual void SetupSubscriptions(System.Reactive.Disposables.CompositeDisposable eventSubscriptions)
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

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
                // Clear disposes the current subscriptions but leaves the composite usable, so the
                // next OnAppearing can add new ones to it.
                EventSubscriptions.Clear();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                EventSubscriptions.Clear();
                if (!EventSubscriptions.IsDisposed)
                {
                    EventSubscriptions.Dispose();
                }

                (BindingContext as IDisposable)?.Dispose();
            }

        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
