/*
 * Converts SearchResultType values to their wire strings and back through three extension methods.
 * The nullable overload handles null and then hands off to the non-nullable overload, whose switch
 * maps each listed member to a string spelled exactly like the member name. ParseSearchResultType
 * is the inverse switch, so for every one of the sixteen listed members, parsing the serialized
 * string gives the same member back. The methods keep no state and can be called in any order.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    /// <summary>
    /// Defines values for SearchResultType.
    /// </summary>
    internal static class SearchResultTypeEnumExtension
    {
        /// <summary>
        /// A null input yields null rather than throwing, so optional enum fields serialize as
        /// absent.
        /// </summary>
        internal static string ToSerializedValue(this SearchResultType? value)
        {
            // value.Value is read only after the null check, so a null input cannot throw; a
            // non-null input such as SearchResultType.Stop goes to the non-nullable overload and
            // comes back as "Stop".
            return value == null ? (string)null : value.Value.ToSerializedValue();
        }
        
        /// <summary>
        /// Returns null for any value outside the listed members, such as an integer cast to the
        /// enum.
        /// </summary>
        internal static string ToSerializedValue(this SearchResultType value)
        {
            // Each case returns the member's own name as text. A member added to the enum without
            // a case here serializes as null, and it also needs a matching case in
            // ParseSearchResultType to round-trip.
            switch( value )
            {
                case SearchResultType.Address:
                    return "Address";
                case SearchResultType.InfrastructureLandmark:
                    return "InfrastructureLandmark";
                case SearchResultType.Landmark:
                    return "Landmark";
                case SearchResultType.RouteLine:
                    return "RouteLine";
                case SearchResultType.Stop:
                    return "Stop";
                case SearchResultType.Place:
                    return "Place";
                case SearchResultType.GeographicPosition:
                    return "GeographicPosition";
                // Here "All" is an ordinary value with its own string; this code does not expand
                // it into the other members.
                case SearchResultType.All:
                    return "All";
                case SearchResultType.Location:
                    return "Location";
                case SearchResultType.SchoolService:
                    return "SchoolService";
                case SearchResultType.Trip:
                    return "Trip";
                case SearchResultType.TimetableEntry:
                    return "TimetableEntry";
                case SearchResultType.RailStation:
                    return "RailStation";
                case SearchResultType.CurrentLocation:
                    return "CurrentLocation";
                case SearchResultType.Destination:
                    return "Destination";
                case SearchResultType.Favourite:
                    return "Favourite";
            }
            // This line is reached only when no case matched, so null marks a value with no wire
            // string.
            return null;
        }
        
        /// <summary>
        /// Matching is exact and case-sensitive: "stop" or " Stop" yields null, as do null and
        /// unknown strings.
        /// </summary>
        internal static SearchResultType? ParseSearchResultType(this string value)
        {
            // A null string matches none of the case constants, so it reaches the final return
            // without throwing.
            switch( value )
            {
                case "Address":
                    return SearchResultType.Address;
                case "InfrastructureLandmark":
                    return SearchResultType.InfrastructureLandmark;
                case "Landmark":
                    return SearchResultType.Landmark;
                case "RouteLine":
                    return SearchResultType.RouteLine;
                case "Stop":
                    return SearchResultType.Stop;
                case "Place":
                    return SearchResultType.Place;
                case "GeographicPosition":
                    return SearchResultType.GeographicPosition;
                case "All":
                    return SearchResultType.All;
                case "Location":
                    return SearchResultType.Location;
                case "SchoolService":
                    return SearchResultType.SchoolService;
                case "Trip":
                    return SearchResultType.Trip;
                case "TimetableEntry":
                    return SearchResultType.TimetableEntry;
                case "RailStation":
                    return SearchResultType.RailStation;
                case "CurrentLocation":
                    return SearchResultType.CurrentLocation;
                case "Destination":
                    return SearchResultType.Destination;
                case "Favourite":
                    return SearchResultType.Favourite;
            }
            // A null input and unrecognised text both end here, so a caller cannot tell them apart
            // from the result alone.
            return null;
        }
    }
}
