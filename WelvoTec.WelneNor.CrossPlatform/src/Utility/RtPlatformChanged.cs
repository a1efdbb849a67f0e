using System;
using System.Collections.Generic;
using WelvoTec.CALDAREL.API.Client.Models;

namespace WelvoTec.WelneNor.CrossPlatform.Utility
{
    /// <summary>
    /// The real-time platform data of one departure: its flags, the platform it now leaves from
    /// and the platform it was planned for. Also made from the equivalent tuples.
    /// </summary>
    public class RtPlatformChanged
    {
        public RtPlatformChanged(IList<StopRelationshipFlags?> flags, string platform, string plannedPlatform)
        {
            Flags = flags;
            Platform = platform;
            PlannedPlatform = plannedPlatform;
        }

        public IList<StopRelationshipFlags?> Flags { get; }

        public string Platform { get; }

        public string PlannedPlatform { get; }

        public static implicit operator RtPlatformChanged(Tuple<IList<StopRelationshipFlags?>, string, string> data)
            => new RtPlatformChanged(data.Item1, data.Item2, data.Item3);

        public static implicit operator RtPlatformChanged((IList<StopRelationshipFlags?>, string, string) data)
            => new RtPlatformChanged(data.Item1, data.Item2, data.Item3);
    }
}
