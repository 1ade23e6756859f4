/*
 * Final screen after a successful reset, showing the completion message from Strings. Its view
 * model comes from the navigation controller, and it finishes itself as soon as it is paused.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Caltafen.Mobile;
using Caltafen.uReset.Mobile.Reset.ViewModel;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ResetCompletedActivity : PageActivityBase<ResetCompleteViewModel>
    {
        protected override TextView ErrorTextView
        {
            get { return null; }
        }

        protected override int LayoutId
        {
            get { return Resource.Layout.ResetCompleted; }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Finishing on pause means that leaving this screen ends it, so it is not shown again
            // on return.
            Finish();
        }

        protected override ResetCompleteViewModel CreateViewModelImpl()
        {
            return (ResetCompleteViewModel) NavigationController.GetVM(ViewType.ResetCompleted);
        }

        protected override void OnCreateImpl()
        {
            Tracer.LogEntrance();
            SetTextViewText(Resource.Id.ResetCompletedText, Strings.ResetCompletedText);
            Tracer.LogExit();
        }
    }
}
