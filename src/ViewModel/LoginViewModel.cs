/*
 * Looks up the user's password reset package and sends the user on to the next step. The login
 * command calls LoginUser. LoginUser resolves the server from ApplicationSettings.EmailOrUrl only
 * while ResetSession.Server is unset, then requests the package. The completion callback checks
 * the account state and phone number, saves the user name and the new session, loads strings for
 * the package's language, and then either opens the validation code page or fetches the first
 * secret question. Errors end up in ErrorMessage, and CancelEmailConfiguration can abort a server
 * lookup that is still running.
 */
using System;
using System.Globalization;
using System.ServiceModel;
using System.Windows.Input;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    /// <summary>
    /// Represents a view model that retrieves information on a user that is used in the 
    /// other user flows.
    /// </summary>
    /// <remarks>
    /// This must be the first page shown in the stack and be of the type
    /// InitialLoginPageStackFrame
    /// </remarks>
    public class LoginViewModel : PageWithCommandViewModelBase
    {
        private readonly IWebClientHelper _webClientHelper;
        /// <summary>
        /// Holds the helper returned by the latest FindServer call. It stays null until a lookup
        /// has been started, and CancelEmailConfiguration depends on that to report false.
        /// </summary>
        private ServerResolverVMHelper _serverResolver;

        public LoginViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager, INetworkChecker networkChecker, IWebClientHelper webClientHelper)
            : base(mobileApplicationServices, mobileApplicationData, stringResourceManager)
        {
            _webClientHelper = webClientHelper;

            // Prefills the name that GetPasswordResetPackageCompleted saved after the last package
            // that passed its checks.
            UserName = ApplicationSettings.UserName;

            // The command wraps LoginUser together with the network checker and the string
            // resources; the lambda ignores the command parameter.
            LoginUserCommand = new CheckNetworkRelayCommand(
                this,
                networkChecker,
                Strings,
                o =>
                {
                    LoginUser();
                }
                );
        }

        private string _userName;
        /// <summary>
        /// The UserName.
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                // Notifications fire only on a real change. CanExecute is raised as well because
                // it depends on whether UserName is empty.
                if (value != _userName)
                {
                    _userName = value;
                    OnPropertyChanged("UserName");
                    OnPropertyChanged("CanExecute");
                }
            }
        }

        /// <summary>
        /// Gets the command object that is invoked when the user selects 'Next page'.
        /// </summary>
        public ICommand LoginUserCommand { get; private set; }

        /// <summary>
        /// Gets the header of the sub-page that de ViewModel represents.
        /// This should be shown on all pages that have subpages.
        /// </summary>
        public override string SubHeader
        {
            get
            {
                return Strings.StartHeader;
            }
        }

        /// <summary>
        /// Cancels the email configuration.
        /// </summary>
        /// <returns>True it the search can be cancelled.</returns>
        public bool CancelEmailConfiguration()
        {
            // If no server lookup was ever started there is nothing to cancel, so false is
            // returned.
            if (_serverResolver == null)
                return false;

            var cancelled = _serverResolver.Cancel();
            Tracer.Log("LoginVm cancelled: {0}", cancelled);
            return cancelled;
        }

        /// <summary>
        /// True when the user can do something on the view, i.e. the 'next' button is enabled.
        /// </summary>
        public override bool CanExecute
        {
            get
            {
                // Example: an empty name gives false; "abc" while not loading gives true.
                return !IsLoading && !String.IsNullOrEmpty(UserName);
            }
        }

        private void LoginUser()
        {
            // Clears the message from a previous attempt before the new one starts.
            ErrorMessage = String.Empty;
            try
            {
                // When the debug helper reports true for this name, the attempt ends here with
                // loading cleared and no server call.
                if (DebugHelper.ClearPersistedDataForDebugging(UserName))
                {
                    IsLoading = false;
                    return;
                }

                // An empty name ends the attempt without a request and without an error message.
                if (String.IsNullOrEmpty(UserName))
                {
                    IsLoading = false;
                    return;
                }

                // Only lookup for the Server if it hasn't been resolved before
                if (ResetSession.Server == null)
                {
                    // ServerNameFound continues to the package request, DisplayServerLookupError
                    // shows the error, and CancelContinuation only clears loading. The returned
                    // helper is kept so the lookup can be cancelled.
                    _serverResolver = ServerResolverVMHelper.FindServer(
                        ApplicationSettings.EmailOrUrl, 
                        ServerNameFound, 
                        DisplayServerLookupError, 
                        CancelContinuation, 
                        MobileApplicationServices, 
                        MobileApplicationData);
                }
                else
                {
                    // A server already stored in ResetSession skips the lookup entirely.
                    GetPasswordResetPackage();
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while starting the lookup or the request is logged, and its
                // formatted text is shown together with the configured address.
                Tracer.Log(ex);
                IsLoading = false;
                var serverError = String.Format(CultureInfo.CurrentUICulture, "No Caltafen Password Server could not be located for '{0}'.", ApplicationSettings.EmailOrUrl);
                ErrorMessage = ErrorHandler.FormatError(serverError, ex);
            }
        }

        private void CancelContinuation()
        {
            //
            // The user has cancelled LAN discovery, but still want to use Internet
            //
            IsLoading = false;
        }

        private void DisplayServerLookupError(string errorMessage)
        {
            IsLoading = false;
            ErrorMessage = errorMessage;
        }

        private void ServerNameFound(SprServer server)
        {
            // Storing the server in the session makes later login attempts skip the lookup.
            ResetSession.Server = server;

            GetPasswordResetPackage();
        }

        private void GetPasswordResetPackage()
        {
            try
            {
                // The user name goes into the calling context, and the reply arrives later in
                // GetPasswordResetPackageCompleted.
                ResetClient.GetPasswordResetPackage(GetCallingContext(UserName), GetPasswordResetPackageCompleted);
            }
            catch (Exception ex)
            {
                // Exceptions thrown while starting the call go to the same handler as errors
                // reported by the callback.
                HandleCommunicationError(ex);
            }
        }

        /// <summary>
        /// A disabled account wins over any state. A disabled account in the LockedOut state yields
        /// StateAccountDisabled. The three version and GPO mismatch states share one message, and
        /// any unlisted state gets the generic unknown-state text.
        /// </summary>
        private string GetResetStateErrorMessage(UserResetPolicyState state, bool isAccountDisabled)
        {
            if (isAccountDisabled)
                return Strings.StateAccountDisabled;

            switch (state)
            {
                case UserResetPolicyState.NoGpo: return Strings.StateErrorNoGpo;
                case UserResetPolicyState.WrongGpo: return Strings.StateErrorInvalidEnrollment;
                case UserResetPolicyState.UserVersionNewerThanGpo: return Strings.StateErrorInvalidEnrollment;
                case UserResetPolicyState.UserVersionOlderThanRequired: return Strings.StateErrorInvalidEnrollment;
                case UserResetPolicyState.EnrollmentMissing: return Strings.ServerErrorEnrollmentMissing;
                case UserResetPolicyState.LockedOut: return Strings.ServerErrorUserLockedOut;
                case UserResetPolicyState.LockedOutFromAdAndNotAllowedToUnlock: return Strings.LockedOutFromAdAndNotAllowedToUnlock;
                default: return Strings.ServerReturnedUnknownResetPolicyState;
            }
        }

        private void GetPasswordResetPackageCompleted(AsyncResult<PasswordResetPackage> asyncResult)
        {
            if (asyncResult.HasError)
            {
                IsLoading = false;
                HandleCommunicationError(asyncResult.Error);
                return;
            }

            var package = asyncResult.Result;

            // Rejects disabled accounts and any state other than Ok or OkNoEnrollment.
            if (!HasValidResetState(package))
            {
                ErrorMessage = GetResetStateErrorMessage(package.UserResetState, package.IsAccountDisabled);
                IsLoading = false;
                return;
            }

            // Mobile verification needs a phone number on the account, so a package that requires
            // it but has none stops here.
            if (package.UseMobileVerification && string.IsNullOrEmpty(package.MobilePhoneNumber))
            {
                ErrorMessage = "Your user account does not have a mobile phone number. The Password Reset service cannot be used for this account.";
                IsLoading = false;
                return;
            }

            // The name is saved only after the package has passed the checks above.
            ApplicationSettings.UserName = UserName;
            MobileApplicationServices.ApplicationSettingsPersister.Save(ApplicationSettings);

            // Note: DON'T NAVIGATE TO QUESTION PAGE IF THE USER MUST CHANGE THE PASSWORD WITHOUT ASKING SECRET QUESTIONS!!!
            ResetSession.InitializeNew(package);
            // The new session is timestamped and saved before any navigation takes place.
            ResetSession.LastSessionTimeStamp = DateTime.Now;
            MobileApplicationServices.SessionPersister.Save(ResetSession);
            // Switches the UI strings to the package's language before the next page appears.
            StringResourceManager.Instance.LoadStrings(package.LanguageId);

            // Mobile verification takes precedence. When secret questions are also required,
            // MobileVerificationCodeViewModel fetches them after the code is validated.
            if (ResetSession.PasswordResetPackage.UseMobileVerification)
            {
                IsLoading = false;
                NavigationController.NavigateTo(ViewType.ValidationCode);
            }
            else if (ResetSession.PasswordResetPackage.UseSecretQuestions)
            {
                // Asks for question 0 with an empty answer list and no code. Loading stays set
                // until FirstQuestionLoaded runs.
                ResetClient.GetQuestion(GetCallingContext(), new System.Collections.Generic.List<string>(), null, 0, ResetSession.PasswordResetPackage.SessionId, FirstQuestionLoaded);
            }
            else
            {
                //
                // Sould not happen. We don't support reset without mobile verification or secret questions
                //
                IsLoading = false;
            }
        }

        /// <summary>
        /// Example: an enabled account in state OkNoEnrollment is valid; a disabled account is
        /// invalid whatever its state.
        /// </summary>
        private static bool HasValidResetState(PasswordResetPackage package)
        {
            if (package.IsAccountDisabled)
                return false;
            
            return (package.UserResetState == UserResetPolicyState.Ok || package.UserResetState == UserResetPolicyState.OkNoEnrollment);
        }

        private void FirstQuestionLoaded(AsyncResult<string> result)
        {
            // Loading is cleared on success and on error alike.
            IsLoading = false;
            if (result.HasError)
            {
                HandleCommunicationError(result.Error);
            }
            else
            {
                // The question goes into slot 0, and sub index 0 is what QuestionsViewModel reads
                // as its current question index.
                ResetSession.Questions[0] = result.Result;
                NavigationController.NavigateTo(ViewType.Questions, 0);
            }
        }
    }
}
