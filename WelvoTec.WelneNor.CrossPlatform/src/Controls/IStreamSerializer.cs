using System.IO;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>Stream serializer.</summary>
	public interface IStreamSerializer
    {
        /// <summary>Serializes the specified object.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">The object.</param>
        /// <param name="stream">The stream.</param>
        void Serialize<T>(T obj, Stream stream);

        /// <summary>Deserializes the specified stream.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="stream">The stream.</param>
        /// <returns></returns>
        T Deserialize<T>(Stream stream);

        /// <summary>De-serialize the given Stream into an object of the specified type.</summary>
        /// <param name="stream">The stream.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        object Deserialize(Stream stream, System.Type type);
    }
}
