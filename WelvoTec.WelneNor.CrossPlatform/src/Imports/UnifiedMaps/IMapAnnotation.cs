namespace WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps
{
    /// <summary>
    /// Anything that can be placed on the map and selected, such as a pin.
    /// </summary>
    public interface IMapAnnotation
    {
    }
}
