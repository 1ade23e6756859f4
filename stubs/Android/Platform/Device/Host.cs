// Stand-in for the Android platform: the device that boots an app as Android does from its
// manifest and lets a person or a test use it from a terminal, one command a line on stdin.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace StandIn.Device
{
    /// <summary>
    /// Starts the app and runs the terminal. Arguments: [--app PATH] [--resources DIR], or the
    /// environment: ANDROID_DEVICE_APP (default: the assembly beside the entry assembly that
    /// references this library and has an [Application] class), ANDROID_DEVICE_RESOURCES (the folder
    /// with layout/, default Resources beside the app), ANDROID_DEVICE_LOGCAT (default logcat.txt),
    /// ANDROID_DEVICE_IDLE_SECONDS (default 30), ANDROID_DEVICE_TEXT_LIMIT (default 400, 0 = none).
    /// Exit code 0 when the app or the input ends, 1 when the app fails to start, 2 on bad setup.
    /// </summary>
    public static class DeviceHost
    {
        private const string Usage = "commands: show, type <id> <text>, click <id>, check <id>, ime <id>, tap <id> <position>, back, home, menu <title>, wait <seconds>, quit";

        public static int Run(string[] args)
        {
            try
            {
                var path = Option(args, "--app", "ANDROID_DEVICE_APP");
                return Run(path != null ? Assembly.LoadFrom(Path.GetFullPath(path)) : FindApp(), args);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("device: " + e.Message);
                return 2;
            }
        }

        public static int Run(Assembly app, string[] args)
        {
            var types = app.GetTypes();
            var applicationType = Single(types, t => t.GetCustomAttribute<ApplicationAttribute>() != null, "an [Application] class", app);
            var mainType = Single(types, t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true, "an [Activity(MainLauncher = true)] class", app);
            var resourceType = types.Where(t => t.Name == "Resource" && t.GetNestedType("Layout") != null)
                .OrderBy(t => t.Namespace == app.GetName().Name ? 0 : 1).FirstOrDefault()
                ?? throw new InvalidOperationException($"{app.GetName().Name} has no generated Resource class.");
            var folder = Option(args, "--resources", "ANDROID_DEVICE_RESOURCES") ?? Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
            Screen.TextLimit = int.TryParse(Environment.GetEnvironmentVariable("ANDROID_DEVICE_TEXT_LIMIT"), out var limit) ? limit : 400;
            var idle = double.TryParse(Environment.GetEnvironmentVariable("ANDROID_DEVICE_IDLE_SECONDS"), NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) ? seconds : 30;
            LogCat.Open(Option(args, "--logcat", "ANDROID_DEVICE_LOGCAT") ?? "logcat.txt");
            Console.OutputEncoding = new UTF8Encoding(false);

            var phone = new Phone(new AppResources(app, resourceType, folder));
            SynchronizationContext.SetSynchronizationContext(phone.Looper);
            var booted = false;
            phone.Looper.Post(() => booted = Boot(phone, applicationType, mainType));
            var terminal = new Terminal(phone, Console.Out, TimeSpan.FromSeconds(idle));
            terminal.RunUntilIdle();
            if (!booted)
            {
                Screen.Print(Console.Out, phone);
                return 1;
            }

            return terminal.Run(Console.In);
        }

        /// <summary>As Android does from the manifest: the application object, its OnCreate, then the launcher activity.</summary>
        private static bool Boot(Phone phone, Type applicationType, Type mainType)
        {
            try
            {
                var constructor = applicationType.GetConstructor(new[] { typeof(IntPtr), typeof(JniHandleOwnership) })
                    ?? throw new MissingMethodException($"{applicationType.FullName} has no (IntPtr, JniHandleOwnership) constructor.");
                var application = (Application)constructor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer });
                phone.Activities.Application = application;
                application.OnCreate();
                phone.Activities.StartActivity(application, new Intent(application, mainType).SetFlags(ActivityFlags.NewTask));
                return true;
            }
            catch (Exception e)
            {
                phone.ReportError(e, applicationType.Name + " start");
                return false;
            }
        }

        private static Assembly FindApp()
        {
            var self = typeof(DeviceHost).Assembly.GetName().Name;
            var apps = Directory.GetFiles(AppContext.BaseDirectory, "*.dll")
                .Where(f => !Path.GetFileName(f).StartsWith("System.") && !Path.GetFileName(f).StartsWith("Microsoft."))
                .Select(f =>
                {
                    try
                    {
                        var assembly = Assembly.Load(AssemblyName.GetAssemblyName(f));
                        return assembly.GetReferencedAssemblies().Any(r => r.Name == self)
                            && assembly.GetTypes().Any(t => t.GetCustomAttribute<ApplicationAttribute>() != null) ? assembly : null;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                })
                .Where(a => a != null).ToList();
            return apps.Count == 1 ? apps[0] : throw new InvalidOperationException($"Found {apps.Count} app assemblies with an [Application] class in {AppContext.BaseDirectory}; name one with --app.");
        }

        private static Type Single(Type[] types, Func<Type, bool> match, string what, Assembly app)
        {
            var found = types.Where(match).ToList();
            return found.Count == 1 ? found[0] : throw new InvalidOperationException($"{app.GetName().Name} needs exactly one {what}; it has {found.Count}.");
        }

        private static string Option(string[] args, string name, string variable)
        {
            var index = Array.IndexOf(args, name);
            var value = index >= 0 && index + 1 < args.Length ? args[index + 1] : Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>The terminal: reads commands, runs the UI thread until idle, prints the screen.</summary>
        private sealed class Terminal
        {
            private readonly Phone _phone;
            private readonly TextWriter _output;
            private readonly TimeSpan _idleBound;
            private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

            public Terminal(Phone phone, TextWriter output, TimeSpan idleBound)
            {
                _phone = phone;
                _output = output;
                _idleBound = idleBound;
            }

            private ActivityManager Activities => _phone.Activities;

            public int Run(TextReader input)
            {
                new Thread(() =>
                {
                    for (var line = input.ReadLine(); line != null; line = input.ReadLine())
                    {
                        _lines.Add(line);
                    }

                    _lines.CompleteAdding();
                }) { IsBackground = true }.Start();
                Print();
                while (!Activities.Ended)
                {
                    var line = NextLine()?.Trim();
                    if (line == null)
                    {
                        RunUntilIdle();
                        Print();
                        break;
                    }

                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }

                    if (Console.IsInputRedirected)
                    {
                        _output.WriteLine("> " + line);
                    }

                    if (line == "quit")
                    {
                        break;
                    }

                    Execute(line);
                    RunUntilIdle();
                    Print();
                }

                return 0;
            }

            /// <summary>
            /// Runs messages until none is queued, the window is not NotTouchable and none came for
            /// a short settle time, or until the idle bound has passed.
            /// </summary>
            public void RunUntilIdle()
            {
                var clock = Stopwatch.StartNew();
                var lastWork = TimeSpan.Zero;
                while (clock.Elapsed < _idleBound && !Activities.Ended)
                {
                    if (_phone.Looper.RunOne(0))
                    {
                        lastWork = clock.Elapsed;
                    }
                    else if (Activities.Busy || clock.Elapsed - lastWork < TimeSpan.FromMilliseconds(50))
                    {
                        _phone.Looper.RunOne(20);
                    }
                    else
                    {
                        return;
                    }
                }
            }

            private void Print()
            {
                Screen.Print(_output, _phone);
                _output.WriteLine();
            }

            /// <summary>The next command line, running UI messages meanwhile; null at the end of input or of the app.</summary>
            private string NextLine()
            {
                while (!Activities.Ended && !_lines.IsCompleted)
                {
                    if (_lines.TryTake(out var line))
                    {
                        return line;
                    }

                    _phone.Looper.RunOne(50);
                }

                return null;
            }

            private void Execute(string line)
            {
                var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                var command = parts[0].ToLowerInvariant();
                var top = Activities.Top;
                try
                {
                    if (command == "show")
                    {
                    }
                    else if (command == "wait")
                    {
                        Wait(parts.Length > 1 ? parts[1] : "");
                    }
                    else if (command == "back")
                    {
                        top?.Activity.OnBackPressed();
                    }
                    else if (!new[] { "type", "click", "check", "ime", "tap", "home", "menu" }.Contains(command))
                    {
                        Say($"unknown command '{command}'; {Usage}");
                    }
                    else if (top == null || Activities.Busy)
                    {
                        Say(top == null ? "no activity on the screen" : $"busy: the app is busy (NotTouchable), '{line}' ignored");
                    }
                    else if (command == "home")
                    {
                        PressHome(top);
                    }
                    else if (command == "menu")
                    {
                        SelectMenu(top, line.Substring(4).Trim());
                    }
                    else
                    {
                        var view = parts.Length < 2 ? null : Find(top.Activity, parts[1]);
                        if (view == null)
                        {
                            Say(parts.Length < 2 ? $"'{command}' needs a view id" : $"no view '{parts[1]}' on the screen");
                        }
                        else
                        {
                            Touch(command, view, parts.Length > 2 ? parts[2] : "");
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception from the app's code is reported and the terminal carries on,
                    // unlike Android, where an uncaught exception on the UI thread ends the
                    // process.
                    _phone.ReportError(e, $"'{line}'");
                }
            }

            /// <summary>A touch on a view, as Android delivers it: a disabled or unclickable view ignores it.</summary>
            private void Touch(string command, View view, string argument)
            {
                var name = Screen.Name(view);
                if (command == "tap")
                {
                    Tap(view as AbsListView, name, argument);
                }
                else if (!view.Enabled)
                {
                    Say($"'{name}' is disabled");
                }
                else if (view is EditText edit && command != "check")
                {
                    edit.RequestFocus();
                    if (command == "type")
                    {
                        TypeText(edit, argument);
                    }
                    else if (command == "ime")
                    {
                        EditorAction(edit);
                    }
                }
                else if (command == "type" || command == "ime" || (command == "check" && !(view is CompoundButton)))
                {
                    Say($"'{name}' is not a {(command == "check" ? "check box or toggle button" : "text field")}");
                }
                else if (!view.Clickable)
                {
                    Say($"'{name}' is not clickable");
                }
                else
                {
                    view.PerformClick();
                }
            }

            /// <summary>Select all, then one keystroke a character, each raising TextChanged; "quotes" keep spaces.</summary>
            private static void TypeText(EditText edit, string text)
            {
                if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\""))
                {
                    text = text.Substring(1, text.Length - 2);
                }

                if (text.Length == 0)
                {
                    edit.ChangeText(string.Empty, 0);
                }

                for (var i = 1; i <= text.Length; i++)
                {
                    edit.ChangeText(text.Substring(0, i), i);
                }
            }

            /// <summary>
            /// The keyboard's action key: the action the field gives the keyboard goes to its
            /// editor-action listener; unhandled, Next moves to the next field. Without an enter
            /// action the key is Enter: a key press, unhandled a newline.
            /// </summary>
            private void EditorAction(EditText edit)
            {
                var info = new EditorInfo();
                edit.OnCreateInputConnection(info);
                if ((info.ImeOptions & ImeFlags.NoEnterAction) != 0)
                {
                    if (!edit.RaiseKeyPress(Keycode.Enter))
                    {
                        edit.ChangeText(edit.Text + "\n", edit.Text.Length + 1);
                    }

                    return;
                }

                var action = (ImeAction)((int)info.ImeOptions & 0xff);
                // Only Next is handled when the listener does not return true. Unlike Android, an
                // unhandled Previous does not move focus back and an unhandled Done does not hide
                // the keyboard.
                if (edit.EditorActionListener?.OnEditorAction(edit, action, null) != true && action == ImeAction.Next)
                {
                    Phone.NextField(edit)?.RequestFocus();
                }
            }

            private void Tap(AbsListView list, string name, string argument)
            {
                list?.DrawRows();
                if (list == null || !int.TryParse(argument, out var position) || position < 0 || position >= list.Rows.Count)
                {
                    Say(list == null ? $"'{name}' is not a list or grid" : $"'{name}' has no row '{argument}' (it has {list.Rows.Count})");
                }
                else if (list.Enabled)
                {
                    list.PerformItemClick(list.Rows[position], position, list.Adapter.GetItemId(position));
                }
            }

            private void PressHome(ActivityRecord top)
            {
                if (top.Activity.ActionBar.HomeButtonEnabled)
                {
                    top.Activity.OnOptionsItemSelected(new MenuItem(Android.Resource.Id.Home, 0, "Home"));
                }
                else
                {
                    Say("the action bar has no home button");
                }
            }

            private void SelectMenu(ActivityRecord top, string title)
            {
                // No OnPrepareOptionsMenu runs, and the item's visibility and enabled state are
                // not checked. Android prepares the menu each time it opens and offers only
                // visible, enabled items.
                Activities.EnsureMenu(top);
                var item = top.MenuShown ? top.Menu.Items.FirstOrDefault(i => string.Equals(i.Title, title, StringComparison.OrdinalIgnoreCase)) : null;
                if (item != null)
                {
                    top.Activity.OnOptionsItemSelected(item);
                }
                else
                {
                    Say($"no menu item '{title}'");
                }
            }

            private void Wait(string argument)
            {
                if (!double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
                {
                    Say("'wait' needs a number of seconds");
                    return;
                }

                var clock = Stopwatch.StartNew();
                while (clock.Elapsed.TotalSeconds < seconds && !Activities.Ended)
                {
                    _phone.Looper.RunOne(20);
                }
            }

            /// <summary>The visible view of that id's name (exact, else ignoring case), list rows included.</summary>
            private static View Find(Activity activity, string id)
            {
                var root = activity.Content;
                if (root == null)
                {
                    return null;
                }

                root.Find(v =>
                {
                    (v as AbsListView)?.DrawRows();
                    return false;
                });
                return root.Find(v => v.Id != 0 && v.IsShownIn(root) && Screen.Name(v) == id)
                    ?? root.Find(v => v.Id != 0 && v.IsShownIn(root) && string.Equals(Screen.Name(v), id, StringComparison.OrdinalIgnoreCase));
            }

            private void Say(string message)
            {
                _output.WriteLine("! " + message);
            }
        }
    }
}
