/*
 * Supplies the CALDAREL service URL as a string.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Interfaces
{
    public interface IEndpointFactory
    {
        string CaldarelUrl { get; }
    }
}
