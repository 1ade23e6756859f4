// Stand-in for the Android platform: the device (its services and screen events) and the activity
// manager that runs activities through Android's lifecycle on the UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace StandIn.Device
{
    /// <summary>The one device of this process: its looper, activities, services and screen events.</summary>
    internal sealed class Phone
    {
        private readonly List<string> _events = new List<string>();

        public Phone(AppResources resources)
        {
            Current = this;
            Resources = resources;
            Looper = new Looper(e => ReportError(e, "a UI thread callback"));
            Activities = new ActivityManager(this);
        }

        public static Phone Current { get; private set; }

        public AppResources Resources { get; }
        public Looper Looper { get; }
        public ActivityManager Activities { get; }
        public ClipboardManager Clipboard { get; } = new ClipboardManager();
        public InputMethodManager InputMethods { get; } = new InputMethodManager();

        public object GetSystemService(Context context, string name)
        {
            switch (name)
            {
                case Context.ClipboardService:
                    return Clipboard;
                case Context.InputMethodService:
                    return InputMethods;
                case Context.LayoutInflaterService:
                    return (context as Activity)?.LayoutInflater ?? new LayoutInflater(context);
                default:
                    // Any other name gives null in this stub, unlike Android, which also returns
                    // managers for names such as the connectivity, window or notification
                    // services.
                    return null;
            }
        }

        public void AddEvent(string kind, string text)
        {
            lock (_events)
            {
                _events.Add(kind + ": " + text);
            }
        }

        public List<string> TakeEvents()
        {
            lock (_events)
            {
                var taken = _events.ToList();
                _events.Clear();
                return taken;
            }
        }

        /// <summary>The next visible, enabled text field after this one in layout order, or null.</summary>
        public static EditText NextField(View field)
        {
            var root = (field.Context as Activity)?.Content;
            var passed = false;
            return (EditText)root?.Find(v =>
            {
                passed |= v == field;
                return passed && v != field && v is EditText && v.Enabled && v.IsShownIn(root);
            });
        }

        /// <summary>An exception that escaped the app's code: stderr gets it whole, the screen a line.</summary>
        public void ReportError(Exception e, string where)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }

            Console.Error.WriteLine($"error in {where}: {e}");
            LogCat.Write('E', "AndroidRuntime", $"in {where}: {e}");
            AddEvent("error", $"{e.GetType().Name}: {e.Message} (in {where})");
        }
    }

    internal enum LifeState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }

    internal sealed class ActivityRecord
    {
        public Activity Activity { get; set; }
        public bool NoHistory { get; set; }
        public LifeState State { get; set; }
        public bool Finishing { get; set; }
        public Menu Menu { get; set; }
        public bool MenuShown { get; set; }
        public string Name => Activity.GetType().Name;
    }

    /// <summary>
    /// One task of activities. Starts and finishes are queued and run as UI thread messages in
    /// Android's order: the leaving activity OnPause, the new one OnCreate, OnStart, OnResume, then
    /// the leaving one OnStop and, when finishing, OnDestroy.
    /// </summary>
    internal sealed class ActivityManager
    {
        private readonly Phone _phone;
        private readonly List<ActivityRecord> _stack = new List<ActivityRecord>();
        private readonly Queue<Intent> _launches = new Queue<Intent>();
        private bool _stepPosted;

        public ActivityManager(Phone phone)
        {
            _phone = phone;
        }

        public Application Application { get; set; }

        /// <summary>True once the last activity has finished: the app has ended.</summary>
        public bool Ended { get; private set; }

        /// <summary>The activity in front: the top one that is not finishing.</summary>
        public ActivityRecord Top => _stack.LastOrDefault(r => !r.Finishing && r.State != LifeState.Destroyed);

        /// <summary>Busy while the front window is flagged NotTouchable.</summary>
        public bool Busy
        {
            get
            {
                var top = Top;
                return top != null && (top.Activity.Window.Flags & WindowManagerFlags.NotTouchable) != 0;
            }
        }

        public void StartActivity(Context from, Intent intent)
        {
            // A view intent only records a browser event here and starts nothing, unlike Android,
            // which hands it to a browser or another activity that handles it.
            if (intent.Action == Intent.ActionView)
            {
                _phone.AddEvent("browser", intent.Data?.ToString());
                return;
            }

            var type = intent.ComponentType;
            if (type == null || !typeof(Activity).IsAssignableFrom(type) || type.GetCustomAttribute<ActivityAttribute>() == null)
            {
                throw new AndroidRuntimeException($"Unable to find explicit activity class {type}; have you declared this activity in your AndroidManifest.xml?");
            }

            if (!(from is Activity) && (intent.Flags & ActivityFlags.NewTask) == 0)
            {
                throw new AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            }

            lock (_launches)
            {
                _launches.Enqueue(intent);
            }

            Schedule();
        }

        public void Finish(Activity activity)
        {
            var record = _stack.FirstOrDefault(r => r.Activity == activity);
            if (record == null || record.Finishing)
            {
                return;
            }

            record.Finishing = true;
            Schedule();
        }

        /// <summary>Creates the options menu once, as Android does when the activity first shows.</summary>
        public void EnsureMenu(ActivityRecord record)
        {
            if (record.Menu != null || record.State != LifeState.Resumed)
            {
                return;
            }

            record.Menu = new Menu();
            try
            {
                record.MenuShown = record.Activity.OnCreateOptionsMenu(record.Menu);
            }
            catch (Exception e)
            {
                _phone.ReportError(e, record.Name + ".OnCreateOptionsMenu");
            }
        }

        private void Schedule()
        {
            lock (_launches)
            {
                if (_stepPosted)
                {
                    return;
                }

                _stepPosted = true;
            }

            _phone.Looper.Post(Step);
        }

        private void Step()
        {
            Intent launch = null;
            lock (_launches)
            {
                _stepPosted = false;
                if (_launches.Count > 0)
                {
                    launch = _launches.Dequeue();
                }
            }

            if (launch != null)
            {
                Launch(launch);
                Schedule();
                return;
            }

            var finishing = _stack.Where(r => r.Finishing).ToList();
            var top = Top;
            foreach (var record in finishing.Where(r => r.State == LifeState.Resumed))
            {
                Call(record, "OnPause", a => a.PerformPause(), LifeState.Paused);
            }

            if (top != null && top.State != LifeState.Resumed)
            {
                if (top.State != LifeState.Paused)
                {
                    // No OnRestart comes before this OnStart, unlike Android, which calls
                    // onRestart when a stopped activity comes back to the front.
                    Call(top, "OnStart", a => a.PerformStart(), LifeState.Started);
                }

                if (!top.Finishing)
                {
                    Call(top, "OnResume", a => a.PerformResume(), LifeState.Resumed);
                }
            }

            foreach (var record in finishing)
            {
                Remove(record);
            }

            if (_stack.Any(r => r.Finishing))
            {
                Schedule();
            }

            lock (_launches)
            {
                Ended = _stack.Count == 0 && _launches.Count == 0;
            }
        }

        private void Launch(Intent intent)
        {
            var type = intent.ComponentType;
            var previous = _stack.LastOrDefault(r => r.State == LifeState.Resumed);
            if (previous != null)
            {
                Call(previous, "OnPause", a => a.PerformPause(), LifeState.Paused);
            }

            // As on Android, ClearTask holds only together with NewTask.
            if ((intent.Flags & (ActivityFlags.ClearTask | ActivityFlags.NewTask)) == (ActivityFlags.ClearTask | ActivityFlags.NewTask))
            {
                _stack.ForEach(r => r.Finishing = true);
            }
            else if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                // SingleTop is never looked at. On Android, ClearTop with SingleTop keeps the
                // found activity and gives it the intent through OnNewIntent; here the found one
                // is always finished and a new one created.
                var index = _stack.FindLastIndex(r => r.Activity.GetType() == type && !r.Finishing);
                for (var i = Math.Max(index, 0); index >= 0 && i < _stack.Count; i++)
                {
                    _stack[i].Finishing = true;
                }
            }

            Activity activity;
            try
            {
                activity = (Activity)Activator.CreateInstance(type);
            }
            catch (Exception e)
            {
                _phone.ReportError(e, type.Name + " constructor");
                return;
            }

            activity.Application = Application;
            var record = new ActivityRecord
            {
                Activity = activity,
                NoHistory = type.GetCustomAttribute<ActivityAttribute>().NoHistory,
            };
            _stack.Add(record);
            Call(record, "OnCreate", a => a.PerformCreate(), LifeState.Created);
            if (!record.Finishing)
            {
                Call(record, "OnStart", a => a.PerformStart(), LifeState.Started);
            }

            if (!record.Finishing)
            {
                Call(record, "OnResume", a => a.PerformResume(), LifeState.Resumed);
            }

            if (record.State != LifeState.Resumed)
            {
                return;
            }

            foreach (var other in _stack.Where(r => r != record).ToList())
            {
                other.Finishing |= other.NoHistory;
                if (other.State == LifeState.Paused || other.State == LifeState.Started)
                {
                    Call(other, "OnStop", a => a.PerformStop(), LifeState.Stopped);
                }

                if (other.Finishing)
                {
                    Remove(other);
                }
            }
        }

        private void Remove(ActivityRecord record)
        {
            if (record.State == LifeState.Resumed)
            {
                Call(record, "OnPause", a => a.PerformPause(), LifeState.Paused);
            }

            if (record.State == LifeState.Paused || record.State == LifeState.Started)
            {
                Call(record, "OnStop", a => a.PerformStop(), LifeState.Stopped);
            }

            Call(record, "OnDestroy", a => a.PerformDestroy(), LifeState.Destroyed);
            _stack.Remove(record);
        }

        /// <summary>A lifecycle method that throws crashes its activity: it is finished.</summary>
        private void Call(ActivityRecord record, string what, Action<Activity> call, LifeState next)
        {
            try
            {
                call(record.Activity);
            }
            catch (Exception e)
            {
                _phone.ReportError(e, record.Name + "." + what);
                // Unlike Android, where an uncaught exception ends the whole app process, the
                // other activities carry on.
                record.Finishing = true;
            }

            record.State = next;
        }
    }
}
