/*
 * Static tracing hub. Each public Log, LogEntrance and LogExit call first checks the current
 * TracerConfig level. It then takes the caller's assembly name and Type.Method from the stack
 * frame above it, builds a message and hands it to FormatAndAppendLogLine, which adds time, thread
 * id and per-thread indentation and sends the line to every registered writer. LogEntrance indents
 * after writing and LogExit unindents before writing, so matched calls nest visually per thread.
 * Until an Initialize method runs, the level is 0, Enabled is false and there are no writers, so
 * nothing is emitted.
 */
namespace Caltafen.uReset.Mobile.Reset {
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;

    public static class Tracer {
        /// <summary>
        /// Keyed by managed thread id, so each thread keeps its own nesting depth and interleaved
        /// threads do not shift each other's indentation. Concurrent, since threads add their keys
        /// at the same time.
        /// </summary>
        private static readonly ConcurrentDictionary<string, int> IndentationLevels = new ConcurrentDictionary<string, int>();
        /// <summary>
        /// Every log line goes to these writers in list order. Each Initialize call appends one, so
        /// initializing twice sends each line to both writers, and nothing removes a writer.
        /// </summary>
        private static readonly List<TraceWriterBase> Writers = new List<TraceWriterBase>();
        private static readonly TypeLogger TypeLogger = new TypeLogger();
        /// <summary>
        /// Level 0 until initialized. Both Initialize methods replace the whole config, which also
        /// drops any level saved by EnterVerboseMode.
        /// </summary>
        private static TracerConfig _config = new TracerConfig(0);

        /// <summary>
        /// FormatAndAppendLogLine searches for this marker to choose WriteError over Write; the
        /// trailing space is part of the match.
        /// </summary>
        private const string MessageException = "[EXCEPTION] ";

        /// <summary>
        /// Threads with no entry read as 0; the setter adds the entry on the first Indent or
        /// ClearIndentation.
        /// </summary>
        private static int IndentationLevel {
            get {
                return IndentationLevels.ContainsKey(CurrentThreadName) ? IndentationLevels[CurrentThreadName] : 0;
            }

            set {
                IndentationLevels[CurrentThreadName] = value;
            }
        }

        private static string CurrentThreadName {
            get {
                // Thread ids are padded to two digits, so thread 7 becomes "07" while 123 stays
                // "123"; the same text is both the dictionary key and the thread column of each
                // line.
                return Thread.CurrentThread.ManagedThreadId.ToString("00");
            }
        }

        public static int LogLevel {
            get {
                return _config.LogLevel;
            }
        }

        public static bool Enabled {
            get {
                return LogLevel > 0;
            }
        }

        private static string TimeStamp {
            get {
                var now = DateTime.Now;
                // Local time in the sortable "s" pattern, followed by a dot and three millisecond
                // digits.
                return now.ToString("s") + "." + now.ToString("fff");
            }
        }

        /// <summary>
        /// The previous file is deleted before the new config and writer are set, so the delete's
        /// own trace lines use the old level and never reach this new writer.
        /// </summary>
        public static void InitializeIsolatedStorageWriter(int logLevel) {
            var writer = new IsolatedStorageFileTraceWriter();
            writer.DeletePreviousLogFile();
            _config = new TracerConfig(logLevel);
            Writers.Add(writer);
        }

        public static void InitializeUsingWriter(TraceWriterBase writer, int logLevel) {
            _config = new TracerConfig(logLevel);
            Writers.Add(writer);
        }

        private static bool ShouldLog(LogLevels logLevel) {
            return _config.ShouldLog(logLevel);
        }

        public static void EnterVerboseMode() {
            _config.EnterVerboseMode();
        }

        /// <summary>
        /// Returns the first non-empty text in registration order. Writers that return an empty
        /// string, such as DebugTraceWriter, are passed over, and the fixed message comes back when
        /// no writer has text.
        /// </summary>
        public static string PrintLogMessages() {
            foreach (var writer in Writers) {
                var result = writer.PrintLogMessages();
                if (!string.IsNullOrEmpty(result)) {
                    return result;
                }
            }

            return "Could not find any writers that has log messages.";
        }

        public static void ExitVerboseMode() {
            _config.ExitVerboseMode();
        }

        private static string GetAssemblyName(Assembly assembly) {
            string callerAssemblyName = string.Empty;
            if (assembly != null && assembly.FullName != null) {
                // Keeps the text before the first comma of the full name, which is the simple
                // assembly name.
                callerAssemblyName = assembly.FullName.Split(new char[] { ',' })[0];
            }
            return callerAssemblyName;
        }

        /// <summary>
        /// Constructors come out as "Type Constructor" and methods as "Type.Method"; a null frame
        /// or any other member kind gives an empty string.
        /// </summary>
        private static string GetCallersName(System.Diagnostics.StackFrame sf) {
            if (sf != null) {
                var ci = sf.GetMethod() as ConstructorInfo;
                if (ci != null) {
                    return (ci.DeclaringType != null ? ci.DeclaringType.Name : "[UNKNOWN]") + " " + ci.MemberType;
                }

                var mi = sf.GetMethod() as MethodInfo;
                if (mi != null) {
                    return (mi.DeclaringType != null ? mi.DeclaringType.Name : "[UNKNOWN]") + "." + mi.Name;
                }
            }

            return string.Empty;
        }

        public static void LogEntrance(params object[] parameters) {
            if (ShouldLog(LogLevels.Normal)) {
                // StackFrame(1) is the method that called this overload, since frame 0 is the
                // overload itself; GetCallingAssembly likewise names that caller's assembly.
                LogEntrance(GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)), parameters);
            }
        }

        public static void LogEntrance(LogLevels logLevel, params object[] parameters) {
            if (ShouldLog(logLevel)) {
                LogEntrance(GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)), parameters);
            }
        }

        /// <summary>
        /// Writes "-&gt; Assembly: Type.Method (args)" at the current depth and then indents, so
        /// lines logged until the matching LogExit sit three spaces further in.
        /// </summary>
        private static void LogEntrance(string callerAssemblyName, string callerMethod, params object[] parameters) {
            var message = new StringBuilder();
            message.AppendFormat("-> {0}: {1}", callerAssemblyName, callerMethod);
            AddParametersToMessage(message, parameters);
            FormatAndAppendLogLine(message.ToString());
            Indent();
        }

        /// <summary>
        /// Argument lists go through the TypeLogger field, but this helper uses only ToString and
        /// never consults the collection formatter.
        /// </summary>
        public static string GetTypeLog(object parameter, int logLevel) {
            if (parameter != null) {
                return GetTypeLog(parameter, logLevel, parameter.GetType());
            }

            return "[NULL]";
        }

        private static string GetTypeLog(object parameter, int logLevel, Type typeToTry) {
            try {
                // GetMethod without binding flags also returns inherited public methods, so
                // Object.ToString matches on the runtime type at the first step; a ToString that
                // throws yields "[UNKNOWN]".
                if (typeToTry.GetMethod("ToString", Type.EmptyTypes) != null) {
                    return parameter.ToString();
                }

                return GetTypeLog(parameter, logLevel, typeToTry.BaseType);
            }
            catch (Exception) {
                return "[UNKNOWN]";
            }
        }

        /// <summary>
        /// Params arrays arrive here as ICollection&lt;object&gt;. Each value is rendered by
        /// TypeLogger at the current level, so ("a", null, a two-item list) gives " (a, [NULL],
        /// [Count:2])", with the list's items added at verbose level. A null or empty list adds
        /// nothing.
        /// </summary>
        private static void AddParametersToMessage(StringBuilder message, ICollection<object> parameters) {
            if (message != null && parameters != null && parameters.Count > 0) {
                message.Append(" (");
                message.Append(string.Join(", ", parameters.Select(p => TypeLogger.GetTypeLog(p, LogLevel)).ToArray()));
                message.Append(")");
            }
        }

        /// <summary>
        /// Always returns the value it was given, so it can wrap a return expression, as in return
        /// Tracer.LogExit(result);
        /// </summary>
        public static T LogExit<T>(T value) {
            if (ShouldLog(LogLevels.Normal)) { // Keep the previous behaviour to use normal as default log level
                LogExit(LogLevels.Normal, GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)), value);
            }

            return value;
        }

        public static T LogExit<T>(LogLevels logLevel, T value) {
            if (ShouldLog(LogLevels.Normal)) { // Keep the previous behaviour to use normal as default log level
                LogExit(logLevel, GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)), value);
            }

            return value;
        }

        /// <summary>
        /// Returns the exception it was given, so the call can sit inside a throw expression.
        /// </summary>
        public static Exception LogExit(Exception exception) {
            if (ShouldLog(LogLevels.Normal)) {
                LogExit(GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)), exception);
            }

            return exception;
        }

        public static void LogExit(params object[] returnValues) {
            if (ShouldLog(LogLevels.Normal)) {
                LogExit(LogLevels.Normal, GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)), returnValues);
            }
        }

        public static void LogExit(LogLevels logLevel, Exception exception) {
            if (ShouldLog(logLevel)) {
                LogExit(GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)), exception);
            }
        }

        /// <summary>
        /// Builds "&lt;- Assembly: Type.Method [EXCEPTION] outer - inner - ... [CALL STACK] trace",
        /// walking InnerException until it is null; the marker routes the line to WriteError. A
        /// null exception writes only the exit header.
        /// </summary>
        private static void LogExit(string callerAssemblyName, string callerMethod, Exception exception) {
            var message = new StringBuilder();
            message.AppendFormat("<- {0}: {1} ", callerAssemblyName, callerMethod);

            if (exception != null) {
                message.Append(MessageException);
                for (var e = exception; e != null; e = e.InnerException) {
                    message.Append(e.Message);
                    message.Append(" - ");
                }

                message.Append(" [CALL STACK] ");
                message.Append(exception.StackTrace);
            }

            // Unindent happens before writing, so the exit line lines up with its entrance line.
            Unindent();
            FormatAndAppendLogLine(message.ToString());
        }

        public static void LogExit(LogLevels logLevel, params object[] returnValues) {
            if (ShouldLog(logLevel)) {
                LogExit(logLevel, GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)), returnValues);
            }
        }

        private static void LogExit(LogLevels logLevel, string callerAssemblyName, string callerMethod, params object[] returnValues) {
            // Checked again because LogExit<T>(LogLevels, T) gates on Normal only; with that
            // overload a line appears only when both Normal and the given level pass.
            if (ShouldLog(logLevel)) {
                var message = new StringBuilder();
                message.AppendFormat("<- {0}: {1}", callerAssemblyName, callerMethod);

                // A single return value gives "<- Assembly: Type.Method [RETURNS]  (42)"; with no
                // values only the header is written.
                if (returnValues != null && returnValues.Length > 0) {
                    message.Append(" [RETURNS] ");
                    AddParametersToMessage(message, returnValues);
                }

                Unindent();
                FormatAndAppendLogLine(message.ToString());
            }
        }

        public static void Indent() {
            IndentationLevel++;
        }

        public static void Unindent() {
            // Never drops below zero, so an extra LogExit without a matching entrance leaves the
            // depth at 0.
            if (IndentationLevel > 0) {
                IndentationLevel--;
            }
        }

        /// <summary>
        /// Resets only the calling thread's depth; other threads keep theirs.
        /// </summary>
        public static void ClearIndentation() {
            IndentationLevel = 0;
        }

        public static void Log(string information) {
            if (ShouldLog(LogLevels.Normal)) {
                Log(information, GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)));
            }
        }

        public static void Log(LogLevels logLevel, string information) {
            if (ShouldLog(logLevel)) {
                Log(information, GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)));
            }
        }

        public static void Log(Exception exception) {
            Log(LogLevels.Normal, exception);
        }

        /// <summary>
        /// Writes two lines. The first holds the marker and message and goes to WriteError; the
        /// second is the full exception text, flattened to one line by ConvertMessageToOneLine.
        /// </summary>
        public static void Log(LogLevels logLevel, Exception exception) {
            if (ShouldLog(logLevel)) {
                Log(MessageException + exception.Message, GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)));
                Log(logLevel, exception.ToString());
            }
        }

        public static void Log(string information, params object[] args) {
            if (ShouldLog(LogLevels.Normal)) {
                Log(information, GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)), args);
            }
        }

        public static void Log(LogLevels logLevel, string information, params object[] args) {
            if (ShouldLog(logLevel)) {
                Log(information, GetAssemblyName(Assembly.GetCallingAssembly()), GetCallersName(new System.Diagnostics.StackFrame(1)), args);
            }
        }

        /// <summary>
        /// With args, the text is a composite format applied in the invariant culture, and a bad
        /// format such as "{1}" with one arg is replaced by "[INVALID LOG MESSAGE FORMAT]" instead
        /// of throwing. Without args, the text is appended as is, braces included.
        /// </summary>
        private static void Log(string information, string callerAssemblyName, string callerMethod, params object[] args) {
            var message = new StringBuilder();
            message.AppendFormat("{0}: {1}: ", callerAssemblyName, callerMethod);
            if (args != null && args.Length > 0) {
                try {
                    message.AppendFormat(CultureInfo.InvariantCulture, information, args);
                }
                catch {
                    message.Append("[INVALID LOG MESSAGE FORMAT]");
                }
            }
            else {
                message.Append(information);
            }

            FormatAndAppendLogLine(message.ToString());
        }

        private static string CreateIndentationSpace() {
            var indentationSpace = "";
            for (var i = 1; i <= IndentationLevel; i++) {
                // Three spaces per level, so depth 2 gives six spaces.
                indentationSpace += "   ";
            }

            return indentationSpace;
        }

        private static string ConvertMessageToOneLine(string message) {
            if (string.IsNullOrEmpty(message)) {
                return string.Empty;
            }

            // "\r\n" is replaced first so a Windows line break becomes a single "| ". Replacing
            // "\n" first would leave the "\r" behind and turn "a\r\nb" into "a| | b" instead of
            // "a| b".
            message = message.Replace("\r\n", "| ");
            message = message.Replace("\n", "| ");
            message = message.Replace("\r", "| ");
            return message;
        }

        private static void FormatAndAppendLogLine(string message) {
            // Tab-separated fields: timestamp, thread id, then the indentation prefix joined to
            // the message. The depth is read at this point, which is why callers indent after
            // formatting and unindent before it.
            var formatedMessage = string.Format(CultureInfo.CurrentCulture, "{0}\t{1}\t{2}{3}", TimeStamp, CurrentThreadName, CreateIndentationSpace(), ConvertMessageToOneLine(message));
            foreach (var writer in Writers) {
                // Any line containing the marker goes to WriteError, even ordinary text that
                // happens to include it.
                if (formatedMessage.Contains(MessageException)) {
                    writer.WriteError(formatedMessage);
                }
                else {
                    writer.Write(formatedMessage);
                }
            }
        }
    }
}
