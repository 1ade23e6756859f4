/*
 * Screen for choosing a new password against a policy's rules, shown in up to two
 * PasswordRulesView containers. One shows the plain rules. The other shows the view model's
 * CompositeRules with a header bound to CompositeRuleText, but only when the policy has a
 * composite rule that does not require all its children. Both password fields bind to the view
 * model, and each edit of the new password or each ServerSideRulesUpdated event refreshes both
 * rule views. ShowPassword is bound two way and applied to both fields, and an optional help
 * overlay opens from the options menu and closes with its dismiss button or the back key.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Caltafen.Mobile;
using Caltafen.uReset.Mobile.Reset.ViewModel;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ResetWithRulesActivity : PageActivityBase<ResetWithRulesViewModel>
    {
        /// <summary>
        /// Identifies the Help item in OnOptionsItemSelected.
        /// </summary>
        private const int HelpMenuItemId = 10;
        private PasswordRulesView _compositePasswordRulesView;
        private EditText _confirmPasswordControl;
        private RelativeLayout _helpView;
        private EditText _newPasswordControl;
        private PasswordRulesView _passwordRulesView;

        protected override TextView ErrorTextView
        {
            get { return FindViewById<TextView>(Resource.Id.ResetWithRulesActivityErrorText); }
        }

        protected override int LayoutId
        {
            get { return Resource.Layout.v3x_ResetWithRules; }
        }

        /// <summary>
        /// The composite rules are shown only when the policy has a composite rule whose
        /// RequireAllChildren is false. If CompositeRule is null, the result is false; if it is set
        /// with RequireAllChildren true, the result is false; if RequireAllChildren is false, the
        /// result is true.
        /// </summary>
        private bool ShowCompositeRule
        {
            get
            {
                // This is read from ResetSessionData on every access and is not cached.
                return ResetSessionData.EffectivePasswordPolicy.CompositeRule != null &&
                       !ResetSessionData.EffectivePasswordPolicy.CompositeRule.RequireAllChildren;
            }
        }

        /// <summary>
        /// Any override passed in is ignored, and LayoutId is always used.
        /// </summary>
        protected override void SetPageContent(int? layoutIdOverride = null)
        {
            base.SetPageContent(LayoutId);

        }

        protected override ResetWithRulesViewModel CreateViewModelImpl()
        {
            return (ResetWithRulesViewModel) NavigationController.GetVM(ViewType.ResetWithRules);
        }
        
        protected override void OnCreateImpl()
        {
            Tracer.LogEntrance();

            // The help overlay exists only in some layout variants; when it is null, the Help menu
            // item and the back-key handling for it are skipped.
            _helpView = FindViewById<RelativeLayout>(Resource.Id.ResetWithRulesHelpView);
            if (_helpView != null)
            {
                var readMoreText = FindViewById<TextView>(Resource.Id.ResetWithRulesActivityPolicyInformation);
                if (readMoreText != null)
                {
                    readMoreText.Text = Strings.ResetPolicyInformation;
                    // The dismiss handler is attached only when the policy text view is also
                    // present; dismissing only hides the overlay.
                    FindViewById<Button>(Resource.Id.ResetWithRulesActivityHelpScreenDismissButton).Click +=
                        (sender, args) =>
                        _helpView.Visibility = ViewStates.Gone;

                }
                
            }
            _passwordRulesView = new PasswordRulesView(this, ViewModel.PasswordRules, Resource.Id.PasswordRulesList, 
                                                       Resource.Id.PasswordRulesGrid);
            // The composite view is always created, but when ShowCompositeRule is false its
            // container is hidden and gets no adapter, so its UpdateRules calls do nothing.
            _compositePasswordRulesView = new PasswordRulesView(this, ViewModel.CompositeRules,
                                                                Resource.Id.CompositePasswordRulesList,
                                                                Resource.Id.CompositePasswordRulesGrid, ShowCompositeRule);

            // The header is shown and bound to CompositeRuleText only together with the composite
            // rules; otherwise it is collapsed.
            var headerTextRequireOnePassRule = FindViewById<TextView>(Resource.Id.PasswordRuleHeaderRequireOnePassword);
            if (ShowCompositeRule)
            {
                headerTextRequireOnePassRule.Visibility = ViewStates.Visible;
                BindingHelper.BindText(headerTextRequireOnePassRule, ViewModel, "CompositeRuleText");
            }
            else
            {
                headerTextRequireOnePassRule.Visibility = ViewStates.Gone;
            }
            _newPasswordControl = FindViewById<EditText>(Resource.Id.ResetWithRulesActivityPasswordField);
            // Each keystroke redraws both rule views from the view model's lists.
            _newPasswordControl.TextChanged += NewPasswordTextChanged;
            BindingHelper.BindText(_newPasswordControl, ViewModel, "NewPassword");

            _confirmPasswordControl = FindViewById<EditText>(Resource.Id.ResetWithRulesActivityConfirmPasswordField);
            BindingHelper.BindText(_confirmPasswordControl, ViewModel, "PasswordConfirmation");

            var resetButton = FindViewById<Button>(Resource.Id.ResetWithRulesActivityResetButton);
            // The reset button is enabled only while the view model's CanExecute is true.
            BindingHelper.BindClickWithClickEnabler(resetButton, ViewModel.ResetPasswordCommand, ViewModel, "CanExecute");

            SetTextViewText(Resource.Id.ResetRuleHeader, Strings.ResetRuleHeader);
            SetTextViewText(Resource.Id.ResetRuleHeaderNoHelp, Strings.ResetRuleHeaderNoHelp);
            SetTextViewText(Resource.Id.ResetWithRulesActivityInstructions, Strings.ResetPasswordTextBox);
            SetTextViewText(Resource.Id.ResetWithRulesActivityConfirmInstructions, Strings.ResetPasswordAgainTextBox);

            ViewModel.ServerSideRulesUpdated += ViewModelServerSideRulesUpdated;
            // On the keyboard's Next action, the first field moves focus to the confirm field, and
            // the confirm field runs the reset command.
            BindTextViewActionTo(Resource.Id.ResetWithRulesActivityPasswordField, () => _confirmPasswordControl.RequestFocus(), ImeAction.Next);
            BindTextViewActionTo(Resource.Id.ResetWithRulesActivityConfirmPasswordField, ViewModel.ResetPasswordCommand, ImeAction.Next);
            BindingHelper.BindChecked(FindViewById<ToggleButton>(Resource.Id.ResetWithRulesActivityShowPasswordCheckBox), ViewModel, "ShowPassword", BindingMode.TwoWay);

            // Applies the starting ShowPassword value, since ViewModelPropertyChanged only reacts
            // to later changes.
            ToggleShowPassword(ViewModel.ShowPassword);

            //Force focus on the first field so keyboard stays open for entering new password OOBE
            _newPasswordControl.RequestFocus(); 

            Tracer.LogExit();
        }

        /// <summary>
        /// The Help item is added only when the layout has a help overlay.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Help view might've been collapsed
            if (_helpView != null) AddMenuItem(menu, "Help", HelpMenuItemId, Resource.Drawable.Help);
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

        protected override void ViewModelPropertyChanged(ResetWithRulesViewModel viewModel, string propertyName)
        {
            if (propertyName == "ShowPassword")
            {
                ToggleShowPassword(viewModel.ShowPassword);
            }
        }

        /// <summary>
        /// Both views are refreshed, and the composite one does nothing when it is hidden.
        /// </summary>
        private void ViewModelServerSideRulesUpdated(object sender, EventArgs e)
        {
            _passwordRulesView.UpdateRules();
            _compositePasswordRulesView.UpdateRules();
        }

        private void NewPasswordTextChanged(object sender, TextChangedEventArgs e)
        {
            _passwordRulesView.UpdateRules();
            _compositePasswordRulesView.UpdateRules();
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
