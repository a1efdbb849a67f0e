namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;

    /// <summary>
    /// Extensions for FareType.
    /// </summary>
    internal static partial class FareTypeEnumExtension
    {
        /// <summary>
        /// Gets the string value for FareType.
        /// </summary>
        /// <param name='value'>
        /// The enum value.
        /// </param>
        /// <returns>
        /// The string value.
        /// </returns>
        internal static string ToSerializedValue(this FareType? value) 
        {
            // A null input maps straight to null, so callers cannot tell a missing value from an
            // unmapped one by the result alone.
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
        /// Gets the string value for FareType.
        /// </summary>
        /// <param name='value'>
        /// The enum value.
        /// </param>
        /// <returns>
        /// The string value.
        /// </returns>
        internal static string ToSerializedValue(this FareType value) 
        {
            // Each case returns the exact JSON text the service expects; the casing must match
            // what ParseFareType accepts, or a round trip loses the value.
            switch( value )
            {
                case FareType.Free:
                    return "Free";
                case FareType.Standard:
                    return "Standard";
                case FareType.Prepaid:
                    return "Prepaid";
                case FareType.All:
                    return "All";
            }
            // Reached only for a numeric value outside the named members, for example a cast
            // integer; the caller gets null rather than an exception.
            return null;
        }

        /// <summary>
        /// Parses a string to get the associated FareType.
        /// </summary>
        /// <param name='value'>
        /// String value.
        /// </param>
        /// <returns>
        /// The enum value associated with the string.
        /// </returns>
        internal static FareType? ParseFareType(this string value) 
        {
            // Matching is case-sensitive, so "free" or " Free" falls through to the default.
            switch( value )
            {
                case "Free": 
                    return FareType.Free;
                case "Standard": 
                    return FareType.Standard;
                case "Prepaid": 
                    return FareType.Prepaid;
                case "All": 
                    return FareType.All;
                default: 
                    // Unknown or null text yields null instead of throwing, so newer service
                    // values are silently dropped.
                    return default(FareType?);
            }
        }
}
}
