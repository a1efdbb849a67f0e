namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    /// <summary>
    /// A listener for screens in use; it never switches the geolocator into background mode.
    /// </summary>
    public interface IForegroundLocationListener : IBaseLocationListener
    {
    }
}
