namespace Caltafen.uReset.Mobile.Reset {
    /// <summary>
    /// Holds the active log level; a message is written when LogLevel is at least the numeric value
    /// of its LogLevels.
    /// </summary>
    public class TracerConfig {
        private int _logLevelBeforeVerboseMode;

        public TracerConfig(int logLevel) {
            LogLevel = logLevel;
        }

        public int LogLevel { get; private set; }

        public bool ShouldLog(LogLevels level) {
            return LogLevel >= (int)level;
        }

        public void EnterVerboseMode() {
            _logLevelBeforeVerboseMode = LogLevel;
            // Levels below Verbose are switched off completely while in verbose mode; higher levels
            // stay as they are.
            if (LogLevel < (int)LogLevels.Verbose) {
                LogLevel = 0;
            }
        }

        public void ExitVerboseMode() {
            // Restores the level saved on entry, so nested Enter calls lose the first saved value.
            LogLevel = _logLevelBeforeVerboseMode;
        }
    }
}
