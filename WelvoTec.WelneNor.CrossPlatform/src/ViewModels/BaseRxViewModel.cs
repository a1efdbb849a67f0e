/*
 * Base view model that resolves shared services, keeps reactive flags for visibility,
 * connectivity, voice-over and dark mode, and updates them from messaging center broadcasts. Both
 * constructors assign the services, read the current theme, then subscribe to app lifecycle, HTTP
 * policy and theme messages. Dispose removes those same four subscriptions and releases
 * EventSubscriptions before calling Cleanup. VisibilityChanged records the active view model,
 * reports the screen to analytics and refreshes the voice-over flag, and the lifecycle handler
 * drives it on resume and sleep.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Services.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamvvm;
using Xamvvm.Forms;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels
{
    public abstract class BaseRxViewModel : BasePageModelRxUI, IDisposable
    {
        #region Dependency Injection

        protected readonly IAnalytics Analytics;
        protected readonly IAppSettingsService AppSettings;
        protected readonly IAccessibilityAnnouncer AccessibilityAnnouncer;
        protected readonly IThemeService ThemeService;

        #endregion

        /// <summary>
        /// Subclasses supply the analytics screen name; a null or empty value makes
        /// VisibilityChanged skip the SetScreen call.
        /// </summary>
        public abstract string AnalyticsTitle { get; }

        [Reactive] public virtual string Title { get; set; }

        /// <summary>
        /// Starts false so the first VisibilityChanged(true) counts as a transition and runs the
        /// analytics and voice-over steps.
        /// </summary>
        [Reactive] public virtual bool IsVisible { get; set; } = false;

        [Reactive] public bool IsOffline { get; set; }

        [Reactive] public bool IsVoiceOverEnabled { get; set; }

        [Reactive] public bool IsDarkMode { get; set; }

        public BaseRxViewModel()
        {
            // Each service is resolved from the Xamvvm container; ThemeService must be assigned
            // before IsDarkMode reads from it.
            Analytics = GetService<IAnalytics>();
            AppSettings = GetService<IAppSettingsService>();
            AccessibilityAnnouncer = GetService<IAccessibilityAnnouncer>();
            ThemeService = GetService<IThemeService>();
            IsDarkMode = ThemeService.ShouldDisplayDarkMode();

            InitialiseMessagingCenter();
        }

        /// <summary>
        /// Takes the services directly instead of resolving them, then reads the theme and
        /// subscribes the same way as the parameterless constructor.
        /// </summary>
        public BaseRxViewModel(IAnalytics analytics,
            IAppSettingsService appSettingsService,
            IAccessibilityAnnouncer accessibilityAnnouncer,
            IThemeService themeService)
        {
            Analytics = analytics;
            AppSettings = appSettingsService;
            AccessibilityAnnouncer = accessibilityAnnouncer;
            ThemeService = themeService;
            IsDarkMode = ThemeService.ShouldDisplayDarkMode();

            InitialiseMessagingCenter();
        }

        private void InitialiseMessagingCenter()
        {
            #region App Lifecycle

            // Subscribed with this instance as the key, so Dispose must unsubscribe with the same
            // sender type, argument type and message name.
            MessagingCenter.Subscribe<WelvotecFormsApp, WelvotecFormsApp.State>(this, "AppLifecycle", (sender, arg) =>
                                                                                                          {
                                                                                                              switch (arg)
                                                                                                              {
                                                                                                                  case WelvotecFormsApp.State.onResume:
                                                                                                                      // On resume the view model counts as visible only if
                                                                                                                      // its runtime type name equals the one stored by the
                                                                                                                      // last VisibilityChanged(true), so only the page
                                                                                                                      // active before sleep reports to analytics again.
                                                                                                                      VisibilityChanged(
                                                                                                                          AppSettings.LastActiveViewModel ==
                                                                                                                              GetType().ToString());
                                                                                                                      break;
                                                                                                                  case WelvotecFormsApp.State.onSleep:
                                                                                                                      // Sleep marks the page hidden so the next resume is
                                                                                                                      // treated as a fresh appearance.
                                                                                                                      VisibilityChanged(false);
                                                                                                                      break;
                                                                                                              }
                                                                                                          });

            #endregion

            #region Http

            MessagingCenter.Subscribe<HttpPolicyMessage>(this, HttpPolicyMessage.Online, (result) =>
                                                                                         {
                                                                                             IsOffline = false;
                                                                                         });

            MessagingCenter.Subscribe<HttpPolicyMessage>(this, HttpPolicyMessage.Offline, (result) =>
                                                                                          {
                                                                                              IsOffline = true;
                                                                                          });

            #endregion

            #region Theme

            MessagingCenter.Subscribe<ThemeChangedMessage>(this, nameof(ThemeChangedMessage), (result) =>
                                                                                               {
                                                                                                   // The message payload is not used; the flag is
                                                                                                   // re-read from ThemeService.
                                                                                                   IsDarkMode = ThemeService.ShouldDisplayDarkMode();
                                                                                               });

            #endregion
        }

        public virtual void VisibilityChanged(bool isVisible)
        {
            // Side effects run only on a hidden-to-visible transition. Example: false then true
            // stores the type name and sets the screen; a second true does neither and just
            // reassigns IsVisible.
            if (isVisible && !IsVisible)
            {
                AppSettings.LastActiveViewModel = GetType().ToString();

                if (!AnalyticsTitle.IsNullOrEmpty())
                {
                    Analytics.SetScreen(AnalyticsTitle);
                }

                RefreshVoiceOver();
            }

            // Assigned after the check above, which has to compare against the previous value.
            IsVisible = isVisible;
        }

        protected T GetService<T>() where T : class => XamvvmIoC.Resolve<T>();

        #region IDisposable

        /// <summary>
        /// Subclasses add their own subscriptions here so Dispose releases them together with the
        /// messaging subscriptions.
        /// </summary>
        protected readonly CompositeDisposable EventSubscriptions = new CompositeDisposable();

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                MessagingCenter.Unsubscribe<WelvotecFormsApp, WelvotecFormsApp.State>(this, "AppLifecycle");
                MessagingCenter.Unsubscribe<HttpPolicyMessage>(this, HttpPolicyMessage.Online);
                MessagingCenter.Unsubscribe<HttpPolicyMessage>(this, HttpPolicyMessage.Offline);
                MessagingCenter.Unsubscribe<ThemeChangedMessage>(this, nameof(ThemeChangedMessage));

                // Clear disposes and removes the contained items; the container itself is then
                // disposed, with the IsDisposed guard so a second Dispose call skips that step.
                EventSubscriptions.Clear();

                if (!EventSubscriptions.IsDisposed)
                {
                    EventSubscriptions.Dispose();
                }

                // Hook for subclass teardown, run after the base subscriptions are gone.
                Cleanup();
            }
        }

        protected virtual void Cleanup()
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region Voice Over

        protected void RefreshVoiceOver()
        {
            // Within this class it is sampled only on a hidden-to-visible transition, so a
            // platform setting change while the page is shown is not picked up until the next
            // appearance.
            IsVoiceOverEnabled = AccessibilityAnnouncer.IsVoiceOverEnabled();
        }

        #endregion
    }
}
