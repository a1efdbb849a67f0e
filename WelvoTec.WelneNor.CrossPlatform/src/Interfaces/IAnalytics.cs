/*
 * Analytics contract for recording events with a category, action and optional label, setting the
 * current screen name, and building an error report string from an exception.
 */
using System;
using WelvoTec.WelneNor.Common.Interfaces;
using WelvoTec.WelneNor.CrossPlatform.Resources;

namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IAnalytics
    {
        void RecordEvent(IAnalyticsCategory category, string action, string label = null);

        void SetScreen(string screenName);

        string GenerateRecursiveErrorReport(Exception ex);
    }
}
