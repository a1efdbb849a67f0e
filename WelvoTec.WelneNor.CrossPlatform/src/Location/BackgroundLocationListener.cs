namespace WelvoTec.WelneNor.CrossPlatform.Location
{
    using WelvoTec.WelneNor.CrossPlatform.Interfaces;

    /// <summary>
    /// Background Listener Object.
    /// </summary>
    public class BackgroundLocationListener : BaseLocationListener, IBackgroundLocationListener, IBaseLocationListener
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BackgroundLocationListener"/> class.
        /// </summary>
        /// <param name="broker">Service to listen for updates.</param>
        /// <param name="permissions">Location permissions.</param>
        public BackgroundLocationListener(
            ILocationBroker broker,
            ILocationPermissions permissions)
            : base(broker, permissions)
        {
        }
    }
}
