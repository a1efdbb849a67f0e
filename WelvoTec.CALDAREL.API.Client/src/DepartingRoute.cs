namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// A route departing from a nearby stop.
    /// </summary>
    public partial class DepartingRoute
    {
        /// <summary>
        /// Initializes a new instance of the DepartingRoute class.
        /// </summary>
        public DepartingRoute()
        {
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Validate the object. Nothing in it is required.
        /// </summary>
        public virtual void Validate()
        {
        }
    }
}
