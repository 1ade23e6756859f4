/*
 * Screen for requesting and entering a mobile verification code. The send button runs
 * RequestMobileVerificationCodeCommand while CanRequestCode is true. The validate button and the
 * keyboard's Next action run ValidateMobileVerificationCodeCommand, with the button enabled by
 * CanSendCode, and the code field binds to VerificationCode. Each time the activity starts, the
 * keyboard type is chosen from the reset package.
 */
using Android.App;
using Android.Content.PM;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Caltafen.Mobile;
using Caltafen.uReset.Mobile.Reset.ViewModel;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.StateVisible, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class VerificationCodeActivity : PageActivityBase<MobileVerificationCodeViewModel>
    {
        private EditText _codeControl;

        protected override TextView ErrorTextView
        {
            get { return FindViewById<TextView>(Resource.Id.VerificationCodeActivityErrorText); }
        }

        protected override int LayoutId
        {
            get { return Resource.Layout.VerificationCode; }
        }

        protected override MobileVerificationCodeViewModel CreateViewModelImpl()
        {
            return (MobileVerificationCodeViewModel) NavigationController.GetVM(ViewType.ValidationCode);
        }

        protected override void OnCreateImpl()
        {
            Tracer.LogEntrance();

            var sendCodeButton = FindViewById<Button>(Resource.Id.VerificationCodeActivitySendCodeButton);
            BindingHelper.BindClickWithClickEnabler(sendCodeButton, ViewModel.RequestMobileVerificationCodeCommand, ViewModel, "CanRequestCode");
            sendCodeButton.Text = Strings.SendOtpSendButton;

            var validateCodeButton = FindViewById<Button>(Resource.Id.VerificationCodeActivityValidateCodeButton);
            BindingHelper.BindClickWithClickEnabler(validateCodeButton, ViewModel.ValidateMobileVerificationCodeCommand, ViewModel, "CanSendCode");

            _codeControl = FindViewById<EditText>(Resource.Id.VerificationCodeActivityTokenField);
            BindingHelper.BindText(_codeControl, ViewModel, "VerificationCode");

            // The keyboard's Next action in the code field validates the code, just as the
            // validate button does.
            BindTextViewActionTo(Resource.Id.VerificationCodeActivityTokenField, ViewModel.ValidateMobileVerificationCodeCommand, ImeAction.Next);

            SetTextViewText(Resource.Id.VerificationCodeInstructionText, Strings.VerificationCodeInstructionText);
            SetTextViewText(Resource.Id.VerificationCodeActivityValidateText, Strings.SendOtpValidateText);

            Tracer.LogExit();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // This runs on each start, after OnCreateImpl has found the field, so the keyboard
            // follows the current reset package.
            UpdateKeyboardToMatchPasswordComplexity();
        }

        /// <summary>
        ///   Uses the information in the reset package to decide which keypad the
        ///   end user will see. Will use a text keyboard on complex code and
        ///   a number keyboard on non complex code.
        /// </summary>
        private void UpdateKeyboardToMatchPasswordComplexity()
        {
            Tracer.LogEntrance();
            // The no-suggestions flag is kept in both cases and one input class is added to it. A
            // complex code gives ClassText with TextFlagNoSuggestions; otherwise the result is
            // ClassNumber with TextFlagNoSuggestions.
            var inputTypes = InputTypes.TextFlagNoSuggestions;

            if (ResetSessionData.PasswordResetPackage.UseComplexMobileVerificationCode)
            {
                inputTypes = inputTypes | InputTypes.ClassText;
            }
            else
            {
                inputTypes = inputTypes | InputTypes.ClassNumber;
            }

            // Assigning InputType replaces the field's whole input type, including any type set in
            // the layout.
            _codeControl.InputType = inputTypes;
            Tracer.LogExit();
        }
    }
}
