/*
 * Shows the application's log on one screen with a button that copies it. The view model comes
 * from the navigation controller, the button's click runs the view model's CopyText, and the text
 * field follows the view model's LogMessages property one way. The back key is handed to the
 * navigation controller.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Caltafen.Mobile;
using Caltafen.uReset.Mobile.Reset.ViewModel;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateVisible)]
    public class LogActivity : PageActivityBase<LogScreenViewModel>
    {
        protected override TextView ErrorTextView
        {
            // This screen has no error text view, so the base class gets null here.
            get { return null; }
        }

        protected override int LayoutId
        {
            get { return Resource.Layout.LogScreen; }
        }

        protected override LogScreenViewModel CreateViewModelImpl()
        {
            return (LogScreenViewModel) NavigationController.GetVM(ViewType.LogScreen);
        }

        [Obsolete("Obsolete")]
        public override void OnBackPressed()
        {
            Tracer.LogEntrance();
            // Back is routed through the navigation controller, and base.OnBackPressed is never
            // called from here.
            NavigationController.MoveBack();
            Tracer.LogExit();
        }

        protected override void OnCreateImpl()
        {
            Tracer.LogEntrance();

            var copyLogButton = FindViewById<Button>(Resource.Id.LogActivityCopyLogButton);
            copyLogButton.Text = Strings.CopyLogTextButton;

            BindingHelper.BindClick(copyLogButton, ViewModel.CopyText);

            BindText(Resource.Id.LogActivityLogTextField, ViewModel, "LogMessages", BindingMode.OneWay);

            Tracer.LogExit();
        }
    }
}
