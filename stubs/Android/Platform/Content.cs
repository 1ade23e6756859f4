// Stand-in for the Android platform: Android.Content and Android.Content.PM, with only what the app
// uses. Written from the app's callers.
using System;
using StandIn.Device;

namespace Android.Content
{
    public abstract class Context
    {
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";

        /// <summary>The device's service of that name, or null as Android gives for an unknown one.</summary>
        public virtual object GetSystemService(string name)
        {
            return Phone.Current.GetSystemService(this, name);
        }

        /// <summary>Queues the start; as on Android, a context that is not an activity needs NewTask.</summary>
        public virtual void StartActivity(Intent intent)
        {
            Phone.Current.Activities.StartActivity(this, intent);
        }
    }

    public class ContextWrapper : Context
    {
        private Context _base;

        /// <summary>A context of its own that reaches the same device services as this one.</summary>
        public Context BaseContext
        {
            get { return _base ??= new BaseContextImpl(this); }
        }

        private sealed class BaseContextImpl : Context
        {
            private readonly Context _outer;

            public BaseContextImpl(Context outer)
            {
                _outer = outer;
            }

            public override object GetSystemService(string name)
            {
                return _outer.GetSystemService(name);
            }
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x00008000,
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        internal Type ComponentType { get; }
        internal string Action { get; }
        internal Android.Net.Uri Data { get; }
        internal ActivityFlags Flags { get; private set; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }
    }

    public class ClipData
    {
        private ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        internal string Label { get; }
        internal string Text { get; }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(label, text);
        }
    }

    public class ClipboardManager
    {
        private ClipData _primaryClip;

        internal ClipboardManager()
        {
        }

        /// <summary>Setting it replaces the clip; the screen reports it as a clipboard event.</summary>
        public ClipData PrimaryClip
        {
            get { return _primaryClip; }
            set
            {
                _primaryClip = value;
                Phone.Current.AddEvent("clipboard", value == null ? "(cleared)" : Screen.Quote(value.Text));
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x0080,
        ScreenSize = 0x0400,
    }
}
