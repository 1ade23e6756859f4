/*
 * Appends each trace line to a fixed file in the application's isolated storage and reads the
 * whole file back for PrintLogMessages. Writes and reads share one lock, and both use UTF-16
 * (Encoding.Unicode), so the text read back matches what was written. Every write opens the file
 * in append mode, which creates it on first use, and a failed open is retried. Failures inside
 * Write never reach the caller.
 */
namespace Caltafen.uReset.Mobile.Reset {
    using System;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Threading;

    public class IsolatedStorageFileTraceWriter : TraceWriterBase {
        private readonly IsolatedStorageFile _store;
        private readonly string _fileName;
        private readonly object _fileLock = new object();

        public IsolatedStorageFileTraceWriter() {
            _store = IsolatedStorageFile.GetUserStoreForApplication();
            _fileName = "Spr.Android.log";
        }

        /// <summary>
        /// Uses its own store instance, disposed afterwards, rather than _store; its trace lines go
        /// only to writers that are already registered.
        /// </summary>
        public void DeletePreviousLogFile() {
            lock (_fileLock) {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication()) {
                    if (FileExists(store, _fileName)) {
                        store.DeleteFile(_fileName);
                        Tracer.Log("Delete completed");
                    }
                }
            }
        }

        public override void Write(string message) {
            lock (_fileLock) {
                try {
                    // Allows up to five attempts and sleeps 100 ms after each failure, so a file
                    // that stays locked costs about half a second before the line is dropped.
                    var tries = 5;
                    while (tries-- > 0) {
                        var hasBeenWritten = TryWriteMessage(message);
                        if (hasBeenWritten) {
                            break;
                        }

                        Thread.Sleep(100);
                    }
                }
                catch (Exception) {
                    //we cant do much more since this class uses the Tracer
                }
            }
        }

        public override void WriteError(string message) {
            Write(message);
        }

        /// <summary>
        /// FileMode.Open throws when nothing has been written since the file was deleted, and that
        /// exception reaches the caller.
        /// </summary>
        public override string PrintLogMessages() {
            lock (_fileLock) {
                using (var fs = new IsolatedStorageFileStream(_fileName, FileMode.Open, _store))
                using (var reader = new StreamReader(fs, System.Text.Encoding.Unicode)) {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Returns false instead of throwing so that Write can retry; the stream is closed after
        /// each line.
        /// </summary>
        private bool TryWriteMessage(string message) {
            var success = true;
            try {
                using (var fs = new IsolatedStorageFileStream(_fileName, FileMode.Append, _store))
                using (var writer = new StreamWriter(fs, System.Text.Encoding.Unicode)) {
                    writer.WriteLine(message);
                }
            }
            catch {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// GetFileNames treats the name as a search pattern; the result passes through
        /// Tracer.LogExit, which returns it unchanged.
        /// </summary>
        private static bool FileExists(IsolatedStorageFile store, string fileName) {
            Tracer.LogEntrance(fileName);
            return Tracer.LogExit(store.GetFileNames(fileName).Length > 0);
        }
    }
}
