namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    /// <summary>
    /// A listener that needs positions while the app is in the background; while one is subscribed
    /// the geolocator runs in background mode.
    /// </summary>
    public interface IBackgroundLocationListener : IBaseLocationListener
    {
    }
}
