/*
 * Contract for every Tracer output: normal lines, error lines and reading back stored messages.
 */
namespace Caltafen.uReset.Mobile.Reset {
    public abstract class TraceWriterBase {
        public abstract void Write(string message);

        public abstract void WriteError(string message);

        public abstract string PrintLogMessages();
    }
}
