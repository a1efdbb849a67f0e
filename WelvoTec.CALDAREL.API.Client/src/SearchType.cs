/*
 * Search filters serialized as their EnumMember strings. Each plural alias equals its singular
 * member: for example, Stops = Stop = 2 and Routes = Route = 5.
 */
namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime;
    using System.Runtime.Serialization;

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SearchType
    {
        [EnumMember(Value = "Landmark")]
        Landmark,
        [EnumMember(Value = "StreetAddress")]
        StreetAddress,
        // A name assigned another member is the app's name for that value.
        Addresses = StreetAddress,
        [EnumMember(Value = "Stop")]
        Stop,
        Stops = Stop,
        [EnumMember(Value = "GeographicPosition")]
        GeographicPosition,
        /// <summary>
        /// Line (4) and Route (5) stay apart here, while SearchResultType folds Route into
        /// RouteLine, so map between the two enums by name.
        /// </summary>
        [EnumMember(Value = "Line")]
        Line,
        Lines = Line,
        [EnumMember(Value = "Route")]
        Route,
        Routes = Route,
        [EnumMember(Value = "External")]
        External,
        /// <summary>
        /// All is 7, an ordinary value rather than a combination of the others. The enum has no
        /// Flags attribute.
        /// </summary>
        [EnumMember(Value = "All")]
        All,
        [EnumMember(Value = "Places")]
        Places,
        [EnumMember(Value = "Localities")]
        Localities,
        [EnumMember(Value = "Services")]
        Services,
        [EnumMember(Value = "City")]
        City,
        [EnumMember(Value = "Location")]
        Location,
        [EnumMember(Value = "TrainStopArea")]
        TrainStopArea
    }
}
