// Stand-in for the Android platform: Android.Views, Android.Views.Animations and
// Android.Views.InputMethods, with only what the app uses. Written from the app's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views.Animations;
using Android.Views.InputMethods;
using StandIn.Device;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        NotTouchable = 0x00000010,
    }

    public enum Keycode
    {
        Enter = 66,
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17,
    }

    [Flags]
    public enum SoftInput
    {
        StateVisible = 4,
    }

    public enum ShowAsAction
    {
        IfRoom = 1,
    }

    public class KeyEvent
    {
        internal KeyEvent(KeyEventActions action)
        {
            Action = action;
        }

        public KeyEventActions Action { get; }
    }

    public class View
    {
        private ViewStates _visibility;
        private bool _enabled = true;
        private EventHandler _click;

        public View(Context context)
        {
            Context = context;
            Clickable = DefaultClickable;
            if (HasDefaultBackground)
            {
                Background = new PlainDrawable();
            }
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            // Only id, visibility, enabled and clickable are read from the layout, whereas
            // Android's View constructor also applies padding, background, focusability and the
            // other view attributes.
            var a = attrs as LayoutAttributes;
            if (a != null)
            {
                Element = a.Element;
                Id = a.Id;
                _visibility = a.Visibility;
                _enabled = a.Bool("enabled") ?? true;
                Clickable = a.Bool("clickable") ?? Clickable;
            }
        }

        internal Context Context { get; }
        internal int Id { get; set; }
        public Drawable Background { get; set; }
        public bool Clickable { get; set; }
        public Animation Animation { get; internal set; }

        public ViewStates Visibility
        {
            get { return _visibility; }
            set
            {
                CheckUiThread();
                _visibility = value;
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                CheckUiThread();
                _enabled = value;
            }
        }

        /// <summary>Adding a handler makes the view clickable, as setting a click listener does.</summary>
        public event EventHandler Click
        {
            add
            {
                _click += value;
                Clickable = true;
            }
            remove { _click -= value; }
        }

        public event EventHandler<KeyEventArgs> KeyPress;

        /// <summary>
        /// Any view whose context is an activity gets the window's token even if it was never added
        /// to that window, whereas Android returns null until the view is attached.
        /// </summary>
        public IBinder WindowToken => (Context as Activity)?.Window.Token;

        /// <summary>Runs the click handlers whether or not the view is enabled, as Android does.</summary>
        public virtual bool PerformClick()
        {
            CheckUiThread();
            var handler = _click;
            handler?.Invoke(this, EventArgs.Empty);
            return handler != null;
        }

        /// <summary>Only text fields take focus (touch mode); the focus belongs to the activity's window.</summary>
        public bool RequestFocus()
        {
            CheckUiThread();
            var activity = Context as Activity;
            if (!(this is Android.Widget.EditText) || activity == null || !_enabled || _visibility != ViewStates.Visible)
            {
                return false;
            }

            activity.Window.Focus = this;
            return true;
        }

        /// <summary>The animation reports its start on the next frame and its end on the one after.</summary>
        public void StartAnimation(Animation animation)
        {
            CheckUiThread();
            Animation = animation;
            animation.Run(this);
        }

        public T FindViewById<T>(int id) where T : View
        {
            var found = id == 0 || id == -1 ? null : Find(v => v.Id == id);
            return found == null || found is T ? (T)found : throw new InvalidCastException(
                $"The view with id '{Phone.Current?.Resources.IdName(id) ?? id.ToString()}' is a {found.GetType().Name}, not a {typeof(T).Name}.");
        }

        internal string Element { get; set; }
        internal ViewGroup ParentGroup { get; set; }
        internal virtual bool DefaultClickable => false;
        internal virtual bool HasDefaultBackground => false;
        internal virtual IEnumerable<View> ChildViews => Enumerable.Empty<View>();

        internal View Find(Func<View, bool> match)
        {
            if (match(this))
            {
                return this;
            }

            foreach (var child in ChildViews)
            {
                var found = child.Find(match);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>True when this view and every parent up to root are visible.</summary>
        internal bool IsShownIn(View root)
        {
            for (var v = this; v != null; v = v.ParentGroup)
            {
                if (v._visibility != ViewStates.Visible)
                {
                    return false;
                }

                if (v == root)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A key press is a key-down and a key-up event. Whether a handler handled the key-down is
        /// returned.
        /// </summary>
        internal bool RaiseKeyPress(Keycode code)
        {
            var down = new KeyEventArgs(code, new KeyEvent(KeyEventActions.Down));
            KeyPress?.Invoke(this, down);
            KeyPress?.Invoke(this, new KeyEventArgs(code, new KeyEvent(KeyEventActions.Up)));
            return KeyPress != null && down.Handled;
        }

        /// <summary>As on Android, views may only be touched from the UI thread.</summary>
        internal static void CheckUiThread()
        {
            // The check covers every view, attached or not, whenever Phone.Current is set, whereas
            // Android throws only when a view attached to a window is touched from another thread.
            var phone = Phone.Current;
            if (phone != null && Thread.CurrentThread != phone.Looper.Thread)
            {
                throw new AndroidRuntimeException("Only the original thread that created a view hierarchy can touch its views.");
            }
        }

        public class KeyEventArgs : EventArgs
        {
            /// <summary>As on Android, the event comes marked handled.</summary>
            internal KeyEventArgs(Keycode code, KeyEvent e)
            {
                KeyCode = code;
                Event = e;
                Handled = true;
            }

            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
            public bool Handled { get; set; }
        }

        private sealed class PlainDrawable : Drawable
        {
        }
    }

    public abstract class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override IEnumerable<View> ChildViews => _children;

        internal void AddView(View child)
        {
            // A child that already has a parent is added again without any check, whereas Android
            // throws IllegalStateException.
            child.ParentGroup = this;
            _children.Add(child);
        }
    }

    public class LayoutInflater
    {
        private readonly Context _context;

        internal LayoutInflater(Context context)
        {
            _context = context;
        }

        /// <summary>With a root the layout is added to it and the root returned, else the layout's own root.</summary>
        public View Inflate(int resource, ViewGroup root)
        {
            // This stub requires the UI thread for inflation, whereas Android lets layouts be
            // inflated on any thread.
            View.CheckUiThread();
            return LayoutReader.Inflate(_context, resource, root);
        }
    }

    public class Window
    {
        internal Window()
        {
        }

        internal WindowManagerFlags Flags { get; private set; }
        internal View Focus { get; set; }
        internal IBinder Token { get; } = new WindowToken();

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
            View.CheckUiThread();
            Flags = (Flags & ~mask) | (flags & mask);
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
            View.CheckUiThread();
            Flags &= ~flags;
        }

        private sealed class WindowToken : IBinder
        {
        }
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        IMenuItem SetIcon(int iconRes);
        void SetShowAsAction(ShowAsAction actionEnum);
    }

    internal sealed class Menu : IMenu
    {
        public List<MenuItem> Items { get; } = new List<MenuItem>();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            // groupId is dropped, unlike Android, where items keep their group for group-wide
            // calls.
            var item = new MenuItem(itemId, order, title);
            Items.Add(item);
            Items.Sort((a, b) => a.Order.CompareTo(b.Order));
            return item;
        }
    }

    internal sealed class MenuItem : IMenuItem
    {
        public MenuItem(int itemId, int order, string title)
        {
            ItemId = itemId;
            Order = order;
            Title = title;
        }

        public int ItemId { get; }
        public int Order { get; }
        public string Title { get; }

        /// <summary>
        /// The icon is ignored, unlike Android, where it is shown on the item.
        /// </summary>
        public IMenuItem SetIcon(int iconRes) => this;

        /// <summary>
        /// Ignored, whereas Android places the item in the action bar when there is room.
        /// </summary>
        public void SetShowAsAction(ShowAsAction actionEnum)
        {
        }
    }
}

namespace Android.Views.Animations
{
    public class Animation
    {
        private int _runs;

        internal Animation(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        /// <summary>True from the first frame on, also after the end, until the animation is started again.</summary>
        public bool HasStarted { get; private set; }

        /// <summary>True once the end is reported, until the animation is started again.</summary>
        public bool HasEnded { get; private set; }

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        internal void Run(View view)
        {
            var run = ++_runs;
            HasStarted = false;
            HasEnded = false;
            var looper = Phone.Current.Looper;
            looper.Post(() =>
            {
                if (run != _runs)
                {
                    return;
                }

                HasStarted = true;
                looper.Post(() =>
                {
                    if (run != _runs)
                    {
                        return;
                    }

                    HasEnded = true;
                    AnimationEnd?.Invoke(this, new AnimationEndEventArgs());
                    if (view.Animation == this)
                    {
                        view.Animation = null;
                    }
                });
            });
        }

        public class AnimationEndEventArgs : EventArgs
        {
        }
    }

    public static class AnimationUtils
    {
        /// <summary>An id that is not in the app's Resource.Animation throws.</summary>
        public static Animation LoadAnimation(Context context, int id)
        {
            // Only the resource name is kept and no animation XML is read, so duration,
            // interpolator and offsets play no part, unlike Android, which builds the animation
            // from that file.
            return new Animation(Phone.Current.Resources.AnimationName(id));
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Unspecified = 0,
        Next = 5,
        Done = 6,
    }

    [Flags]
    public enum ImeFlags
    {
        NoEnterAction = 0x40000000,
    }

    public enum HideSoftInputFlags
    {
        None = 0,
    }

    /// <summary>What a text field tells the keyboard: its input type and action key.</summary>
    public class EditorInfo
    {
        internal EditorInfo()
        {
        }

        public ImeFlags ImeOptions { get; set; }
        internal InputTypes InputType { get; set; }
    }

    public interface IInputConnection
    {
    }

    public class InputMethodManager
    {
        internal InputMethodManager()
        {
        }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}
