/*
 * Launcher entry point that clears the application's ShouldExit flag and hands control to the
 * navigation controller's StartNavigation; NoHistory keeps this activity out of the back stack.
 */
using Android.App;
using Android.OS;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    [Activity(MainLauncher = true, NoHistory = true)]
    public class StartActivity : ActivityBase
    {
        public StartActivity()
            : base("StartActivity")
        {
            Tracer.LogEntrance();
            Tracer.LogExit();
        }

        protected override void OnCreate(Bundle bundle)
        {
            Tracer.LogEntrance();
            base.OnCreate(bundle);

            var app = (PasswordResetApplication) Application;
            // The flag is cleared on every launch, before navigation starts.
            app.ShouldExit = false;

            MobileApplicationServices.Instance.NavigationController.StartNavigation();

            Tracer.LogExit();
        }
    }
}
