// Stand-in for the Android platform: Android.App (activities, the application object, the action
// bar and the manifest attributes), with only what the app uses. Written from the app's callers.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using StandIn.Device;

namespace Android.App
{
    /// <summary>Marks the manifest's application class; the device constructs it first.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    /// <summary>Marks a manifest activity; MainLauncher is the one the device starts.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : ContextWrapper
    {
        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public virtual void OnCreate()
        {
        }
    }

    public class ActionBar
    {
        internal ActionBar()
        {
        }

        public string Title { get; set; }

        internal bool HomeButtonEnabled { get; private set; }

        public void SetHomeButtonEnabled(bool enabled)
        {
            HomeButtonEnabled = enabled;
        }
    }

    public class Activity : ContextWrapper
    {
        private LayoutInflater _inflater;

        public Application Application { get; internal set; }
        public ActionBar ActionBar { get; } = new ActionBar();
        public string Title { get; set; }
        public Window Window { get; } = new Window();

        internal ViewGroup Content { get; private set; }

        /// <summary>The focused view of this activity's screen, or null.</summary>
        public View CurrentFocus
        {
            get
            {
                var focus = Window.Focus;
                return focus != null && Content != null && focus.IsShownIn(Content) ? focus : null;
            }
        }

        public LayoutInflater LayoutInflater
        {
            get { return _inflater ??= new LayoutInflater(this); }
        }

        /// <summary>Reads the layout file of that Resource.Layout id; a missing layout throws.</summary>
        public void SetContentView(int layoutResID)
        {
            View.CheckUiThread();
            Content = new ContentFrame(this);
            LayoutInflater.Inflate(layoutResID, Content);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Content == null ? null : Content.FindViewById<T>(id);
        }

        public virtual void Finish()
        {
            Phone.Current.Activities.Finish(this);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>The back key; by default it finishes the activity.</summary>
        [Obsolete("Use the back-dispatcher in newer Android versions.")]
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        internal void PerformCreate() => OnCreate(null);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();

        /// <summary>The root that SetContentView fills; not a view of the app's layouts.</summary>
        private sealed class ContentFrame : ViewGroup
        {
            public ContentFrame(Context context) : base(context)
            {
            }
        }
    }
}
