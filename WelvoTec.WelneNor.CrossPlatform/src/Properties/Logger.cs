using System;

namespace WelvoTec.WelneNor.CrossPlatform.Properties
{
    /// <summary>
    /// Static logging for code that has no logging instance at hand; writes to Serilog's global logger.
    /// </summary>
    public static class Logger
    {
        public static void LogError(Exception ex, string format, params object[] args)
        {
            Serilog.Log.Error(ex, format, args);
        }
    }
}
