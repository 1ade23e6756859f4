/*
 * Serializes and deserializes objects as XML with DataContractSerializer, to and from strings,
 * streams and files. Each call builds a new serializer for the static type T, so the declared
 * type, not the runtime type, sets the root contract. All writing shares one settings object:
 * UTF-8, four-space indentation and entitized newlines. Reading uses default reader settings.
 */
#region using

using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

using Caltafen.uReset.Mobile.Reset.Tools;

#endregion

namespace Caltafen.uReset.Mobile.Reset
{
    [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "Disposing multiple streams is intended behavior")]
    public class XmlObjectSerializer : IObjectSerializer
    {
        /// <summary>
        /// Used both for writing and for reading strings, so text written and read back uses the
        /// same encoding.
        /// </summary>
        private static readonly Encoding _encoding = Encoding.UTF8;

        /// <summary>
        /// Entitize writes carriage returns in values as character references, so reading does not
        /// normalize them away.
        /// </summary>
        private static readonly XmlWriterSettings _xmlWriterSettings = new XmlWriterSettings
        {
            Indent = true,
            IndentChars = "    ",
            NewLineOnAttributes = false,
            Encoding = _encoding,
            NewLineHandling = NewLineHandling.Entitize
        };

        public string SerializeToString<T>(T item)
        {
            Tracer.Log("SerializeToString+");

            var serializer = new DataContractSerializer(typeof (T));

            using (var memoryStream = new MemoryStream())
            {
                // The writer must be disposed before ToArray, because disposal flushes its
                // buffered output into the memory stream.
                using (var writer = XmlWriter.Create(memoryStream, _xmlWriterSettings))
                {
                    serializer.WriteObject(writer, item);
                }

                var bytes = memoryStream.ToArray();
                // The byte-order mark that the writer puts first is left out of the string.
                var preambleLength = _encoding.GetPreamble().Length;
                // UTF-8's preamble is three bytes, so for a 100-byte buffer the string is decoded
                // from bytes 3 through 99.
                var result = _encoding.GetString(bytes, preambleLength, bytes.Length - preambleLength);
                Tracer.Log("SerializeToString-");
                return result;
            }
        }

        public void SerializeToStream<T>(T item, Stream stream)
        {
            Tracer.Log("SerializeToStream+");
            var serializer = new DataContractSerializer(typeof(T));

            // CloseOutput keeps its default of false, so the caller's stream stays open after the
            // writer is disposed.
            using (var writer = XmlWriter.Create(stream, _xmlWriterSettings))
            {
                serializer.WriteObject(writer, item);
            }

            Tracer.Log("SerializeToStream-");
        }

        public T DeserializeFromString<T>(string serializedItem)
        {
            Tracer.Log("DeserializeFromString<T>+");
            var serializer = new DataContractSerializer(typeof (T));

            using (var memoryStream = new MemoryStream(_encoding.GetBytes(serializedItem)))
            {
                var result = (T) serializer.ReadObject(memoryStream);
                Tracer.Log("DeserializeFromString<T>-");
                return result;
            }
        }

        public void SerializeToFile<T>(T item, string filePath)
        {
            Tracer.Log("SerializeToFile<T>+");
            var serializer = new DataContractSerializer(typeof(T));

            // File.Create overwrites any existing file at filePath.
            using (var fileStream = File.Create(filePath))
            {
                using (var writer = XmlWriter.Create(fileStream, _xmlWriterSettings))
                {
                    serializer.WriteObject(writer, item);
                }
            }
            
            Tracer.Log("SerializeToFile<T>-");
        }

        public T DeserializeFromFile<T>(string filePath)
        {
            Tracer.Log("DeserializeFromFile<T>+");
            var serializer = new DataContractSerializer(typeof (T));

            using (var reader = XmlReader.Create(filePath))
            {
                var result = (T) serializer.ReadObject(reader);
                Tracer.Log("DeserializeFromFile<T>-");
                return result;
            }
        }

        public T DeserializeFromStream<T>(Stream stream)
        {
            Tracer.Log("DeserializeFromStream<T>+");
            var serializer = new DataContractSerializer(typeof (T));

            // CloseInput keeps its default of false, so the caller's stream stays open after the
            // reader is disposed.
            using (var reader = XmlReader.Create(stream))
            {
                var result = (T) serializer.ReadObject(reader);
                Tracer.Log("DeserializeFromStream<T>-");
                return result;
            }
        }
    }
}
