/*
 * Login screen asking for a user name, built on PageActivityBase with the login view model. The
 * name box is bound to UserName, and the login button is bound to LoginUserCommand together with
 * the CanExecute property. Pressing the keyboard action in the name box runs the same command as
 * the button.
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
    /// The keyboard is shown on entry, and rotation or screen-size changes keep the same activity
    /// instance.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.StateVisible, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class LoginActivity : PageActivityBase<ViewModel.LoginViewModel>
    {
        protected override TextView ErrorTextView
        {
            get { return FindViewById<TextView>(Resource.Id.errorTextView); }
        }
        
        protected override int LayoutId
        {
            get { return Resource.Layout.LoginControls; }
        }

        protected override ViewModel.LoginViewModel CreateViewModelImpl()
        {
            return (ViewModel.LoginViewModel)NavigationController.GetVM(ViewType.Login);
        }

        protected override void OnCreateImpl()
        {
            Tracer.LogEntrance();

            var loginButton = FindViewById<Button>(Resource.Id.loginButton);
            var userNameTextbox = FindViewById<EditText>(Resource.Id.userNameTextBox);

            BindTextViewActionTo(Resource.Id.userNameTextBox, ViewModel.LoginUserCommand);

            SetTextViewText(Resource.Id.userNameCaptionTextViewIL, Strings.UserNameCaption);

            BindingHelper.BindText(userNameTextbox, ViewModel, PropertyNameHelpers.PropertyName(() => ViewModel.UserName));

            BindingHelper.BindClickWithClickEnabler(loginButton, ViewModel.LoginUserCommand, ViewModel, PropertyNameHelpers.PropertyName(() => ViewModel.CanExecute));

            Tracer.LogExit();
        }
        
        protected override void OnResume()
        {
            base.OnResume();

            // Runs after base.OnResume has resubscribed to the view model, and moves the caret
            // past the last character of any name already typed.
            MoveCursorToLastPosition(Resource.Id.userNameTextBox);
        }
    }
}
