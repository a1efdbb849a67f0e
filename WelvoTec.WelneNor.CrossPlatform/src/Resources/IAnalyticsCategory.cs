/*
 * Implementers supply only a Name for an analytics category.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Resources
{
    public interface IAnalyticsCategory
    {
        string Name { get; }
    }
}
