/*
 * Abstract base for content pages whose view model derives from BaseRxViewModel. On the first
 * appearance it makes sure a view model is attached, fetching one through Xamvvm if the binding
 * context is not the expected type. It then runs the optional OnAppearingFirstTime hook and builds
 * subscriptions once. Every appearance refreshes the VoiceOver flag and tells the view model it is
 * visible, and disappearing tells it the page is hidden. Subscriptions last until Dispose, which
 * also disposes a disposable binding context.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.Common.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using VisualElement = Xamarin.Forms.VisualElement;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.Pages
{
    public abstract class BaseRxContentPage<TViewModel> : BaseContentPageRxUI<TViewModel>, IDisposable
        where TViewModel : BaseRxViewModel
    {
        protected readonly CompositeDisposable EventSubscriptions = new CompositeDisposable();
        private bool _hasInitSusbcribe;
        private bool _isLoaded;

        [Reactive] protected bool IsLowQualityDevice { get; private set; }

        [Reactive] protected bool IsVoiceOverEnabled { get; set; }
        protected bool _isVoiceOverEnabled;

        protected readonly IAccessibilityAnnouncer _accessibilityAnnouncer;

        /// <summary>
        /// Subclasses return an action to run once on first appearance, after the view model has
        /// been ensured; null means nothing runs.
        /// </summary>
        protected virtual Action OnAppearingFirstTime => null;

        public BaseRxContentPage()
        {
            On<iOS>().SetUseSafeArea(true);

            // A missing IPlatformInformation registration gives null here, which falls back to
            // false.
            IsLowQualityDevice = XamvvmIoC.Resolve<IPlatformInformation>()?.IsLowQualityDevice() ?? false;
            _accessibilityAnnouncer = XamvvmIoC.Resolve<IAccessibilityAnnouncer>();
        }

        protected virtual void SetupSubscriptions(System.Reactive.Disposables.CompositeDisposable eventSubscriptions)
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            if (!_isLoaded)
            {
                _isLoaded = true;
                {
                    // A model already supplied as binding context is kept; only when it is missing
                    // or of another type is one fetched and assigned.
                    if (BindingContext as TViewModel is null)
                    {
                        ViewModel = this.GetPageModel<TViewModel>();
                    }
                }

                OnAppearingFirstTime?.Invoke();
            }

            // Read on every appearance, so a VoiceOver change made while the page was hidden is
            // picked up.
            IsVoiceOverEnabled = _accessibilityAnnouncer.IsVoiceOverEnabled();

            if (!_hasInitSusbcribe)
            {
                _hasInitSusbcribe = true;
                SetupSubscriptions(EventSubscriptions);
            }

            // Queued on the main thread rather than called inline; if there is no view model by
            // then, nothing is reported.
            Device.BeginInvokeOnMainThread(() => { ViewModel?.VisibilityChanged(true); });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ViewModel?.VisibilityChanged(false);
        }

        protected void ForceAccessibilityFocus(VisualElement element)
        {
            _accessibilityAnnouncer?.ForceAccessibilityFocus(element);
        }

        protected async System.Threading.Tasks.Task ForceAccessibilityFocus(VisualElement element, int millisecondsDelay)
        {
            await System.Threading.Tasks.Task.Delay(millisecondsDelay);
            _accessibilityAnnouncer?.ForceAccessibilityFocus(element);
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
