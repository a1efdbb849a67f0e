namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// A stop that a service notice affects.
    /// </summary>
    public partial class AffectedStop
    {
        /// <summary>
        /// Initializes a new instance of the AffectedStop class.
        /// </summary>
        public AffectedStop()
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
