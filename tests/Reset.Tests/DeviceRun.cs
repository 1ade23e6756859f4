using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    /// <summary>
    /// The app started on the device of stubs/Android against the reset server stand-in, with a
    /// HOME of its own so that its settings and session start clean. Each command returns the
    /// screen that the device prints after it.
    /// </summary>
    public sealed class DeviceRun : IDisposable
    {
        private readonly Process _process;
        private bool _disposed;

        public DeviceRun(ResetServerFixture server, string home = null)
        {
            Home = home ?? Directory.CreateTempSubdirectory("device-home-").FullName;
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                WorkingDirectory = Home,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            start.ArgumentList.Add(Path.Combine(ResetServerFixture.BuildOf("Android", "Device"), "Android.Device.dll"));
            start.Environment["HOME"] = Home;
            start.Environment.Remove("XDG_DATA_HOME");
            start.Environment["SPR_URL_RESOLVE"] = server.BaseUrl;
            _process = Process.Start(start);
            Screen = ReadScreen();
        }

        public string Home { get; }

        public string Screen { get; private set; }

        public bool HasEnded => Screen.Contains("== (no activity: the app has ended)") || Screen.Length == 0;

        /// <summary>Runs one device command, e.g. "click loginButton", and returns the screen after it.</summary>
        public string Do(string command)
        {
            _process.StandardInput.WriteLine(command);
            _process.StandardInput.Flush();
            return Screen = ReadScreen();
        }

        /// <summary>Runs the commands in turn and returns the last screen.</summary>
        public string Do(params string[] commands)
        {
            return commands.Aggregate(Screen, (screen, command) => Do(command));
        }

        /// <summary>The line of the view with this id, e.g. "loginButton: [button enabled] \"Next\"".</summary>
        public string View(string id)
        {
            return Screen.Split('\n').FirstOrDefault(l => l.StartsWith(id + ": ")) ?? string.Empty;
        }

        private string ReadScreen()
        {
            var screen = new StringBuilder();
            string line;
            while ((line = _process.StandardOutput.ReadLine()) != null)
            {
                if (line.Length == 0 && screen.ToString().Contains("== "))
                {
                    break;
                }

                if (!line.StartsWith("> "))
                {
                    screen.AppendLine(line);
                }
            }

            return screen.ToString();
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            try
            {
                _process.StandardInput.Close();
            }
            catch (IOException)
            {
            }

            if (!_process.WaitForExit(60000))
            {
                _process.Kill(true);
            }

            _process.Dispose();
        }
    }
}
