using System;

namespace WelvoTec.WelneNor.Common.Utility
{
    /// <summary>
    /// The last crash, kept in the app settings to be sent with the next crash report.
    /// </summary>
    public class AppCenterCrashReport
    {
        public DateTime DateTime { get; set; }

        public string AdditionalData { get; set; }
    }
}
