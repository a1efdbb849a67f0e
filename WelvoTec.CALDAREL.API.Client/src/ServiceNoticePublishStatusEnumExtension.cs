/*
 * Converts ServiceNoticePublishStatus to and from strings that equal the member names exactly, so
 * Published maps to "Published" and back. The nullable overload passes present values to the plain
 * one; unlisted enum values and unmatched text both become null.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Defines values for ServiceNoticePublishStatus.
    /// </summary>
    internal static class ServiceNoticePublishStatusEnumExtension
    {
        internal static string ToSerializedValue(this ServiceNoticePublishStatus? value)
        {
            // Null stays null; otherwise .Value selects the non-nullable overload.
            return value == null ? (string)null : value.Value.ToSerializedValue();
        }
        
        internal static string ToSerializedValue(this ServiceNoticePublishStatus value)
        {
            switch( value )
            {
                case ServiceNoticePublishStatus.Draft:
                    return "Draft";
                case ServiceNoticePublishStatus.Published:
                    return "Published";
                case ServiceNoticePublishStatus.Archived:
                    return "Archived";
            }
            return null;
        }
        
        internal static ServiceNoticePublishStatus? ParseServiceNoticePublishStatus(this string value)
        {
            // Comparison is case-sensitive, so "published" or null returns null rather than
            // Published.
            switch( value )
            {
                case "Draft":
                    return ServiceNoticePublishStatus.Draft;
                case "Published":
                    return ServiceNoticePublishStatus.Published;
                case "Archived":
                    return ServiceNoticePublishStatus.Archived;
            }
            return null;
        }
    }
}
