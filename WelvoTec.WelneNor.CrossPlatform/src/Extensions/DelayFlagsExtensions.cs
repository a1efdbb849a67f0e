/*
 * Turns a list of delay flags into one localized reason text, picked by a fixed priority.
 */
using System.Collections.Generic;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx; 
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Extensions
{
    public static class DelayFlagsExtensions
    {
        public static string ToDisplayReason(this IList<DelayFlags?> delayFlags)
        {
            // Checks run in priority order, so a list holding both HeavyTrafic and OffRoute yields
            // the congestion text.
            if (delayFlags.Contains(DelayFlags.HeavyTrafic))
                return Strings.RealTime_Delay_InCongestion;
            if (delayFlags.Contains(DelayFlags.OffRoute))
                return Strings.RealTime_Delay_OffRoute;
            if (delayFlags.Contains(DelayFlags.UnknownReason))
                return Strings.RealTime_Delay_UnknownReason;
            
            // Reached when no checked flag is present, including for an empty list.
            return string.Empty;
        }
    }
}
