/*
 * Acts as the shared base for platform push handling: subclasses supply enabling, status checks,
 * initialization and the background display step (PushAction), while this class publishes
 * registration outcomes and routes received notifications. Registration results go out through
 * MessagingCenter under Subscription_Name_Push_Result; the denied and failed paths first clear the
 * stored push token. PushReceived works out foreground state if the caller didn't give it, then
 * branches on the concrete notification type. Service notices and market research show an in-app
 * dialog in the foreground, or pass a title, message and open callback to PushAction in the
 * background.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Messages;
using WelvoTec.WelneNor.CrossPlatform.Notifications;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.PushedContent;
using Xamarin.Forms;
using Xamvvm;
using static WelvoTec.WelneNor.CrossPlatform.i18n.Resx.Strings;

namespace WelvoTec.WelneNor.CrossPlatform.Platform
{
	public abstract class CrossPushNotificationManager : IPushNotificationManager
	{
		protected readonly IAccountSettings _accountSettings;
		protected readonly IUserDialogService _userDialogService;
		protected readonly IXamvvmPresenter _formsPresenter;
		protected readonly IPlatformInformation _platformInformation;

		/// <summary>
		/// Platform subclasses implement these; nothing in this class calls them.
		/// </summary>
		public abstract void EnableAsync();
		public abstract bool IsPushEnabled();
		public abstract void PlatformInitialize();

		public CrossPushNotificationManager(IAccountSettings accountSettings, IUserDialogService userDialogService, IXamvvmPresenter formsPresenter, IPlatformInformation platformInformation)
		{
			_formsPresenter = formsPresenter;
			_accountSettings = accountSettings;
			_userDialogService = userDialogService;
			_platformInformation = platformInformation;
		}

        /// <summary>
        /// openPushAction already marshals to the main thread and opens the content; androidContext
        /// is forwarded unchanged from PushReceived.
        /// </summary>
        public abstract void PushAction(BasePushNotification notification, string title, string message, Action openPushAction, Object androidContext = null);

        public void NotifyRegistrationDenied()
		{
			this.LogDebug($"CrossPushNotificationManager.NotifyRegistrationDenied()");

			try
			{
				// If clearing throws, the failure path runs first, so subscribers get one or more
				// Failed results before the Denied one.
				_accountSettings.PushToken = null;
			}
			catch (Exception ex)
			{
				NotifyRegistrationFailed(string.Format(PushAlerts_CouldntSyncTokenWithWelvoTec, ex.Message));
			}
			finally
			{
				// Sent from finally so Denied is published whether or not clearing the token
				// succeeded.
				MessagingCenter.Send(new RemoteNotificationRegistrationResult(Result.Denied, null), Subscription_Name_Push_Result);
			}
		}

		public void NotifyRegistrationFailed(string reason)
		{
			this.LogDebug($"CrossPushNotificationManager.NotifyRegistrationFailed()");

			try
			{
				_accountSettings.PushToken = null;
			}
			catch (Exception ex)
			{
				// A throw from clearing the token here publishes its own Failed result first.
				MessagingCenter.Send(new RemoteNotificationRegistrationResult(Result.Failed, string.Format(PushAlerts_CouldntSyncTokenWithWelvoTec, ex.Message)), Subscription_Name_Push_Result);
			}
			finally
			{
				// Sent from finally, so a Failed result with the caller's reason, which may be
				// null, is always the last message published.
				MessagingCenter.Send(new RemoteNotificationRegistrationResult(Result.Failed, reason), Subscription_Name_Push_Result);
			}
		}

		public void NotifyRegistrationSucceeded(string token)
		{
			this.LogDebug($"CrossPushNotificationManager.NotifyRegistrationSucceeded()");

			// Success is published on a thread-pool task; if Send throws, the task faults and the
			// continuation reports a Failed result instead.
			Task.Run(() =>
			{
				MessagingCenter.Send(new RemoteNotificationRegistrationResult(Result.Success, null), Subscription_Name_Push_Result);
			})
			.ContinueWith((task) =>
			{
				if (task.IsFaulted)
				{
					NotifyRegistrationFailed(
						string.Format(PushAlerts_CouldntSyncTokenWithWelvoTec, task.Exception.Message)
					);
				}
			});
		}

		public void PushReceived(BasePushNotification notification, bool? isForeground, Action backgroundPushAction = null, Object androidContext = null)
		{
			this.LogDebug($"CrossPushNotificationManager.PushReceived()");

			// Resolving null here makes the later isForeground.Value reads safe.
			if (isForeground == null)
			{
				isForeground = _platformInformation.IsInForeground();
			}

			if (notification is ServiceNoticePushNotification)
			{
				var serviceNoticePush = notification as ServiceNoticePushNotification;

				// Shows the notice modally on the main thread, initializing its view model with
				// this push's NoticeId.
				void openPush(NoticeViewModel vm)
				{
					Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
					{
						await _formsPresenter.ShowModal<NoticeNavigationViewModel, NoticeViewModel>((NoticeViewModel noticeVm) =>
						{
							noticeVm.Init(serviceNoticePush.NoticeId, true, true);
						});
					});
				}

				if (isForeground.Value)
				{
					this.LogDebug($"CrossPushNotificationManager.PushReceived(): Service Notice foreground");

					// Close has no action; only the details button opens the notice.
					XamvvmIoC.Resolve<IUserDialogService>().Confirm(PushAlert_ServiceNotice_AlertTitle, serviceNoticePush.Alert,
						PushAlert_ServiceNotice_CloseButton, null,
						PushAlert_ServiceNotice_ViewDetailsButton, () => openPush(null));
				}
				else
				{
					this.LogDebug($"CrossPushNotificationManager.PushReceived(): Service Notice background");

					// A caller-supplied action replaces PushAction entirely; otherwise a null push
					// title falls back to the resource title.
					if (backgroundPushAction == null)
                    {
                        // handle service notice inline
                        PushAction(serviceNoticePush, serviceNoticePush.Title ?? PushAlert_ServiceNotice_AlertTitle, serviceNoticePush.Alert, (() => openPush(null)), androidContext);
                    }
					else
                    {
                        backgroundPushAction.Invoke();
                    }
				}
				// Returning stops the later type checks and the unknown-type log.
				return;
			}

			if (notification is TextPushNotification)
			{
				var textPush = notification as TextPushNotification;
				// Shown in both foreground and background, with a fixed "Alert" title.
				XamvvmIoC.Resolve<IUserDialogService>().ShowAlert("Alert", textPush.Alert, null, null);
				return;
			}

			if (notification is MarketResearchNotification)
			{
				var accountSettings = XamvvmIoC.Resolve<IAccountSettings>();

				// A null ReceiveMarketResearch counts as opted out, because GetValueOrDefault
				// gives false.
				if (!accountSettings.HasAccountSettings || !accountSettings.ReceiveMarketResearch.GetValueOrDefault())
				{
					this.LogInfo($"Market Research message received when set to false");
					return;
				}
				var marketResearchPush = notification as MarketResearchNotification;
				var title = marketResearchPush.Title;

				void openPush(MarketResearchViewModel vm)
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						await _formsPresenter.Show<MarketResearchViewModel>((MarketResearchViewModel mVm)
							=> mVm.Init(marketResearchPush.CampaignId, title, marketResearchPush.Url));
					});
				}

                if (isForeground.Value)
				{
				    // Buttons and actions pair by index: view details opens the page, close does
				    // nothing, and don't-ask-again opts out.
				    XamvvmIoC.Resolve<IUserDialogService>().ActionSheet(title, marketResearchPush.Alert,
					    null, null,
						new string[] { PushAlert_MarketResearch_ViewDetailsButton, PushAlert_MarketResearch_CloseButton, PushAlert_MarketResearch_DontAskAgainButton },
						new Action[]
						{
							() => openPush(null),
							null,
							() =>
							{
								// Opt-out runs off the UI thread: the setting is cleared first,
								// then a profile sync starts and is not awaited.
								Task.Factory.StartNew(() =>
								{
									var settings = XamvvmIoC.Resolve<IAccountSettings>();
									var accountService = XamvvmIoC.Resolve<IAccountService>();
									settings.ReceiveMarketResearch = false;
									accountService.SyncProfileToServerAsync(default(CancellationToken));
								});
							}
						});
                }
                else
                {
                    // Unlike service notices, this path never consults backgroundPushAction.
                    PushAction(marketResearchPush, marketResearchPush.Title, marketResearchPush.Alert, (() => openPush(null)), androidContext);
				}

				return;
			}

			// Any other notification type is only logged.
			this.LogInfo($"Don't know how to handle received push type {notification.GetType().ToString()}");
		}
	}
}
