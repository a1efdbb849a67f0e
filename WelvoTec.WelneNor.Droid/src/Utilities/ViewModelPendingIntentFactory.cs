using Android.App;
using Android.Content;
using System;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.ViewModels.PushedContent;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamvvm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelvoTec.WelneNor.CrossPlatform.Notifications;

namespace WelvoTec.WelneNor.Droid.Utilities
{
    /// <summary>
    /// Builds PendingIntents that open FormsApplicationActivity, optionally carrying a serialized
    /// push notification, and later turns that payload into navigation.
    /// </summary>
    class ViewModelPendingIntentFactory
    {
        /// <summary>
        /// The presence of this extra is the only marker CanHandle checks, so Create and Handle
        /// must use the same name.
        /// </summary>
        protected static readonly string EmbeddedViewModelRequest_ExtraName = "MyT_FragRq";

        private static int lastRequestCode = Environment.TickCount;

        private static int NextRequestCode()
        {
            return System.Threading.Interlocked.Increment(ref lastRequestCode);
        }

        public PendingIntent Create(Context context)
        {
            Intent intent = new Intent(context, typeof(FormsApplicationActivity));
            // Bring to the front, and create the back stack for the main activity.
            intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.NewTask);
            // Request code 0 with CancelCurrent means each call cancels the previous PendingIntent
            // for this activity. Extras don't distinguish them, so only the newest one stays live.
            return PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.CancelCurrent);
        }

        public PendingIntent Create<IBasePageModel>(Context context, BasePushNotification notification)
        {
            Intent intent = new Intent(context, typeof(FormsApplicationActivity));
            // Serialized with default settings, so the NotificationType property keeps the name
            // that Handle looks up with nameof.
            var payload = JsonConvert.SerializeObject(notification);
            intent.PutExtra(EmbeddedViewModelRequest_ExtraName, payload);
            // Bring to the front, and create the back stack for the main activity.
            intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.NewTask);
            return PendingIntent.GetActivity(context, NextRequestCode(), intent, PendingIntentFlags.CancelCurrent);
        }

        public static bool CanHandle(Intent intent)
        {
            // A null intent gives false rather than throwing.
            return intent != null && intent.HasExtra(EmbeddedViewModelRequest_ExtraName);
        }

        public static void Handle(Intent intent)
        {
            if (!CanHandle(intent))
            {
                // Callers are expected to check CanHandle first. Handle throws instead of ignoring
                // an unmarked intent.
                throw new ApplicationException("Can not handle this type of intent");
            }

            var presenter = XamvvmIoC.Resolve<IXamvvmPresenter>();

            //Do note that the implementaiton for Handle on iOS is different, here we also assume that the app was not initially cold started.
            //Meaning we can't assume any navigation has already occurred and we can just handle whatever came in.
            //In fact, when user interacts with a push notification the intent is likely to come in nearly same time as lifeacycle methods such as OnCreate and OnStart.
            //We need to understand better what we would actually want to do in such scenario, should be overwrite whatever user was doing at the time (potentially navigating)?
            //Or show the requested stuff on top of currently showed view?
            //The current implementation will always start an instance of the target page modal on top of whatever user is currently looking at, which is not seems like a perfect UX.
            //Perhaps a reasonable first step would be to handle the scenario where user was navigating (whatever that means in the context of platform life cycle events and interactions with push notification), currently the OnCreate (HandleIntent) is executed BEFORE lifecycle OnStart event, so 
            //it seems like implementing some check in the OnStart life cycle event (or similar) to avoid restoring previously saved navigation when a push notification tap request was present.
            //This would mean there will be at least two code paths here, existance of notification trigger and non-existance, something we would not want for future maintanability reasons.
            //
            //A possible different approach would be to use shared storage to store the ViewModel that needs to be executed instead of serializing it and putting it
            //in the intent, then the app would know when that was the case.

            var json = intent.GetStringExtra(EmbeddedViewModelRequest_ExtraName);
            // Any failure while parsing or navigating is logged and dropped. The finally block
            // still removes the extra, so a later lifecycle call won't replay the same request.
            try
            {
                // Only the type field is read first, to pick the concrete class. A null payload or
                // a missing property throws here and ends up in the catch.
                var notificationType = (NotificationType)JObject.Parse(json).GetValue(nameof(BasePushNotification.NotificationType)).ToObject(typeof(NotificationType));
                BasePushNotification requestNotification = null;
                // Types other than the three below leave requestNotification null, and nothing is
                // shown.
                if (notificationType == NotificationType.MarketResearch)
                {
                    requestNotification = JsonConvert.DeserializeObject<MarketResearchNotification>(json);
                }
                else if (notificationType == NotificationType.ServiceNoticeUpdate)
                {
                    requestNotification = JsonConvert.DeserializeObject<ServiceNoticePushNotification>(json);
                }
                else if (notificationType == NotificationType.TextMessage)
                {
                    requestNotification = JsonConvert.DeserializeObject<TextPushNotification>(json);
                }

                if (requestNotification != null)
                {
                    // Either the declared type or the runtime class selects the branch.
                    if (requestNotification.NotificationType == NotificationType.MarketResearch ||
                        requestNotification is MarketResearchNotification)
                    {
                        var action = new Action<MarketResearchViewModel>((vm) =>
                        {
                            // Runs on the view model the presenter creates, passing the fields
                            // carried in the JSON.
                            vm.Init(requestNotification.CampaignId, requestNotification.Title, requestNotification.Url);               
                        });

                        presenter.Show(action);
                    }
                    else if (requestNotification.NotificationType == NotificationType.ServiceNoticeUpdate ||
                        requestNotification is ServiceNoticePushNotification)
                    {
                        presenter.ShowModal<NoticeNavigationViewModel, NoticeViewModel>((vm) =>
                        {       
                            vm.Init(requestNotification.NoticeId, true, true);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                //swallowning for now, if there is an issue here it's something we don't want to blow up the app on, rather we should just not process the request.
                ex.LogError(ex, $"Error {ex.Message}, {ex.StackTrace}");
            }
            finally
            {
                //We do not wish for this intent to be handled multiple times, therefore we remove the flag that checks if we can handle it.
                //Currently we handle it on create and resume, that seems to be the minumm and complete amount of cases we should consider, but perhaps thats not 100% correct, would be better to 
                //preform the check on app creation or content restore, but not in resume, however because of the operation ordering perhaps the current solution is the most effective one.
                //Alternatively, we can "kill" the intent by removing some of it's flags (instead of extra in this case) to make sure it's not being re-used for multiple requests.
                intent.RemoveExtra(EmbeddedViewModelRequest_ExtraName);
            }
        }
    }
}
