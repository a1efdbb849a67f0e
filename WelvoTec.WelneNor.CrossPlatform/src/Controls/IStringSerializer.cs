namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>String serializer.</summary>
	public interface IStringSerializer
    {
        /// <summary>Serialize to string.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        string Serialize<T>(T obj);

        /// <summary>De-serialize from string.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        T Deserialize<T>(string data);

        /// <summary>De-serialize from string.</summary>
        /// <param name="data">The data.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        object Deserialize(string data, System.Type type);
    }
}
