namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;

    /// <summary>
    /// Extensions for PlanMessagingType.
    /// </summary>
    internal static partial class PlanMessagingTypeEnumExtension
    {
        /// <summary>
        /// Gets the string value for PlanMessagingType.
        /// </summary>
        /// <param name='value'>
        /// The enum value.
        /// </param>
        /// <returns>
        /// The string value.
        /// </returns>
        internal static string ToSerializedValue(this PlanMessagingType? value) 
        {
            // A null input returns null.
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
        /// Gets the string value for PlanMessagingType.
        /// </summary>
        /// <param name='value'>
        /// The enum value.
        /// </param>
        /// <returns>
        /// The string value.
        /// </returns>
        internal static string ToSerializedValue(this PlanMessagingType value) 
        {
            // Drt is the only member mapped, so every other numeric value serialises as null.
            switch( value )
            {
                case PlanMessagingType.Drt:
                    return "Drt";
            }
            return null;
        }

        /// <summary>
        /// Parses a string to get the associated PlanMessagingType.
        /// </summary>
        /// <param name='value'>
        /// String value.
        /// </param>
        /// <returns>
        /// The enum value associated with the string.
        /// </returns>
        internal static PlanMessagingType? ParsePlanMessagingType(this string value) 
        {
            // Only the exact, case-sensitive text "Drt" parses; anything else, including null,
            // gives null.
            switch( value )
            {
                case "Drt": 
                    return PlanMessagingType.Drt;
                default: 
                    return default(PlanMessagingType?);
            }
        }
    }
}
