namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;

    /// <summary>
    /// Extensions for FavouriteType.
    /// </summary>
    internal static partial class FavouriteTypeEnumExtension
    {
        /// <summary>
        /// Gets the string value for FavouriteType.
        /// </summary>
        /// <param name='value'>
        /// The enum value.
        /// </param>
        /// <returns>
        /// The string value.
        /// </returns>
        internal static string ToSerializedValue(this FavouriteType? value) 
        {
            // A null input returns null without reaching the switch.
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
        /// Gets the string value for FavouriteType.
        /// </summary>
        /// <param name='value'>
        /// The enum value.
        /// </param>
        /// <returns>
        /// The string value.
        /// </returns>
        internal static string ToSerializedValue(this FavouriteType value) 
        {
            // The returned text must stay identical to the strings in ParseFavouriteType so a
            // value survives a write and read.
            switch( value )
            {
                case FavouriteType.Stop:
                    return "Stop";
                case FavouriteType.Station:
                    return "Station";
                case FavouriteType.Route:
                    return "Route";
                case FavouriteType.Line:
                    return "Line";
            }
            // Only a value outside the four named members reaches here, for example a cast
            // integer, and it maps to null.
            return null;
        }

        /// <summary>
        /// Parses a string to get the associated FavouriteType.
        /// </summary>
        /// <param name='value'>
        /// String value.
        /// </param>
        /// <returns>
        /// The enum value associated with the string.
        /// </returns>
        internal static FavouriteType? ParseFavouriteType(this string value) 
        {
            // Comparison is exact and case-sensitive; "stop" does not match "Stop".
            switch( value )
            {
                case "Stop": 
                    return FavouriteType.Stop;
                case "Station": 
                    return FavouriteType.Station;
                case "Route": 
                    return FavouriteType.Route;
                case "Line": 
                    return FavouriteType.Line;
                default: 
                    // Any other text, including null, gives null rather than an exception.
                    return default(FavouriteType?);
            }
        }
    }
}
