namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>Serializer.</summary>
    /// <seealso cref="WelvoTec.WelneNor.CrossPlatform.Controls.IByteSerializer" />
    /// <seealso cref="WelvoTec.WelneNor.CrossPlatform.Controls.IStreamSerializer" />
    /// <seealso cref="WelvoTec.WelneNor.CrossPlatform.Controls.IStringSerializer" />
    public interface ISerializer : IByteSerializer, IStreamSerializer, IStringSerializer
    {
        /// <summary>Gets the format.</summary>
        /// <value>The format.</value>
        SerializationFormat Format { get; }

        /// <summary>Flushes this instance.</summary>
        void Flush();
    }
}
