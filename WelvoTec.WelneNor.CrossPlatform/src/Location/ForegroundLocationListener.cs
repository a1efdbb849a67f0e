namespace WelvoTec.WelneNor.CrossPlatform.Location
{
    using WelvoTec.WelneNor.CrossPlatform.Interfaces;

    /// <summary>
    /// Foreground Listener Object.
    /// </summary>
    public class ForegroundLocationListener : BaseLocationListener, IForegroundLocationListener, IBaseLocationListener
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ForegroundLocationListener"/> class.
        /// </summary>
        /// <param name="broker">Service to listen for updates.</param>
        /// <param name="permissions">Location permissions.</param>
        public ForegroundLocationListener(
            ILocationBroker broker,
            ILocationPermissions permissions)
            : base(broker, permissions)
        {
        }
    }
}
