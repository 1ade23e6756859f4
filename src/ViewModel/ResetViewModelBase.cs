/*
 * Drives the new-password page: it keeps the new password and its confirmation in the shared
 * ResetSession, checks the password against the effective policy on each edit, and submits it to
 * the reset service. DisplayPage must run before the rule lists are read, because it builds the
 * PasswordRuleController that CompositeRules, PasswordRules and HasCompositeRule read from. Each
 * NewPassword edit re-tests the rules and sets AreRulesFullfilled, which decides CanExecute
 * together with IsLoading and IsConfirmationValid. The reply either completes the reset or shows
 * an error, and a policy fault from the service marks the server-checked rules.
 */
namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Windows.Input;
    using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

    public abstract class ResetViewModelBase : PageWithCommandViewModelBase
    {
        /// <summary>
        /// Set by the derived page. When false, IsConfirmationValid is always true and
        /// PasswordConfirmation plays no part.
        /// </summary>
        private readonly bool _usePasswordConfirmation;
        private PasswordRuleController _passwordRuleController;
        private bool _areRulesFullfilled;
        private bool _isPolicyInformationShown;

        protected ResetViewModelBase(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager, INetworkChecker networkChecker, bool usePasswordConfirmation)
            : base(mobileApplicationServices, mobileApplicationData, stringResourceManager)
        {
            _usePasswordConfirmation = usePasswordConfirmation;

            // Submitting goes through CheckNetworkRelayCommand, which receives this view model,
            // the network checker and the strings before ResetPassword runs.
            this.ResetPasswordCommand = new CheckNetworkRelayCommand(this, networkChecker, this.Strings, o => this.ResetPassword());
            this.PolicyInformationCommand = new RelayCommand(this.PolicyInformation);
        }

        public ICommand ResetPasswordCommand { get; private set; }

        public ICommand PolicyInformationCommand { get; private set; }

        public override string SubHeader
        {
            get { return this.Strings.ResetHeader; }
        }

        public List<ControlPasswordRule> CompositeRules
        {
            get { return _passwordRuleController.CompositeRules; }
        }

        public bool HasCompositeRule
        {
            get { return _passwordRuleController.HasCompositeRule; }
        }

        public string CompositeRuleText
        {
            get
            {
                // Empty unless the session's policy has a composite rule. Otherwise
                // compositeRule.Value fills placeholder 0 and the number of child rules fills
                // placeholder 1, so a value of 3 with 4 child rules passes 3 and 4 to
                // ResetCompositeRuleHeader.
                if (this.ResetSession.EffectivePasswordPolicy != null && this.ResetSession.EffectivePasswordPolicy.CompositeRule != null)
                {
                    CompositeRule compositeRule = this.ResetSession.EffectivePasswordPolicy.CompositeRule;
                    return String.Format(this.Strings.ResetCompositeRuleHeader, compositeRule.Value, compositeRule.ChildRules.Count());
                }
                return String.Empty;
            }
        }

        public override bool CanExecute
        {
            get { return !this.IsLoading && this.AreRulesFullfilled && this.IsConfirmationValid; }
        }

        public bool IsPolicyInformationShown
        {
            get
            {
                return _isPolicyInformationShown;
            }
            set
            {
                if (_isPolicyInformationShown != value)
                {
                    _isPolicyInformationShown = value;
                    this.OnPropertyChanged("IsPolicyInformationShown");
                }
            }
        }

        public List<ControlPasswordRule> PasswordRules
        {
            get { return _passwordRuleController.PasswordRules; }
        }

        /// <summary>
        /// Held in ResetSession rather than in a field, so the choice is shared with anything else
        /// that reads the session.
        /// </summary>
        public bool ShowPassword
        {
            get
            {
                return this.ResetSession.ShowPassword;
            }
            set
            {
                if (value != this.ResetSession.ShowPassword)
                {
                    this.ResetSession.ShowPassword = value;
                    this.OnPropertyChanged("ShowPassword");
                }
            }
        }

        public string NewPassword
        {
            get
            {
                return this.ResetSession.NewPassword;
            }
            set
            {
                if (value != this.ResetSession.NewPassword)
                {
                    this.ResetSession.NewPassword = value;
                    this.ErrorMessage = string.Empty;
                    // The controller is null until the first DisplayPage, so edits before then
                    // skip the rule test and leave AreRulesFullfilled unchanged.
                    if (_passwordRuleController != null)
                    {
                        this.AreRulesFullfilled = _passwordRuleController.TryNewPasswordForPolicies(this.ResetSession.NewPassword);
                    }
                    // CanExecute depends on the new password through AreRulesFullfilled and
                    // IsConfirmationValid, so it is raised here as well.
                    this.OnPropertyChanged("NewPassword");
                    this.OnPropertyChanged("CanExecute");
                    this.OnPropertyChanged("IsConfirmationValid");
                }
            }
        }

        public string PasswordConfirmation
        {
            get
            {
                return this.ResetSession.ConfirmedPassword;
            }
            set
            {
                if (value != this.ResetSession.ConfirmedPassword)
                {
                    this.ResetSession.ConfirmedPassword = value;
                    this.OnPropertyChanged("PasswordConfirmation");
                    this.OnPropertyChanged("CanExecute");
                    // IsConfirmationValid has no setter, so its change is raised here and from
                    // NewPassword.
                    this.OnPropertyChanged("IsConfirmationValid");
                }
            }
        }

        public bool AreRulesFullfilled
        {
            get
            {
                return _areRulesFullfilled;
            }
            set
            {
                if (_areRulesFullfilled != value)
                {
                    _areRulesFullfilled = value;
                    this.OnPropertyChanged("AreRulesFullfilled");
                    this.OnPropertyChanged("CanExecute");
                }
            }
        }

        public bool IsConfirmationValid
        {
            get
            {
                if (!_usePasswordConfirmation)
                {
                    return true;
                }

                // string.Equals compares ordinally and case-sensitively. Two nulls count as equal,
                // but null and empty do not.
                return string.Equals(this.NewPassword, this.PasswordConfirmation);
            }
        }

        public override void DisplayPage(int subPageIndex)
        {
            try
            {
                // Both fields are blanked before the controller is rebuilt, so this setter runs
                // the previous controller, if there is one, against the empty password.
                this.NewPassword = string.Empty;
                this.PasswordConfirmation = string.Empty;
                _passwordRuleController = new PasswordRuleController(this.ResetSession.EffectivePasswordPolicy, this.RulesSetting);
                // Tests the empty password against the new policy. The result is not assigned, so
                // AreRulesFullfilled keeps its current value until the next NewPassword edit.
                _passwordRuleController.TryNewPasswordForPolicies(this.NewPassword);
            }
            catch (Exception exception)
            {
                Tracer.Log(exception);
                // The exception is logged, then rethrown with its stack intact, so the caller
                // still sees the failure.
                throw;
            }
        }

        /// <summary>
        /// Derived pages choose the rule settings that are handed to the PasswordRuleController.
        /// </summary>
        public abstract PasswordRulesSetting RulesSetting { get; }

        private void ResetPassword()
        {
            this.ErrorMessage = string.Empty;

            // These checks mirror CanExecute but also set a message for each failing condition,
            // checking the rules first and the confirmation second.
            if (!this.AreRulesFullfilled)
            {
                this.IsLoading = false;
                this.ErrorMessage = this.Strings.ResetNotfulfilledRules;
                return;
            }

            if (!this.IsConfirmationValid)
            {
                this.IsLoading = false;
                this.ErrorMessage = this.Strings.ResetPasswordNotSameWarning;
                return;
            }

            // Cleared before the call so CanExecute turns false and a second submit is blocked
            // until the result arrives; success, or an error other than the policy's, sets it back.
            this.AreRulesFullfilled = false;
            // ResetClient builds a new client for the session's server on each access. The call
            // sends the calling context, the verification code, a list of the answers, the new
            // password and the package's session id, and ResetPasswordComplete receives the
            // result.
            this.ResetClient.ResetPassword(this.GetCallingContext(), this.ResetSession.MobileVerificationCode, this.ResetSession.Answers.ToList(), this.NewPassword, this.ResetSession.PasswordResetPackage.SessionId, this.ResetPasswordComplete);
        }

        private void PolicyInformation(object o)
        {
            this.IsPolicyInformationShown = true;
        }

        private void ResetPasswordComplete(AsyncResult asyncResult)
        {
            this.IsLoading = false;
            if (asyncResult.HasError)
            {
                // On a policy fault AreRulesFullfilled stays false from ResetPassword. Submitting
                // stays disabled until the user edits the password and the rules are tested again.
                if (IsPasswordPolicyError(asyncResult.Error))
                {
                    CaltafenPasswordPolicyErrorInfo passwordPolicyErrorInfo = GetPasswordPolicyError(asyncResult.Error);

                    this.ErrorMessage = this.Strings.ResetNotfulfilledRules;

                    this.UpdateServerSideRuleControls(passwordPolicyErrorInfo);
                }
                else
                {
                    this.AreRulesFullfilled = true;
                    this.HandleCommunicationError(asyncResult.Error);
                }

                return;
            }

            this.AreRulesFullfilled = true;

            Tracer.Log("Reset completed, so delete session data");

            // The session is cleared in memory and its persisted copy deleted before navigating,
            // so the next reset starts from an empty session.
            this.MobileApplicationData.ResetSession.Clear();
            this.MobileApplicationServices.SessionPersister.Delete();
            this.NavigationController.NavigateTo(ViewType.ResetCompleted);

            Tracer.LogExit();
        }

        /// <summary>
        /// Returns the fault's detail, or null for any other exception. It is only called after
        /// IsPasswordPolicyError has matched.
        /// </summary>
        private static CaltafenPasswordPolicyErrorInfo GetPasswordPolicyError(Exception exception)
        {
            FaultException<CaltafenPasswordPolicyErrorInfo> fe = exception as FaultException<CaltafenPasswordPolicyErrorInfo>;
            if (fe == null)
            {
                return null;
            }

            return fe.Detail;
        }

        private static bool IsPasswordPolicyError(Exception exception)
        {
            return exception is FaultException<CaltafenPasswordPolicyErrorInfo>;
        }

        /// <summary>
        /// Finds the displayed rule by RuleName and does nothing when the current policy has no
        /// such rule. The caption is replaced only when a non-empty one is given.
        /// </summary>
        private void SetRuleStateIfPresent(string ruleName, bool isOk, string ruleCaption = null)
        {
            ControlPasswordRule passwordRule = PasswordRules.FirstOrDefault(r => r.RuleName == ruleName);
            if (passwordRule == null)
            {
                return;
            }

            passwordRule.RuleState = isOk ? PasswordRuleState.Satisfied : PasswordRuleState.Unsatisfied;
            if (!String.IsNullOrEmpty(ruleCaption))
            {
                passwordRule.SetCaption(ruleCaption);
            }
        }

        /// <summary>
        /// The five names must match the RuleName values of the controller's rules, and only the
        /// dictionary rule receives a caption from the server. The event fires once, after all five
        /// are set.
        /// </summary>
        private void UpdateServerSideRuleControls(CaltafenPasswordPolicyErrorInfo passwordPolicyInfo)
        {
            SetRuleStateIfPresent("DictionaryFileName", passwordPolicyInfo.DictionaryOk, passwordPolicyInfo.DictionaryRuleCaption);
            SetRuleStateIfPresent("PasswordHistory", passwordPolicyInfo.HistoryOk);
            SetRuleStateIfPresent("DisallowIncremental", passwordPolicyInfo.IncrementalOk);
            SetRuleStateIfPresent("MaxCommonSubStringInCurrent", passwordPolicyInfo.MaxCommonSubStringInCurrentOk);
            SetRuleStateIfPresent("MinChangedCharactersByPosition", passwordPolicyInfo.MinChangedCharactersByPositionOk);

            this.InvokeServerSideRulesUpdated();
        }

        public event EventHandler ServerSideRulesUpdated;

        private void InvokeServerSideRulesUpdated()
        {
            // Uses the same local-copy pattern as InvokeNetworkError, so a last subscriber leaving
            // between the check and the call does no harm.
            EventHandler localHandler = this.ServerSideRulesUpdated;
            if (localHandler != null)
            {
                localHandler(this, EventArgs.Empty);
            }
        }
    }
}
