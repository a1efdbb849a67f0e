using WelvoTec.CALDAREL.API.Client.Models;
using WelvoTec.WelneNor.CrossPlatform.i18n.Resx;

namespace WelvoTec.WelneNor.CrossPlatform.Utility
{
    /// <summary>
    /// Reads the real-time changes of a stop: a changed platform, a skipped stop, an added stop.
    /// </summary>
    public static class ServiceUpdates
    {
        /// <summary>
        /// True when the departure is flagged PlatformChanged and leaves from a known platform other
        /// than the planned one (plannedPlatform, or the changes' own when that is null); platform
        /// is then the text telling the new platform, otherwise empty.
        /// </summary>
        public static bool CheckForPlatformChange(RtPlatformChanged changes, string plannedPlatform, out string platform)
        {
            var changed = changes.Flags?.Contains(StopRelationshipFlags.PlatformChanged) == true
                          && !string.IsNullOrEmpty(changes.Platform)
                          && changes.Platform != (plannedPlatform ?? changes.PlannedPlatform);
            platform = changed ? $"{Strings.TimetablePage_Platform_Has_Changed_Title} {changes.Platform}" : string.Empty;
            return changed;
        }

        /// <summary>
        /// True when the real-time data flags the stop as skipped; description is then the text
        /// shown in place of its time.
        /// </summary>
        public static bool CheckForSkippedLegs(RealTimeTripStop stop, out string description)
        {
            var skipped = stop?.StopRelationshipFlags?.Contains(StopRelationshipFlags.Skipped) == true;
            description = skipped ? "Skipped" : null;
            return skipped;
        }

        /// <summary>
        /// The note for a stop the real-time data adds to the schedule, or null for a planned stop.
        /// </summary>
        public static string CheckForAdditionalStop(StopInfo stop)
            => stop?.Realtime?.StopRelationshipType == StopRelationshipType.AdditionToSchedule ? "Additional stop" : null;
    }
}
