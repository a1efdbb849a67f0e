/*
 * Converts SiteAlertClassName to and from lower-case strings, so Danger maps to "danger" and
 * "danger" parses back to Danger. The nullable overload forwards present values to the plain one;
 * values and text outside the four listed cases give null.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Defines values for SiteAlertClassName.
    /// </summary>
    internal static class SiteAlertClassNameEnumExtension
    {
        internal static string ToSerializedValue(this SiteAlertClassName? value)
        {
            // Null stays null; .Value routes a present value to the non-nullable overload.
            return value == null ? (string)null : value.Value.ToSerializedValue();
        }
        
        internal static string ToSerializedValue(this SiteAlertClassName value)
        {
            switch( value )
            {
                case SiteAlertClassName.Danger:
                    return "danger";
                case SiteAlertClassName.Warning:
                    return "warning";
                case SiteAlertClassName.Info:
                    return "info";
                case SiteAlertClassName.Success:
                    return "success";
            }
            return null;
        }
        
        internal static SiteAlertClassName? ParseSiteAlertClassName(this string value)
        {
            // Only the lower-case forms match, so the member name "Danger" does not parse and
            // yields null, as do null and empty input.
            switch( value )
            {
                case "danger":
                    return SiteAlertClassName.Danger;
                case "warning":
                    return SiteAlertClassName.Warning;
                case "info":
                    return SiteAlertClassName.Info;
                case "success":
                    return SiteAlertClassName.Success;
            }
            return null;
        }
    }
}
