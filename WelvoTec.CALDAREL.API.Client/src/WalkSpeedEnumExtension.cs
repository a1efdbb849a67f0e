/*
 * Translates WalkSpeed to and from the strings "Slow", "Normal" and "Fast", with null standing for
 * a missing or unrecognized value in both directions.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    /// <summary>
    /// Extension methods for WalkSpeed.
    /// </summary>
    internal static class WalkSpeedEnumExtension
    {
        internal static string ToSerializedValue(this WalkSpeed? value)
        {
            // This delegates to the non-nullable overload only after the null check, because
            // casting a null WalkSpeed? would throw.
            return value == null ? null : ((WalkSpeed)value).ToSerializedValue();
        }

        internal static string ToSerializedValue(this WalkSpeed value)
        {
            switch( value )
            {
                case WalkSpeed.Slow:
                    return "Slow";
                case WalkSpeed.Normal:
                    return "Normal";
                case WalkSpeed.Fast:
                    return "Fast";
            }
            return null;
        }

        internal static WalkSpeed? ParseWalkSpeed(this string value)
        {
            switch (value)
            {
                case "Slow":
                    return WalkSpeed.Slow;
                case "Normal":
                    return WalkSpeed.Normal;
                case "Fast":
                    return WalkSpeed.Fast;
            }
            // Matching is exact and case-sensitive, so "normal" returns null.
            return null;
        }
    }
}
