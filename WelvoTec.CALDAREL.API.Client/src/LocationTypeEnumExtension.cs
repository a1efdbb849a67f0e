namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;

    /// <summary>
    /// Extensions for LocationType.
    /// </summary>
    internal static partial class LocationTypeEnumExtension
    {
        /// <summary>
        /// Gets the string value for LocationType.
        /// </summary>
        /// <param name='value'>
        /// The enum value.
        /// </param>
        /// <returns>
        /// The string value.
        /// </returns>
        internal static string ToSerializedValue(this LocationType? value) 
        {
            // A null input maps to null without touching the switch.
            if (value.HasValue)
            {
                return ToSerializedValue(value.Value);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the string value for LocationType.
        /// </summary>
        /// <param name='value'>
        /// The enum value.
        /// </param>
        /// <returns>
        /// The string value.
        /// </returns>
        internal static string ToSerializedValue(this LocationType value) 
        {
            // None is a named member with its own text, so it serialises as "None" and not as
            // null.
            switch( value )
            {
                case LocationType.None:
                    return "None";
                case LocationType.Landmark:
                    return "Landmark";
                case LocationType.StreetAddress:
                    return "StreetAddress";
                case LocationType.Stop:
                    return "Stop";
                case LocationType.GeographicPosition:
                    return "GeographicPosition";
                case LocationType.Place:
                    return "Place";
            }
            // Reached only by numeric values outside the six members, and returns null.
            return null;
        }

        /// <summary>
        /// Parses a string to get the associated LocationType.
        /// </summary>
        /// <param name='value'>
        /// String value.
        /// </param>
        /// <returns>
        /// The enum value associated with the string.
        /// </returns>
        internal static LocationType? ParseLocationType(this string value) 
        {
            // Matching is exact and case-sensitive, so "stop" does not match "Stop".
            switch( value )
            {
                case "None": 
                    return LocationType.None;
                case "Landmark": 
                    return LocationType.Landmark;
                case "StreetAddress": 
                    return LocationType.StreetAddress;
                case "Stop": 
                    return LocationType.Stop;
                case "GeographicPosition": 
                    return LocationType.GeographicPosition;
                case "Place": 
                    return LocationType.Place;
                default: 
                    // Unknown text gives null, which is distinct from the None member.
                    return default(LocationType?);
            }
        }
}
}
