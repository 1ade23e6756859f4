/*
 * Screen for entering and confirming a new passphrase, with live feedback from a PasswordRulesView
 * that shows each rule's state. Both password fields bind to the view model. Every edit of the new
 * password, and every ServerSideRulesUpdated event from the view model, refreshes the rule
 * display. The ShowPassword toggle is bound two way, and ViewModelPropertyChanged applies its
 * value to both fields. An optional help overlay, present only in some layouts, opens from the
 * options menu and closes with its dismiss button or the back key.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Caltafen.Mobile;
using System;
using Caltafen.uReset.Mobile.Reset.ViewModel;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ResetWithPassphraseActivity : PageActivityBase<ResetWithPassphraseViewModel>
    {
        /// <summary>
        /// Identifies the Help item in OnOptionsItemSelected; it only needs to differ from other
        /// item ids in this menu.
        /// </summary>
        private const int HelpMenuItemId = 10;
        private EditText _confirmPasswordControl;
        private RelativeLayout _helpView;
        private EditText _newPasswordControl;
        private PasswordRulesView _passwordRulesView;
        protected override TextView ErrorTextView
        {
            get { return FindViewById<TextView>(Resource.Id.ResetWithPassphraseActivityErrorText); }
        }

        protected override int LayoutId
        {
            get { return Resource.Layout.v3x_ResetWithPassphrase; }
        }

        /// <summary>
        /// Any override passed in is ignored, and LayoutId is always used.
        /// </summary>
        protected override void SetPageContent(int? layoutIdOverride = null)
        {
            base.SetPageContent(LayoutId);

        }

        protected override ResetWithPassphraseViewModel CreateViewModelImpl()
        {
            return (ResetWithPassphraseViewModel)NavigationController.GetVM(ViewType.ResetWithPassphrase);
        }

        protected override void OnCreateImpl()
        {
            Tracer.LogEntrance();
            
            // The help overlay exists only in some layout variants; when it is null, the Help menu
            // item and the back-key handling for it are skipped.
            _helpView = FindViewById<RelativeLayout>(Resource.Id.ResetWithPassphraseHelpView);
            if (_helpView != null)
            {
                var readMoreText = FindViewById<TextView>(Resource.Id.ResetWithPassphraseActivityPolicyInformation);
                if (readMoreText != null)
                {
                    readMoreText.Text = Strings.ResetPolicyInformation;
                    // The dismiss handler is attached only when the policy text view is also
                    // present; dismissing hides the overlay, and the Help item can show it again.
                    FindViewById<Button>(Resource.Id.ResetWithPassphraseActivityHelpScreenDismissButton).Click +=
                        (sender, args) =>
                        _helpView.Visibility = ViewStates.Gone;

                }
                
            }
            // Whether the rules show as a list or a grid depends on which of the two ids the
            // layout contains.
            _passwordRulesView = new PasswordRulesView(this, ViewModel.PasswordRules,
                                                       Resource.Id.PasswordRulesList,
                                                       Resource.Id.PasswordRulesGrid);

            _newPasswordControl = FindViewById<EditText>(Resource.Id.ResetWithPassphraseActivityPasswordField);
            // Each keystroke asks the rule adapter to redraw from ViewModel.PasswordRules.
            _newPasswordControl.TextChanged += NewPasswordTextChanged;
            BindingHelper.BindText(_newPasswordControl, ViewModel, "NewPassword");

            _confirmPasswordControl = FindViewById<EditText>(Resource.Id.ResetWithPassphraseActivityConfirmPasswordField);
            BindingHelper.BindText(_confirmPasswordControl, ViewModel, "PasswordConfirmation");

            var resetButton = FindViewById<Button>(Resource.Id.ResetWithPassphraseActivityResetButton);
            // The reset button is enabled only while the view model's CanExecute is true.
            BindingHelper.BindClickWithClickEnabler(resetButton, ViewModel.ResetPasswordCommand, ViewModel, "CanExecute");

            SetTextViewText(Resource.Id.ResetRuleHeader, Strings.ResetRuleHeader);
            SetTextViewText(Resource.Id.ResetWithPassphraseActivityInstructions, Strings.ResetPasswordTextBox);
            SetTextViewText(Resource.Id.ResetWithPassphraseActivityConfirmInstructions, Strings.ResetPasswordAgainTextBox);

            ViewModel.ServerSideRulesUpdated += ViewModelServerSideRulesUpdated;
            // On the keyboard's Next action, the first field moves focus to the confirm field, and
            // the confirm field runs the reset command.
            BindTextViewActionTo(Resource.Id.ResetWithPassphraseActivityPasswordField, () => _confirmPasswordControl.RequestFocus(), ImeAction.Next);
            BindTextViewActionTo(Resource.Id.ResetWithPassphraseActivityConfirmPasswordField, ViewModel.ResetPasswordCommand, ImeAction.Next);
            BindingHelper.BindChecked(FindViewById<ToggleButton>(Resource.Id.ResetWithPassphraseActivityShowPasswordCheckBox), ViewModel, "ShowPassword", BindingMode.TwoWay);

            // Applies the starting ShowPassword value, since ViewModelPropertyChanged only reacts
            // to later changes.
            ToggleShowPassword(ViewModel.ShowPassword);

            // Force focus on the first field so keyboard stays open for entering new password OOBE
            _newPasswordControl.RequestFocus();

            Tracer.LogExit();
        }

        /// <summary>
        /// The Help item is added only when the layout has a help overlay.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Help view might've been collapsed
            if(_helpView != null) AddMenuItem(menu, "Help", HelpMenuItemId, Resource.Drawable.Help);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The Help item opens the overlay and consumes the selection; any other item goes to
            // the base handler.
            if (item.ItemId == HelpMenuItemId)
            {
                // Help view might've been collapsed
                if (_helpView != null)
                {
                    _helpView.Visibility = ViewStates.Visible;
                    return true;
                }
            }
            return base.OnOptionsItemSelected(item);
        }

        [Obsolete("Obsolete")]
        public override void OnBackPressed()
        {
            // Back first closes an open help overlay and stays on the page; only when the overlay
            // is hidden or absent does the base handling run.
            if (_helpView != null && _helpView.Visibility == ViewStates.Visible)
            {
                _helpView.Visibility = ViewStates.Gone;
                return;
            }

            base.OnBackPressed();
        }

        /// <summary>
        /// Both fields get the same mode, so they always show or hide together.
        /// </summary>
        private void ToggleShowPassword(bool show)
        {
            UIHelper.UpdatePasswordVisibilityMode(_newPasswordControl, show);
            UIHelper.UpdatePasswordVisibilityMode(_confirmPasswordControl, show);
        }

        protected override void ViewModelPropertyChanged(ResetWithPassphraseViewModel viewModel, string propertyName)
        {
            if (propertyName == "ShowPassword")
            {
                ToggleShowPassword(viewModel.ShowPassword);
            }
        }

        /// <summary>
        /// Rule states can change from the server without a keystroke, so the display is refreshed
        /// here as well.
        /// </summary>
        private void ViewModelServerSideRulesUpdated(object sender, EventArgs e)
        {
            _passwordRulesView.UpdateRules();
        }
        
        private void NewPasswordTextChanged(object sender, TextChangedEventArgs e)
        {
            _passwordRulesView.UpdateRules();
        }

        /// <summary>
        /// Called by PasswordRulesView when a grid cell is tapped, to show that rule's caption in
        /// the middle of the screen.
        /// </summary>
        public void ShowToastMessage(string caption)
        {
            var toast = Toast.MakeText(this, caption, ToastLength.Short);
            toast.SetGravity(GravityFlags.Center, 0, 0);
            toast.Show();
        }
    }
}
