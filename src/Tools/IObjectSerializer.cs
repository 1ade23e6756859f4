/*
 * Writes an object of a given type to a stream and reads one back.
 */
using System.IO;

namespace Caltafen.uReset.Mobile.Reset.Tools
{
    public interface IObjectSerializer
    {
        void SerializeToStream<T>(T item, Stream stream);
        T DeserializeFromStream<T>(Stream stream);
    }
}
