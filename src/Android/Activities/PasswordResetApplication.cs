/*
 * Android application object whose construction triggers the shared one-time setup. Its
 * AndroidNavigator and ShouldExit properties forward to the static PasswordResetAndroidSingleton,
 * so every activity reading them through Application sees the same values.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    [Application]
    public class PasswordResetApplication : global::Android.App.Application
    {
        public PasswordResetApplication(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
            // Init runs before any logging because it is what configures Tracer; ShouldExit is
            // then reset for this application instance.
            PasswordResetAndroidSingleton.Init(this);

            Tracer.LogEntrance();

            ShouldExit = false;

            Tracer.LogExit();
        }

        public AndroidNavigationController AndroidNavigator
        {
            get { return PasswordResetAndroidSingleton.AndroidNavigator; }
            set { PasswordResetAndroidSingleton.AndroidNavigator = value; }
        }

        public bool ShouldExit
        {
            get { return PasswordResetAndroidSingleton.ShouldExit; }
            set { PasswordResetAndroidSingleton.ShouldExit = value; }
        }

        public override void OnCreate()
        {
            Tracer.LogEntrance();

            base.OnCreate();

            Tracer.LogExit();
        }
    }
}
