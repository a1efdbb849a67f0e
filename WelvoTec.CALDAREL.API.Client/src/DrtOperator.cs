namespace WelvoTec.CALDAREL.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// An operator of demand-responsive transport in the searched area.
    /// </summary>
    public partial class DrtOperator
    {
        /// <summary>
        /// Initializes a new instance of the DrtOperator class.
        /// </summary>
        public DrtOperator()
        {
            CustomInit();
        }

        /// <summary>
        /// An initialization method that performs custom operations like setting defaults
        /// </summary>
        partial void CustomInit();
    }
}
