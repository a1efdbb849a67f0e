namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// A route that a service notice affects.
    /// </summary>
    public partial class AffectedRoute
    {
        /// <summary>
        /// Initializes a new instance of the AffectedRoute class.
        /// </summary>
        public AffectedRoute()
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
