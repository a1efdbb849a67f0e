/*
 * Implements the cross-platform accessibility announcer for Android. It reads the spoken-feedback
 * state from the system AccessibilityManager of the current activity and speaks messages through
 * the currently focused view. It also moves focus to the native view behind a Xamarin.Forms
 * element. AccessibilityAnnouncement runs the base implementation and then calls the callback as
 * soon as that returns. Layout-change and modal handling are empty on this platform.
 */
using System;
using Android.App;
using Android.AccessibilityServices;
using Android.Content;
using Android.Views.Accessibility;
using Plugin.CurrentActivity;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Platform;

namespace WelvoTec.WelneNor.Droid.Platform
{
    class AndroidAccessibilityAnnouncer : CrossAccessibilityAnnouncer
    {
        /// <summary>
        /// Each enabled spoken-feedback service's SettingsActivityName is compared with this value
        /// to detect TalkBack.
        /// </summary>
        private static readonly string TALKBACK_SETTING_ACTIVITY_NAME = "com.android.talkback.TalkBackPreferencesActivity";
        private static readonly long[] StopAlarmVibratePattern = new long[] { 500, 500, 500, 500, 500, 500, 500, 500, 500 };
        public AndroidAccessibilityAnnouncer(ISpeechService speechService, IPlatformInformation platformInformation) : base(speechService, platformInformation)
        {
        }

        public override void AccessibilityLayoutChanged()
        {
        }

        protected override void AnnounceTextToVoiceover(string title, string text)
        {
            var activity = CrossCurrentActivity.Current.Activity;
            var accessibilityManager = (AccessibilityManager)activity.GetSystemService(Context.AccessibilityService);
            // When no accessibility service is on, the method returns without announcing anything.
            if (!accessibilityManager.IsEnabled)
                return;
            string message = text;
            // Example: title "Alarm" and text "Stopped" give "Alarm.Stopped", while a null or
            // blank title sends the text alone.
            if (!string.IsNullOrWhiteSpace(title))
                message = title + "." + text;
            // If no view currently has focus, the message is dropped without an error.
            activity?.CurrentFocus?.AnnounceForAccessibility(message);
        }

        public override void AccessibilityAnnouncement(string title, string text, Action callback)
        {
            base.AccessibilityAnnouncement(title, text, callback);
            // The callback runs on the calling thread once the base call returns.
            if (callback != null)
                callback();
        }

        /// <summary>
        /// Throws when no activity is tracked. A finishing activity is replaced by its Parent,
        /// which can itself be null.
        /// </summary>
        private static Activity GetCurrentActivity()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            if (activity == null)
            {
                throw new Exception("Cannot get current top activity");
            }
            if (activity.IsFinishing)
            {
                activity = activity.Parent;
            }
            return activity;
        }

        public override bool IsVoiceOverEnabled()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            var accessibilityManager = (AccessibilityManager)activity.GetSystemService(Context.AccessibilityService);
            if (accessibilityManager != null)
            {
                bool isTalkBackOrSelectToSpeakEnabled = false;
                foreach (var accessibilityServiceInfo in accessibilityManager.GetEnabledAccessibilityServiceList(FeedbackFlags.Spoken))
                {
                    // The loop stops at the first matching service, so the flag is true only if
                    // some service matched.
                    isTalkBackOrSelectToSpeakEnabled = accessibilityServiceInfo?.SettingsActivityName?.Equals(TALKBACK_SETTING_ACTIVITY_NAME) == true;
                    if (isTalkBackOrSelectToSpeakEnabled)
                        break;
                }
                // Returns true only when accessibility is enabled and either TalkBack was found or
                // touch exploration is on.
                return accessibilityManager.IsEnabled && (isTalkBackOrSelectToSpeakEnabled || accessibilityManager.IsTouchExplorationEnabled);

            }
            return false;
        }

        public override bool ForceAccessibilityFocus(object control)
        {
            // Controls that are not VisualElements, or that have no native view yet, return false.
            if (control is Xamarin.Forms.VisualElement)
            {
                var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer((Xamarin.Forms.VisualElement)control);

                if (renderer?.View != null)
                {
                    renderer.View.RequestFocus();
                    renderer.View.RequestFocusFromTouch();
                    // After both focus requests, this ViewFocused event tells accessibility
                    // services that the view now has focus.
                    renderer.View.SendAccessibilityEvent(EventTypes.ViewFocused);
                    return true;
                }
            }
            return false;
        }

        public override void SetAccessibilityViewIsModal(object control)
        {

        }
    }
}
