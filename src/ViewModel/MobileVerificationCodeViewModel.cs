/*
 * Handles the text message verification step. The request command asks the server to send a code.
 * The send command parses the typed or pasted message into a code and, depending on the package,
 * fetches either the first secret question or the effective password policy. After the server
 * accepts, the parsed code is stored in ResetSession and the user is sent to the questions, to the
 * unlock choice, or to the reset page chosen by the policy's rules setting. Changes to IsLoading
 * and VerificationCode raise CanRequestCode and CanSendCode so both buttons follow them.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    public class MobileVerificationCodeViewModel : PageViewModelBase
    {
        private string _verificationCode;
        /// <summary>
        /// Built once in the constructor from the prefix and reused for every parse.
        /// </summary>
        private readonly Regex _textMessageCodeParserRegex;

        /// <summary>
        /// Convenience constructor that passes String.Empty as the text message prefix.
        /// </summary>
        public MobileVerificationCodeViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager, INetworkChecker networkChecker)
            : this(mobileApplicationServices, mobileApplicationData, stringResourceManager, String.Empty, networkChecker) { }

        public MobileVerificationCodeViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager, string textMessagePrefix, INetworkChecker networkChecker)
            : base(mobileApplicationServices, mobileApplicationData, stringResourceManager)
        {
            // The same prefix is sent with each code request in RequestMobileVerificationCode.
            TextMessagePrefix = textMessagePrefix;
            // The code is the first run of four or more word characters after the prefix, which is
            // taken literally; with prefix "Code: ", "Code: AB12X" gives "AB12X".
            var pattern = Regex.Escape(textMessagePrefix) + "(?<code>\\w{4,})";
            _textMessageCodeParserRegex = new Regex(pattern, RegexOptions.Compiled);
            
            // Both commands wrap a private method together with the network checker and the string
            // resources.
            ValidateMobileVerificationCodeCommand = new CheckNetworkRelayCommand(
                this,
                networkChecker,
                Strings,
                o =>
                {
                    ValidateMobileVerificationCode();
                }
                );

            RequestMobileVerificationCodeCommand = new CheckNetworkRelayCommand(
                this,
                networkChecker,
                Strings,
                o =>
                {
                    RequestMobileVerificationCode();
                }
                );
        }

        public string TextMessagePrefix { get; private set; }

        public override bool IsLoading
        {
            get
            {
                return base.IsLoading;
            }
            set
            {
                // Both button flags depend on loading, so each is raised whenever loading actually
                // changes.
                if (IsLoading != value)
                {
                    base.IsLoading = value;
                    OnPropertyChanged("CanRequestCode");
                    OnPropertyChanged("CanSendCode");
                }
            }
        }

        public override void DisplayPage(int subPageIndex)
        {
            // Each display of the page starts with an empty code field, and the setter also raises
            // CanSendCode.
            VerificationCode = String.Empty;
        }

        public string VerificationCode
        {
            get { return _verificationCode; }
            set
            {
                // Raises its notifications on every set, including when the value is unchanged.
                _verificationCode = value;
                OnPropertyChanged("VerificationCode");
                OnPropertyChanged("CanSendCode");
            }
        }

        /// <summary>
        /// Determines if the Request code button is enabled or not.
        /// </summary>
        public bool CanRequestCode
        {
            get
            {
                return !IsLoading;
            }
        }

        /// <summary>
        /// Determines if the Send code button is enabled or not.
        /// </summary>
        public bool CanSendCode
        {
            get
            {
                // Example: "AB12" while not loading enables Send; an empty field or a pending call
                // disables it.
                return !IsLoading && !String.IsNullOrEmpty(VerificationCode);
            }
        }

        /// <summary>
        /// Gets the command object that is invoked when the user selects 'Send Code'.
        /// </summary>
        public ICommand ValidateMobileVerificationCodeCommand { get; private set; }

        /// <summary>
        /// Gets the command object that is invoked when the user selects 'Request Code'.
        /// </summary>
        public ICommand RequestMobileVerificationCodeCommand { get; private set; }

        /// <summary>
        /// Gets the header of the sub-page that de ViewModel represents.
        /// This should be shown on all pages that have subpages.
        /// </summary>
        public override string SubHeader => Strings.SendOtpHeader;

        private void RequestMobileVerificationCode()
        {
            ErrorMessage = string.Empty;

            // When the debug helper reports true for the current field text, the request is
            // skipped and loading is cleared.
            if (DebugHelper.ClearPersistedDataForDebugging(VerificationCode))
            {
                IsLoading = false;
                return;
            }

            // Clears the old code because a new one will arrive by text message.
            VerificationCode = String.Empty;
            // VerificationCodeSent only clears loading and reports errors; nothing is stored on
            // success.
            ResetClient.RequestMobileVerificationCode(
                GetCallingContext(),
                TextMessagePrefix,
                ResetSession.PasswordResetPackage.SessionId,
                VerificationCodeSent);
        }

        private void VerificationCodeSent(AsyncResult result)
        {
            IsLoading = false;
            if (result.HasError)
            {
                HandleCommunicationError(result.Error);
            }
        }

        private void ValidateMobileVerificationCode()
        {
            // An empty field ends the attempt without a server call.
            if (String.IsNullOrEmpty(VerificationCode))
            {
                IsLoading = false;
                return;
            }

            ErrorMessage = String.Empty;
            // The server receives the parsed code, while VerificationCode keeps the raw text.
            string parsedCode=ParseCodeFromMobileVerificationTextMessage(VerificationCode);
            // With secret questions the code goes along with the request for question 0; otherwise
            // the policy is requested directly with an empty answer list.
            if (ResetSession.PasswordResetPackage.UseSecretQuestions)
            {
                ResetClient.GetQuestion(GetCallingContext(), new System.Collections.Generic.List<string>(), parsedCode, 0, ResetSession.PasswordResetPackage.SessionId, FirstQuestionLoaded);
            }
            else
            {
                ResetClient.GetPasswordPolicy(
                    GetCallingContext(),
                    parsedCode,
                    new System.Collections.Generic.List<string>(),
                    ResetSession.PasswordResetPackage.SessionId,
                    PasswordPolicyLoaded);
            }
        }

        private void FirstQuestionLoaded(AsyncResult<string> result)
        {
            IsLoading = false;
            if (result.HasError)
            {
                HandleCommunicationError(result.Error);
                return;
            }

            // The code is stored only after the server accepted the request. QuestionsViewModel
            // and ResetUnlockViewModel read it from the session.
            ResetSession.MobileVerificationCode = ParseCodeFromMobileVerificationTextMessage(VerificationCode);
            ResetSession.Questions[0] = result.Result;
            NavigationController.NavigateTo(ViewType.Questions);
        }

        private void PasswordPolicyLoaded(AsyncResult<EffectivePasswordPolicy> result)
        {
            IsLoading = false;
            if (result.HasError)
            {
                HandleCommunicationError(result.Error);
                return;
            }

            // The parsed code is stored for the reset or unlock request that follows.
            ResetSession.MobileVerificationCode = ParseCodeFromMobileVerificationTextMessage(VerificationCode);
            ResetSession.EffectivePasswordPolicy = result.Result;

            // A locked out user who may unlock goes to the unlock or reset choice whatever the
            // rules setting is.
            if (ResetSession.PasswordResetPackage.AllowUsersToUnlockWithoutChangingPassword && ResetSession.PasswordResetPackage.IsUserLockedOut)
            {
                NavigationController.NavigateTo(ViewType.ResetOrUnlock);
                return;
            }

            //
            // Now, navigate to the page that resets the users password
            //
            switch (ResetSession.EffectivePasswordPolicy.RulesSetting)
            {
                // Each rules setting maps to one page, and Both lets the user pick. A value
                // matching none of these cases leaves the user on this page.
                case PasswordRulesSetting.Passphrase:
                    NavigationController.NavigateTo(ViewType.ResetWithPassphrase);
                    return;

                case PasswordRulesSetting.PasswordRules:
                    NavigationController.NavigateTo(ViewType.ResetWithRules);
                    return;

                case PasswordRulesSetting.Both:
                    NavigationController.NavigateTo(ViewType.PassphraseOrRules);
                    return;
            }
        }

        /// <summary>
        /// Empty or null input gives an empty string. A match returns only the code group;
        /// otherwise the trimmed text is returned. Example with prefix "Code: ": " 12 " has no run
        /// of four word characters, so "12" comes back.
        /// </summary>
        public string ParseCodeFromMobileVerificationTextMessage(string textMessage)
        {
            if (String.IsNullOrEmpty(textMessage))
                return string.Empty;
            
            if (_textMessageCodeParserRegex == null)
                return textMessage.Trim();
            
            var match = _textMessageCodeParserRegex.Match(textMessage);
            if (match.Success)
            {
                return match.Groups["code"].Value;
            }

            //
            // The message was on the wrong format
            //
            return textMessage.Trim();
        }
    }
}
