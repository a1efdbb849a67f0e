/*
 * Base navigation page for Xamvvm page models that ensures a page model on first appearance and
 * lets subclasses register subscriptions in a shared CompositeDisposable. Subscriptions are built
 * once, or rebuilt on each appearance when AggresiveDisposable is set, with OnDisappearing
 * clearing them in that mode. Dispose clears and disposes the composite and disposes a disposable
 * binding context.
 */
using System;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public class BaseRxNavigationPage<TViewModel> : BaseNavigationPageRxUI<TViewModel>, IDisposable
        where TViewModel :  BasePageModelRxUI
    {
        protected readonly CompositeDisposable EventSubscriptions;
        private bool _hasInitSusbcribe;
        private bool _isLoaded;
        protected virtual Action OnAppearingFirstTime => null;
        protected bool AggresiveDisposable { get; set; }

        public BaseRxNavigationPage()
        {
            EventSubscriptions = new System.Reactive.Disposables.CompositeDisposable();

            // Keeps the navigation page's content inside the iOS safe area insets.
            this.On<iOS>().SetUseSafeArea(true);
        }

        protected virtual void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!_isLoaded)
            {
                _isLoaded = true;

                {
                    // A page model already supplied as binding context is kept; otherwise one is
                    // fetched and assigned, and only after this does OnAppearingFirstTime run.
                    if (BindingContext as TViewModel is null)
                    {
                        ViewModel = this.GetPageModel<TViewModel>();
                    }
                }

                OnAppearingFirstTime?.Invoke();
            }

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
                // Clear rather than Dispose leaves the composite reusable for the rebuild on the
                // next appearance.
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
