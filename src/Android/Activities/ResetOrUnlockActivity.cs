/*
 * Lets the user choose between unlocking the account only and unlocking plus resetting the
 * password. Each button runs its view model command and is enabled by the view model's CanReset or
 * CanUnlock property. Button texts and the sub-header come from Strings, and errors show in the
 * screen's error text view.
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
    public class ResetOrUnlockActivity : PageActivityBase<ResetUnlockViewModel>
    {
        protected override TextView ErrorTextView
        {
            get { return FindViewById<TextView>(Resource.Id.ResetUnlockActivityErrorText); }
        }

        protected override int LayoutId
        {
            get { return Resource.Layout.ResetUnlock; }
        }

        protected override ResetUnlockViewModel CreateViewModelImpl()
        {
            return (ResetUnlockViewModel) NavigationController.GetVM(ViewType.ResetOrUnlock);
        }

        protected override void OnCreateImpl()
        {
            Tracer.LogEntrance();

            var resetButton = FindViewById<Button>(Resource.Id.ResetUnlockActivityResetOnlyButton);
            resetButton.Text = Strings.UnlockAndResetButton;
            // The enabling property is named by a string, so renaming CanReset or CanUnlock in the
            // view model must be matched here.
            BindingHelper.BindClickWithClickEnabler(resetButton, ViewModel.ResetCommand, ViewModel, "CanReset");
            var unlockButton = FindViewById<Button>(Resource.Id.ResetUnlockActivityUnlockOnlyButton);
            unlockButton.Text = Strings.UnlockUnlockOnlyButton;
            BindingHelper.BindClickWithClickEnabler(unlockButton, ViewModel.UnlockCommand, ViewModel, "CanUnlock");

            var subheader = FindViewById<TextView>(Resource.Id.ResetUnlockActivitySubHeader);
            subheader.Text = Strings.UnlockSubHeader;

            Tracer.LogExit();
        }
    }
}
