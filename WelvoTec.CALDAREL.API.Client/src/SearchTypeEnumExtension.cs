/*
 * Converts SearchType values to their wire strings and back in the same way: the nullable overload
 * filters out null and then hands off to the non-nullable switch. ParseSearchType reverses that
 * mapping for the fourteen listed members. Its strings are not the same set as SearchResultType's,
 * so text from one enum does not always parse as the other.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Defines values for SearchType.
    /// </summary>
    internal static class SearchTypeEnumExtension
    {
        /// <summary>
        /// A null input yields null rather than throwing, so optional enum fields serialize as
        /// absent.
        /// </summary>
        internal static string ToSerializedValue(this SearchType? value)
        {
            // Null returns null straight away; otherwise the unwrapped value goes to the
            // non-nullable overload, so SearchType.City gives "City".
            return value == null ? (string)null : value.Value.ToSerializedValue();
        }
        
        /// <summary>
        /// Any value outside the listed members, such as a cast integer, yields null instead of a
        /// string.
        /// </summary>
        internal static string ToSerializedValue(this SearchType value)
        {
            // Each listed member serializes as its own name. A new member needs a case here and in
            // ParseSearchType, or it becomes null on the way out and cannot be parsed back.
            switch( value )
            {
                case SearchType.Landmark:
                    return "Landmark";
                case SearchType.StreetAddress:
                    return "StreetAddress";
                case SearchType.Stop:
                    return "Stop";
                case SearchType.GeographicPosition:
                    return "GeographicPosition";
                case SearchType.Line:
                    return "Line";
                case SearchType.Route:
                    return "Route";
                case SearchType.External:
                    return "External";
                case SearchType.All:
                    return "All";
                // The plural "Places" differs from SearchResultType's "Place", and the two enums
                // do not share strings for these members.
                case SearchType.Places:
                    return "Places";
                case SearchType.Localities:
                    return "Localities";
                case SearchType.Services:
                    return "Services";
                case SearchType.City:
                    return "City";
                case SearchType.Location:
                    return "Location";
                case SearchType.TrainStopArea:
                    return "TrainStopArea";
            }
            // Null here means the value has no wire string, not that the input was null.
            return null;
        }
        
        /// <summary>
        /// Matching is exact and case-sensitive; null, differently cased or unknown strings all
        /// yield null.
        /// </summary>
        internal static SearchType? ParseSearchType(this string value)
        {
            // The strings differ between the enums: "Address", which SearchResultType produces,
            // matches no case here and yields null, since this enum uses "StreetAddress".
            switch( value )
            {
                case "Landmark":
                    return SearchType.Landmark;
                case "StreetAddress":
                    return SearchType.StreetAddress;
                case "Stop":
                    return SearchType.Stop;
                case "GeographicPosition":
                    return SearchType.GeographicPosition;
                case "Line":
                    return SearchType.Line;
                case "Route":
                    return SearchType.Route;
                case "External":
                    return SearchType.External;
                case "All":
                    return SearchType.All;
                case "Places":
                    return SearchType.Places;
                case "Localities":
                    return SearchType.Localities;
                case "Services":
                    return SearchType.Services;
                case "City":
                    return SearchType.City;
                case "Location":
                    return SearchType.Location;
                case "TrainStopArea":
                    return SearchType.TrainStopArea;
            }
            // Null, unknown and differently cased text all end here with the same null result.
            return null;
        }
    }
}
