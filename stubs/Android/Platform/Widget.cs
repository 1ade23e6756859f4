// Stand-in for the Android platform: Android.Widget (text views, fields, buttons, images, lists,
// layouts and toasts), with only what the app uses. Written from the app's callers.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using StandIn.Device;

namespace Android.Widget
{
    public class TextView : View
    {
        private string _text = string.Empty;

        public TextView(Context context) : this(context, null)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var a = attrs as LayoutAttributes;
            _text = a?.Text("text") ?? string.Empty;
            Hint = a?.Text("hint");
            InputType = a?.InputType ?? DefaultInputType;
            ImeOptions = a?.ImeOptions ?? ImeAction.Unspecified;
            SelectionStart = SelectionEnd = this is EditText ? 0 : -1;
        }

        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        /// <summary>Null becomes empty text; every set raises TextChanged, as Android does.</summary>
        public string Text
        {
            get { return _text; }
            set { ChangeText(value, 0); }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public virtual InputTypes InputType { get; set; }
        public virtual ImeAction ImeOptions { get; set; }
        public int SelectionStart { get; private protected set; }
        public int SelectionEnd { get; private protected set; }

        public void SetOnEditorActionListener(IOnEditorActionListener l) => EditorActionListener = l;

        /// <summary>
        /// Fills what the keyboard is told: an unspecified action becomes Next when another field
        /// follows and Done otherwise; a multi-line field gets no enter action.
        /// </summary>
        public virtual IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
        {
            // Android fills outAttrs only for an enabled editable view, and then also sets the
            // hint, the initial selection and the navigate-next and navigate-previous flags; here
            // the input type and options are filled for every TextView, and nothing else is.
            outAttrs.InputType = InputType;
            var options = (int)ImeOptions;
            if ((options & 0xff) == 0)
            {
                options |= (int)(Phone.NextField(this) != null ? ImeAction.Next : ImeAction.Done);
            }

            if (((int)InputType & 0xf) == (int)InputTypes.ClassText && (InputType & InputTypes.TextFlagMultiLine) != 0)
            {
                options |= (int)ImeFlags.NoEnterAction;
            }

            outAttrs.ImeOptions = (ImeFlags)options;
            // The connection given to an EditText has no members, whereas Android's carries the
            // calls through which the keyboard edits the text.
            return this is EditText ? new Connection() : null;
        }

        internal string Hint { get; set; }
        internal bool Linkified { get; set; }
        internal IOnEditorActionListener EditorActionListener { get; private set; }
        internal virtual InputTypes DefaultInputType => 0;

        internal void ChangeText(string value, int caret)
        {
            CheckUiThread();
            _text = value ?? string.Empty;
            if (SelectionStart >= 0)
            {
                SelectionStart = SelectionEnd = Math.Min(caret, _text.Length);
            }

            TextChanged?.Invoke(this, new TextChangedEventArgs(_text));
        }

        private sealed class Connection : IInputConnection
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override bool DefaultClickable => true;
        internal override bool HasDefaultBackground => true;
        internal override InputTypes DefaultInputType => InputTypes.ClassText;

        public void SetSelection(int index) => SetSelection(index, index);

        public void SetSelection(int start, int stop)
        {
            if (start < 0 || stop < 0 || start > Text.Length || stop > Text.Length)
            {
                // Android throws IndexOutOfBoundsException for these indices, not
                // ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException(nameof(start), $"setSelection({start}, {stop}) is outside text of length {Text.Length}.");
            }

            SelectionStart = start;
            SelectionEnd = stop;
        }
    }

    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override bool DefaultClickable => true;
        internal override bool HasDefaultBackground => true;
    }

    public abstract class CompoundButton : Button
    {
        private bool _checked;

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _checked = (attrs as LayoutAttributes)?.Bool("checked") ?? false;
        }

        /// <summary>CheckedChange is raised only when the value changes.</summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                CheckUiThread();
                if (_checked == value)
                {
                    return;
                }

                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                OnCheckedChanged();
            }
        }

        internal virtual void OnCheckedChanged()
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>A click toggles the button before its click handlers run.</summary>
        public override bool PerformClick()
        {
            Checked = !Checked;
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            internal CheckedChangeEventArgs(bool isChecked) => IsChecked = isChecked;

            public bool IsChecked { get; }
        }
    }

    /// <summary>Shows android:textOn or android:textOff (default ON and OFF) for its state.</summary>
    public class ToggleButton : CompoundButton
    {
        private readonly string _textOn;
        private readonly string _textOff;

        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _textOn = (attrs as LayoutAttributes)?.Text("textOn") ?? "ON";
            _textOff = (attrs as LayoutAttributes)?.Text("textOff") ?? "OFF";
            OnCheckedChanged();
        }

        internal override void OnCheckedChanged()
        {
            Text = Checked ? _textOn : _textOff;
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ImageResource = (attrs as LayoutAttributes)?.Drawable("src") ?? 0;
        }

        internal int ImageResource { get; private set; }

        public void SetImageResource(int resId)
        {
            CheckUiThread();
            // The id is only stored; Android also loads the drawable and redraws the view.
            ImageResource = resId;
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public interface IAdapter
    {
        int Count { get; }
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : IListAdapter
    {
        private readonly List<AbsListView> _observers = new List<AbsListView>();

        public abstract int Count { get; }
        public abstract object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>Marks the lists showing this adapter; they redraw their rows when the screen is drawn.</summary>
        public void NotifyDataSetChanged()
        {
            View.CheckUiThread();
            foreach (var list in _observers)
            {
                list.RowsChanged = true;
            }
        }

        internal void Observe(AbsListView list, bool observe)
        {
            if (observe)
            {
                _observers.Add(list);
            }
            else
            {
                _observers.Remove(list);
            }
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override object GetItem(int position) => this[position];
    }

    public abstract class AdapterView : ViewGroup
    {
        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        internal bool PerformItemClick(View view, int position, long id)
        {
            CheckUiThread();
            var handler = ItemClick;
            // The view and id arguments are dropped, so the event carries only the position, while
            // Xamarin's ItemClickEventArgs also gives the parent, the view and the id.
            handler?.Invoke(this, new ItemClickEventArgs(position));
            return handler != null;
        }

        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(int position) => Position = position;

            public int Position { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : IAdapter
    {
        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public abstract T Adapter { get; set; }
    }

    /// <summary>Its rows are the views the adapter's GetView gave when the screen was last drawn.</summary>
    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        private IListAdapter _adapter;
        private List<View> _rows = new List<View>();

        public AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override IListAdapter Adapter
        {
            get { return _adapter; }
            set
            {
                CheckUiThread();
                (_adapter as BaseAdapter)?.Observe(this, false);
                _adapter = value;
                (_adapter as BaseAdapter)?.Observe(this, true);
                _rows = new List<View>();
                RowsChanged = true;
            }
        }

        internal bool RowsChanged { get; set; }
        internal IReadOnlyList<View> Rows => _rows;
        internal override IEnumerable<View> ChildViews => _rows.FindAll(r => r != null);

        /// <summary>Asks the adapter for every row, giving each position its previous view to reuse.</summary>
        internal void DrawRows()
        {
            if (!RowsChanged)
            {
                return;
            }

            RowsChanged = false;
            var old = _rows;
            var rows = new List<View>();
            var count = _adapter?.Count ?? 0;
            // Every position is built, not only the visible ones as on Android, and the view
            // offered for reuse is the one last built at the same position rather than any
            // recycled row of the same type.
            for (var i = 0; i < count; i++)
            {
                var row = _adapter.GetView(i, i < old.Count ? old[i] : null, this);
                if (row != null)
                {
                    row.ParentGroup = this;
                }

                rows.Add(row);
            }

            _rows = rows;
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
    }

    public class Toast
    {
        private readonly string _text;

        private Toast(string text) => _text = text;

        /// <summary>
        /// The context and duration are ignored; on Android the duration sets how long the toast
        /// stays on screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
        {
        }

        public void Show()
        {
            View.CheckUiThread();
            // Nothing is displayed, unlike Android, which shows the toast over the app; only the
            // text is handed on.
            Phone.Current.AddEvent("toast", _text);
        }
    }
}
