namespace WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps
{
    /// <summary>
    /// Anything drawn over the map, such as a polyline or a circle.
    /// </summary>
    public interface IMapOverlay
    {
    }
}
