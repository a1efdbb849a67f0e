namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    public partial class TravelDirectionTimetable
    {
        /// <summary>
        /// Initializes a new instance of the TravelDirectionTimetable class.
        /// </summary>
        public TravelDirectionTimetable()
        {
            CustomInit();
        }
    
        /// <summary>
        /// Initializes a new instance of the TravelDirectionTimetable class.
        /// </summary>
        public TravelDirectionTimetable(TravelDirection? travelDirection = default(TravelDirection?), DirectionRouteTimetable directionRouteTimetable = default(DirectionRouteTimetable))
        {
            // Both fields are optional. DirectionRouteTimetable is not validated from this class.
            TravelDirection = travelDirection;
            DirectionRouteTimetable = directionRouteTimetable;
            CustomInit();
        }
    
        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    
        /// <summary>
        /// A null TravelDirection means no direction was given. That differs from
        /// TravelDirection.Null.
        /// </summary>
        [JsonProperty(PropertyName = "TravelDirection")]
        public TravelDirection? TravelDirection { get; set; }
    
        [JsonProperty(PropertyName = "DirectionRouteTimetable")]
        public DirectionRouteTimetable DirectionRouteTimetable { get; set; }
    }
}
