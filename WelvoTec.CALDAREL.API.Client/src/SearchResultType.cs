/*
 * Kinds of search result, serialized by the EnumMember strings. Aliases carry no EnumMember of
 * their own and share a number, so RouteLine, Route and Service are all 3, and Stop, StopResult
 * and BusStop are all 4.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SearchResultType
    {
        [EnumMember(Value = "Address")]
        Address,
        [EnumMember(Value = "InfrastructureLandmark")]
        InfrastructureLandmark,
        [EnumMember(Value = "Landmark")]
        Landmark,
        [EnumMember(Value = "RouteLine")]
        RouteLine,
        // A name assigned another member is the app's name for that value.
        Route = RouteLine,
        Service = RouteLine,
        /// <summary>
        /// Numbering continues from the alias value, so Stop is 4 and the list ends with Favourite
        /// at 15. Inserting a plain member above here would shift every later number.
        /// </summary>
        [EnumMember(Value = "Stop")]
        Stop,
        StopResult = Stop,
        BusStop = Stop,
        [EnumMember(Value = "Place")]
        Place,
        [EnumMember(Value = "GeographicPosition")]
        GeographicPosition,
        [EnumMember(Value = "All")]
        All,
        [EnumMember(Value = "Location")]
        Location,
        [EnumMember(Value = "SchoolService")]
        SchoolService,
        [EnumMember(Value = "Trip")]
        Trip,
        [EnumMember(Value = "TimetableEntry")]
        TimetableEntry,
        [EnumMember(Value = "RailStation")]
        RailStation,
        [EnumMember(Value = "CurrentLocation")]
        CurrentLocation,
        [EnumMember(Value = "Destination")]
        Destination,
        [EnumMember(Value = "Favourite")]
        Favourite
    }
}
