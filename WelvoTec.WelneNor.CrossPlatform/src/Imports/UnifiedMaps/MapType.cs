/*
 * Three map display styles; Street is the zero value and so the default.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Imports.UnifiedMaps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }
}
