namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>Serialization format.</summary>
	public enum SerializationFormat
    {
        /// <summary>The custom</summary>
        Custom,

        /// <summary>The json</summary>
        Json,

        /// <summary>The XML</summary>
        Xml,

        /// <summary>The protobuf</summary>
        ProtoBuffer,

        /// <summary>The binary</summary>
        Binary
    }
}
