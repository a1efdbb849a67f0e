/*
 * Marks serializers that use JSON and adds no members beyond ISerializer.
 */
namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    public interface IJsonSerializer : ISerializer
    {
    }
}
