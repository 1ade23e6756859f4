/*
 * Screen where the user enters an email address and applies it, built on PageActivityBase with the
 * initial-configuration view model. OnCreateImpl binds the apply button and the address field to
 * the view model and sets fixed caption and error texts. The keyboard action on the address field
 * runs the same ApplyCommand as the button.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using ViewModel = Caltafen.uReset.Mobile.Reset.ViewModel;
using Android.Views;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    /// <summary>
    /// Shows the keyboard on entry. Orientation and screen-size changes do not recreate the
    /// activity, so the view model and bindings survive rotation.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.StateVisible, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class InitialConfigurationActivity : PageActivityBase<ViewModel.InitialConfigurationViewModel>
    {
        protected override TextView ErrorTextView
        {
            get { return FindViewById<TextView>(Resource.Id.errorTextView); }
        }

        protected override int LayoutId
        {
            get { return Resource.Layout.InitialConfigurationControls; }
        }

        protected override ViewModel.InitialConfigurationViewModel CreateViewModelImpl()
        {
            return (ViewModel.InitialConfigurationViewModel)NavigationController.GetVM(ViewType.InitialConfiguration);
        }

        protected override void OnCreateImpl()
        {
            Tracer.LogEntrance();

            BindingHelper.BindClickWithClickEnabler(FindViewById<Button>(Resource.Id.applyButton), ViewModel.ApplyCommand, ViewModel, PropertyNameHelpers.PropertyName(() => ViewModel.CanExecute));

            FindViewById<TextView>(Resource.Id.userEmailAddressTextView).Text = Strings.UserEmailAddressCaption;

            BindingHelper.BindText(FindViewById<EditText>(Resource.Id.userEmailAddress), ViewModel, PropertyNameHelpers.PropertyName(() => ViewModel.UserEmailAddress));

            FindViewById<TextView>(Resource.Id.configErrorTextView).Text = Strings.SettingsNoServerNameText;

            BindTextViewActionTo(Resource.Id.userEmailAddress, ViewModel.ApplyCommand);

            Tracer.LogExit();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Runs after base.OnResume, so the caret moves past the end of any address already in
            // the field.
            MoveCursorToLastPosition(Resource.Id.userEmailAddress);
        }
    }
}
