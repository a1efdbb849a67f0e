using System;
using Realms;

namespace WelvoTec.WelneNor.Data.Models
{
    /// <summary>
    /// A journey planned or a trip opened: the primary and secondary id and description of what
    /// was viewed (from and to, or trip and route).
    /// </summary>
    public class RecentViewed : RealmObject
    {
        public RecentViewed()
        {
        }

        public RecentViewed(RecentViewedType type, string primaryId, string primaryDescription, string secondaryId, string secondaryDescription, DateTime? expiresAt = null)
        {
            Type = type;
            PrimaryId = primaryId;
            PrimaryDescription = primaryDescription;
            SecondaryId = secondaryId;
            SecondaryDescription = secondaryDescription;
            ExpiresAt = expiresAt;
        }

        public RecentViewedType Type { get; set; }

        public string PrimaryId { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryId { get; set; }

        public string SecondaryDescription { get; set; }

        /// <summary>
        /// When the entry stops being of use (a trip's end); null for no end.
        /// </summary>
        public DateTimeOffset? ExpiresAt { get; set; }
    }
}
