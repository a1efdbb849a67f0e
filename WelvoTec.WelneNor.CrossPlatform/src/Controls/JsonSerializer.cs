/*
 * Implements the serializer contract on Json.NET. Every byte and stream overload funnels through
 * the string Serialize and Deserialize methods, using UTF-8.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace WelvoTec.WelneNor.CrossPlatform.Controls
{
    /// <summary>
    /// JSON serializer on Newtonsoft.Json; bytes and streams carry UTF-8 text.
    /// </summary>
    public class JsonSerializer : IJsonSerializer
    {
        public SerializationFormat Format => SerializationFormat.Json;

        /// <summary>
        /// Nothing is buffered between calls, so Flush has nothing to do.
        /// </summary>
        public void Flush()
        {
        }

        public string Serialize<T>(T obj) => JsonConvert.SerializeObject(obj);

        public T Deserialize<T>(string data) => JsonConvert.DeserializeObject<T>(data);

        public object Deserialize(string data, Type type) => JsonConvert.DeserializeObject(data, type);

        public byte[] SerializeToBytes<T>(T obj) => Encoding.UTF8.GetBytes(Serialize(obj));

        public T Deserialize<T>(byte[] data) => Deserialize<T>(Encoding.UTF8.GetString(data));

        public object Deserialize(byte[] data, Type type) => Deserialize(Encoding.UTF8.GetString(data), type);

        public void Serialize<T>(T obj, Stream stream)
        {
            // UTF8Encoding(false) writes no byte order mark, and the final true leaves the
            // caller's stream open after the writer is disposed.
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true))
            {
                writer.Write(Serialize(obj));
            }
        }

        public T Deserialize<T>(Stream stream) => (T)Deserialize(stream, typeof(T));

        public object Deserialize(Stream stream, Type type)
        {
            // The reader detects a byte order mark if one is present, and it leaves the stream
            // open for the caller.
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
            {
                return Deserialize(reader.ReadToEnd(), type);
            }
        }
    }
}
