/*
 * Sends trace text to the Android system log under one tag fixed at construction, plain messages
 * at debug level and errors at error level.
 */
using Caltafen.uReset;

namespace Caltafen.uReset.Mobile.Reset.Android
{
    public class AndroidLogWriter : TraceWriterBase
    {
        private readonly string _tag;

        public AndroidLogWriter(string tag)
        {
            _tag = tag;
        }

        public override void Write(string message)
        {
            global::Android.Util.Log.Debug(_tag, message);
        }

        public override void WriteError(string message)
        {
            global::Android.Util.Log.Error(_tag, message);
        }

        public override string PrintLogMessages()
        {
            // Nothing is kept in memory, so there is never anything to print.
            return string.Empty;
        }
    }
}
