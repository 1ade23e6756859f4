/*
 * A writer that discards every message and reports no stored log, so Tracer.PrintLogMessages skips
 * it.
 */
namespace Caltafen.uReset.Mobile.Reset {

    public class DebugTraceWriter : TraceWriterBase {
        public override void Write(string message) {
        }

        public override void WriteError(string message) {
            Write(message);
        }

        public override string PrintLogMessages() {
            return string.Empty;
        }
    }
}
