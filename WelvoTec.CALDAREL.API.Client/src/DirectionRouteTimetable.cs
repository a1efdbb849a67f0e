namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// The timetable of one direction of a route.
    /// </summary>
    public partial class DirectionRouteTimetable
    {
        /// <summary>
        /// Initializes a new instance of the DirectionRouteTimetable class.
        /// </summary>
        public DirectionRouteTimetable()
        {
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    }
}
