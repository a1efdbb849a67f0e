/*
 * Sends app usage to App Center Analytics as custom events. Subclasses add only the recursive
 * error report text.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using WelvoTec.WelneNor.CrossPlatform.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Resources;

namespace WelvoTec.WelneNor.CrossPlatform.Platform
{
    /// <summary>
    /// Primary abstract class for sending analytics to App Center
    /// </summary>
    public abstract class CrossAnalytics : IAnalytics
    {
        public abstract string GenerateRecursiveErrorReport(Exception ex);

        /// <summary>
        /// Sends one event named after the category, with a single property whose key is the action
        /// and whose value is the label. For example, StopAlarmCategory with "Started" yields the
        /// event "Stop Alarm" with {"Started": label}. An empty action is rejected just like a null
        /// one.
        /// </summary>
        public virtual void RecordEvent(IAnalyticsCategory category, string action, string label)
        {
            if (string.IsNullOrEmpty(action))
            {
                throw new ArgumentNullException(nameof(action));
            }

            Analytics.TrackEvent(category.Name, new Dictionary<string, string> { { action, label } });
        }

        public virtual void SetScreen(string screenName)
        {
            if (string.IsNullOrEmpty(screenName))
            {
                throw new ArgumentNullException(nameof(screenName));
            }

            // Every screen shares the event name "Navigate", and the screen goes in the Name
            // property.
            Analytics.TrackEvent("Navigate", new Dictionary<string, string> { { "Name", screenName } });
        }
    }
}
