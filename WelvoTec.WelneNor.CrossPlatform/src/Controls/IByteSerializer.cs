namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>Byte serializer.</summary>
	public interface IByteSerializer
    {
        /// <summary>Serialize to bytes.</summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        byte[] SerializeToBytes<T>(T obj);

        /// <summary>Deserializes the given data into the specified type.</summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        T Deserialize<T>(byte[] data);

        /// <summary>Deserializes the given data into the specified type.</summary>
        /// <param name="data">The data.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        object Deserialize(byte[] data, System.Type type);
    }
}
