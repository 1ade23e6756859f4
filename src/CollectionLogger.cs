/*
 * Formats any ICollection for the tracer's argument lists. It always gives the count. At verbose
 * level or higher it also lists each item, rendered through the shared TypeLogger, so nested
 * collections are formatted the same way. A two-item list at verbose level gives "[Count:2] ([a],
 * [b])". The untyped overload casts its argument, so a non-collection argument throws
 * InvalidCastException.
 */
namespace Caltafen.uReset.Mobile.Reset {
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    public class CollectionLogger : ITypeLogger<ICollection>, ITypeLogger {
        private readonly TypeLogger _typeLogger;

        public CollectionLogger(TypeLogger typeLogger) {
            _typeLogger = typeLogger;
        }

        public string ToString(ICollection value, int logLevel) {
            var result = new StringBuilder(string.Format(CultureInfo.CurrentCulture, "[Count:{0}]", value.Count));
            if (logLevel >= (int)LogLevels.Verbose && value.Count > 0) {
                result.Append(" (");
                foreach (var item in value) {
                    result.AppendFormat("[{0}], ", _typeLogger.GetTypeLog(item, logLevel));
                }

                // Drops the ", " left after the last item; Count > 0 guarantees at least one was
                // appended.
                result.Remove(result.Length - 2, 2);
                result.Append(")");
            }

            return result.ToString();
        }

        public string ToString(object value, int logLevel) {
            return ToString((ICollection)value, logLevel);
        }
    }
}
