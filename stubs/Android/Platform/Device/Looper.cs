// Stand-in for the Android platform: the device's UI thread looper, its SynchronizationContext and
// the logcat file that Android.Util.Log writes to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace StandIn.Device
{
    /// <summary>
    /// The UI thread's message queue. Post and Send from any thread queue onto the UI thread, so
    /// TaskScheduler.FromCurrentSynchronizationContext() and await come back here.
    /// </summary>
    internal sealed class Looper : SynchronizationContext
    {
        private readonly object _lock = new object();
        private readonly Queue<Action> _queue = new Queue<Action>();

        public Looper(Action<Exception> onError)
        {
            Thread = Thread.CurrentThread;
            OnError = onError;
        }

        public Thread Thread { get; }
        public Action<Exception> OnError { get; }

        public override void Post(SendOrPostCallback d, object state)
        {
            Post(() => d(state));
        }

        public void Post(Action action)
        {
            lock (_lock)
            {
                _queue.Enqueue(action);
                Monitor.PulseAll(_lock);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }

            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }

            if (error != null)
            {
                throw new InvalidOperationException("A callback sent to the UI thread failed.", error);
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        /// <summary>Runs one message, waiting up to timeoutMs for one to come; false when none came.</summary>
        public bool RunOne(int timeoutMs)
        {
            Action action;
            lock (_lock)
            {
                if (_queue.Count == 0 && timeoutMs != 0)
                {
                    Monitor.Wait(_lock, timeoutMs);
                }

                if (_queue.Count == 0)
                {
                    return false;
                }

                action = _queue.Dequeue();
            }

            try
            {
                action();
            }
            catch (Exception e)
            {
                OnError(e);
            }

            return true;
        }
    }

    /// <summary>Android.Util.Log's destination: a file, never the screen.</summary>
    internal static class LogCat
    {
        private static readonly object Lock = new object();
        private static TextWriter _writer;

        public static void Open(string path)
        {
            lock (Lock)
            {
                _writer = new StreamWriter(path, false) { AutoFlush = true };
            }
        }

        public static int Write(char level, string tag, string msg)
        {
            lock (Lock)
            {
                if (_writer == null)
                {
                    // With ANDROID_DEVICE_LOGCAT unset and no Open call, every entry is discarded,
                    // unlike Android, which keeps messages in the device's log buffer.
                    var path = Environment.GetEnvironmentVariable("ANDROID_DEVICE_LOGCAT");
                    _writer = string.IsNullOrEmpty(path) ? TextWriter.Null : new StreamWriter(path, true) { AutoFlush = true };
                }

                _writer.WriteLine($"{DateTime.Now:MM-dd HH:mm:ss.fff} {Environment.CurrentManagedThreadId,3} {level} {tag}: {msg}");
            }

            // Returns the message's length in characters, leaving out the tag, whereas Android's
            // Log methods return the number of bytes written.
            return msg?.Length ?? 0;
        }
    }
}
