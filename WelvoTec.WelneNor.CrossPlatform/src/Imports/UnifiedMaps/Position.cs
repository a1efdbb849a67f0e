namespace WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps
{
    /// <summary>
    /// A point on the map in degrees; two positions are equal when both coordinates are.
    /// </summary>
    public readonly record struct Position(double Latitude, double Longitude);
}
