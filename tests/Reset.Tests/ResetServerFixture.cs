/*
 * Starts the reset server project as a child dotnet process on a free loopback port and waits
 * until it answers. Tests sharing it get its addresses, its text-message outbox file and its
 * captured console output. The constructor picks the port, builds the arguments, starts the
 * process and begins reading both output streams before polling, so a failed start can report
 * everything the server printed. Dispose kills the process tree and deletes the temporary folder,
 * and tolerates a second call because a failed start disposes early. The collection definition
 * runs tests that change process-wide environment variables one at a time.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    /// <summary>
    /// Tests that set process-wide environment variables (such as SPR_URL_RESOLVE) run one at a
    /// time in this collection.
    /// </summary>
    [Xunit.CollectionDefinition(Name, DisableParallelization = true)]
    public class EnvironmentVariables
    {
        /// <summary>
        /// One constant feeds both the definition and the tests' Collection attributes, so the
        /// names cannot drift apart.
        /// </summary>
        public const string Name = "Environment variables";
    }

    /// <summary>
    /// Runs the stand-in reset server and resolver (stubs/ResetServer) on a free loopback port,
    /// with its own working folder for the text-message outbox; its data starts fresh from
    /// data.json for each fixture.
    /// </summary>
    public class ResetServerFixture : IDisposable
    {
        private readonly Process _process;
        private readonly ConcurrentQueue<string> _output = new ConcurrentQueue<string>();
        private bool _disposed;
        /// <summary>
        /// A unique folder per fixture keeps the outbox and the server's working files apart from
        /// other runs.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ResetServer-" + Guid.NewGuid().ToString("N"));

        public ResetServerFixture()
        {
            Directory.CreateDirectory(_folder);
            // Port 0 lets the operating system pick a free port. The listener is stopped at once
            // so the server can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            BaseUrl = "http://127.0.0.1:" + port;
            OutboxPath = Path.Combine(_folder, "outbox.txt");
            // Uses the host named by DOTNET_HOST_PATH when it is set, otherwise dotnet from the
            // PATH.
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                WorkingDirectory = _folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // ArgumentList passes each item as a separate argument, so paths containing spaces
            // need no quoting.
            foreach (var argument in new[] { FindServer(), "--urls", BaseUrl, "--Outbox", OutboxPath })
            {
                start.ArgumentList.Add(argument);
            }

            _process = Process.Start(start);
            // Standard output and error go into one concurrent queue, because the two handlers can
            // run on different threads.
            _process.OutputDataReceived += (s, e) => _output.Enqueue(e.Data);
            _process.ErrorDataReceived += (s, e) => _output.Enqueue(e.Data);
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            WaitUntilAnswering();
        }

        /// <summary>Scheme, host and port, without a trailing slash, e.g. http://127.0.0.1:5080.</summary>
        public string BaseUrl { get; }

        public string ServiceUrl => BaseUrl + "/CaltafenPassword/Service/Reset.svc";

        public string OutboxPath { get; }

        /// <summary>The "SMS to number: text" lines sent so far.</summary>
        public string[] ReadTextMessages() => File.Exists(OutboxPath) ? File.ReadAllLines(OutboxPath) : new string[0];

        public string Output => string.Join(Environment.NewLine, _output);

        /// <summary>
        /// The build folder of a project under stubs/, built beside this test assembly's build:
        /// bin/&lt;configuration&gt;/&lt;framework&gt;.
        /// </summary>
        public static string BuildOf(params string[] project)
        {
            // TrimEnd drops a trailing separator so that Name and Parent.Name give the framework
            // and configuration folders of bin/<configuration>/<framework>.
            var build = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = build;
            // Walks up to the folder holding Reset.sln; if none is found, "." serves as the root.
            while (root != null && !File.Exists(Path.Combine(root.FullName, "Reset.sln")))
            {
                root = root.Parent;
            }

            // Example: BuildOf("ResetServer") from a test build in bin/Debug/<framework> gives
            // <root>/stubs/ResetServer/bin/Debug/<framework>.
            return Path.Combine(new[] { root?.FullName ?? ".", "stubs" }.Concat(project).Concat(new[] { "bin", build.Parent.Name, build.Name }).ToArray());
        }

        private static string FindServer()
        {
            var path = Path.Combine(BuildOf("ResetServer"), "ResetServer.dll");
            return File.Exists(path) ? path : throw new FileNotFoundException("Build stubs/ResetServer first.", path);
        }

        private void WaitUntilAnswering()
        {
            using var client = new HttpClient();
            // Failures are retried every 100 ms while the process is alive and this 30-second
            // deadline has not passed. After that, the second catch disposes the fixture and
            // throws with the collected output. This matters because no instance exists to dispose
            // once the constructor has thrown.
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                try
                {
                    // Any successful resolver answer shows the server is listening. Result blocks,
                    // since the constructor cannot await.
                    client.GetAsync(BaseUrl + "/api/url-resolve/reset-password-urls/?email=probe@example.invalid").Result.EnsureSuccessStatusCode();
                    return;
                }
                catch (Exception) when (!_process.HasExited && DateTime.UtcNow < deadline)
                {
                    Thread.Sleep(100);
                }
                catch (Exception exception)
                {
                    Dispose();
                    throw new InvalidOperationException("The reset server did not start:" + Environment.NewLine + Output, exception);
                }
            }
        }

        public void Dispose()
        {
            // WaitUntilAnswering may already have disposed the fixture after a failed start.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            if (!_process.HasExited)
            {
                // Kill(true) also ends child processes, and WaitForExit ensures they have gone
                // before the folder is deleted.
                _process.Kill(true);
                _process.WaitForExit();
            }

            _process.Dispose();
            // An IOException while deleting the folder is ignored, so a locked file cannot fail
            // the test run.
            try
            {
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
