/*
 * Registers the device account, then makes sure push notifications are enabled before moving on to
 * the main app. Register creates the account with a new GUID, hands a callback to
 * EnsurePushNotificationsEnabled and sets the terms-and-conditions version. The callback may run
 * later, once the push result message arrives, and routes to onboarding or, when VoiceOver is on,
 * straight to the tabbed navigation page. When push registration fails or is denied, both
 * notification preferences are switched off. The modal overlay is shown and dismissed at several
 * points along these steps, and each path ends with a dismiss.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows.Input;
using WelvoTec.WelneNor.Common;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using Microsoft.AppCenter.Crashes;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamvvm;

namespace WelvoTec.WelneNor.CrossPlatform.ViewModels.Startup
{
    public class RegistrationViewModel : BaseRxViewModel
    {
        #region Private Fields

        readonly IAccountService _accountService;
        readonly IAccountSettings _accountSettings;
        readonly IPushNotificationManager _pushManager;
        readonly IUserDialogService _userDialogService;

        #endregion

        #region Public Properties

        /// <summary>
        /// IsBusy is set on entry to Register and reset only in its catch block, so after a
        /// successful registration it stays true.
        /// </summary>
        [Reactive]
        public bool IsBusy { get; set; }

        public override string AnalyticsTitle => "Registration";

        public ICommand CancelCommand { get; private set; }

        public ICommand RegisterCommand { get; private set; }

        public ICommand ShowConditionsOfUseCommand { get; private set; }

        #endregion
        #region Constructors

        public RegistrationViewModel(IAccountService accountService, IAccountSettings accountSettings, IPushNotificationManager pushManager, IUserDialogService userDialogService)
        {
            _userDialogService = userDialogService;
            _pushManager = pushManager;
            _accountService = accountService;
            _accountSettings = accountSettings;
            Title = Strings.PageTitle_Register;

            SetupSubscriptions(EventSubscriptions);
        }

        void SetupSubscriptions(CompositeDisposable eventSubscriptions)
        {
            // Cancel and ShowConditionsOfUse deliver on the main-thread scheduler while Register
            // uses the default scheduler; all three commands are disposed with EventSubscriptions.
            CancelCommand = ReactiveCommand.Create(Cancel, null, RxApp.MainThreadScheduler).DisposeWith(eventSubscriptions);
            RegisterCommand = ReactiveCommand.CreateFromTask(Register).DisposeWith(eventSubscriptions);
            ShowConditionsOfUseCommand = ReactiveCommand.Create(ShowConditionsOfUse, null, RxApp.MainThreadScheduler).DisposeWith(eventSubscriptions);
        }

        #endregion

        #region Event Handlers

        async Task Register()
        {
            IsBusy = true;

            try
            {
                _userDialogService.ShowModalOverlay(Strings.Register_Registering_InProgress);

                #region Login

                // using guid for device id - required by our stack
                await _accountService.RegisterAsync(Guid.NewGuid().ToString());

                // gotcha on later versions of ios they need to schedule notifications from main thread and have moved
                // this out of the task
                _userDialogService.DismissModalOverlay();
                // The callback may run before this call returns, when a push token already exists,
                // or later when the push-result message arrives. In either case its navigation
                // work is posted to the main thread.
                EnsurePushNotificationsEnabled((result, message) =>
                {
                    // Declared as an Action, this async lambda is started and not awaited. It runs
                    // outside the try block, so its exceptions do not reach the catch below.
                    Action gotoNavigationPage = async () =>
                    {
                        _userDialogService.ShowModalOverlay(Strings.Modal_Loading);
                        await Task.Delay(100);

                        // With VoiceOver on, onboarding is skipped and the tabbed navigation page
                        // becomes the root directly; otherwise the onboarding page becomes the
                        // root.
                        if (AccessibilityAnnouncer.IsVoiceOverEnabled())
                        {
                            Application.Current.MainPage = new NavigationPage(this.GetPageAsNewInstance<TabbedNavigationViewModel>() as Page);
                        }
                        else
                        {
                            Application.Current.MainPage = new NavigationPage(this.GetPageAsNewInstance<OnboardingViewModel>() as Page);
                        }

                        // NOTE: We need to delay this for a bit to ensure that the pushed location list executes its final navigation steps
                        await Task.Delay(100);

                        _userDialogService.DismissModalOverlay();
                    };

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // On failure the alert defers navigation until it is dismissed, while both
                        // notification preferences are cleared straight away.
                        if (result == Result.Failed)
                        {
                            _userDialogService.ShowAlert(Strings.PushAlerts_Failed_Title, $"Error occurred while registering for push notifications. {message}", () =>
                            {
                                gotoNavigationPage();
                            });

                            // disable push registration when registration isn't allowed
                            _accountSettings.ReceiveMarketResearch = false;
                            _accountSettings.ReceiveServiceNotifications = false;
                        }
                        else if (result == Result.Denied)
                        {
                            // disable push registration when permission is denied manually by the user
                            _accountSettings.ReceiveMarketResearch = false;
                            _accountSettings.ReceiveServiceNotifications = false;
                            // Denied clears the same preferences as a failure but navigates
                            // without showing an alert.
                            gotoNavigationPage();
                        }
                        else
                        {
                            // Success, and any other result value, navigates with the notification
                            // settings left unchanged.
                            gotoNavigationPage();
                        }
                    });

                });


                // set our terms & conditions flag...its setter will save the version value
                _accountSettings.TermsAndConditionsVersion = 1;

                #endregion

            }
            catch (Exception ex)
            {
                // Dismisses the overlay that may still be showing from before RegisterAsync,
                // reports a generic message, logs the exception, sends it to App Center crash
                // tracking, and clears IsBusy.
                _userDialogService.DismissModalOverlay();
                _userDialogService.ReportError("An error occurred while registering. Please try again.");
                this.LogError(ex);

                Crashes.TrackError(ex);

                IsBusy = false;
            }
        }

        void EnsurePushNotificationsEnabled(Action<Result, string> callback = null)
        {
            // With no stored push token, registration is started and the result arrives later by
            // message. With a token, the callback gets Success immediately and a null message.
            if (string.IsNullOrEmpty(_accountSettings.PushToken))
            {
                // immediately deregister any (if any) prior observers
                MessagingCenter.Unsubscribe<RemoteNotificationRegistrationResult>(this, Strings.Subscription_Name_Push_Result);

                // setup subscription to listen for currently processing registration request
                MessagingCenter.Subscribe<RemoteNotificationRegistrationResult>(this, Strings.Subscription_Name_Push_Result, (result) =>
                {
                    _userDialogService.DismissModalOverlay();

                    // The handler passes the result and its error text through, then unsubscribes
                    // itself, so only the first result message is handled.
                    callback?.Invoke(result.Result, result.ErrorMessage);

                    //NOTE: perform deregistration after results are received; really only need to subscribe for a single response!
                    MessagingCenter.Unsubscribe<RemoteNotificationRegistrationResult>(this, Strings.Subscription_Name_Push_Result);
                });

                // Shows the enabling overlay and starts push registration on the main thread.
                // EnableAsync is not awaited, and its outcome comes back only through the
                // subscribed message.
                Device.BeginInvokeOnMainThread(() =>
                {
                    _userDialogService.ShowModalOverlay(Strings.PushAlerts_Enabling);
                    _pushManager.EnableAsync();
                });
            }
            else
            {
                callback?.Invoke(Result.Success, null);
            }
        }

        void Cancel()
        {
        }

        void ShowConditionsOfUse()
        {
            // Opens the conditions-of-use page with the system's handler; the returned task is not
            // awaited.
            Launcher.OpenAsync(new Uri("https://transit.example/plan-your-journey/conditions-of-use"));
        }

        #endregion

    }
}
