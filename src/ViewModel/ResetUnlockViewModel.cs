/*
 * Lets a locked out user choose between unlocking the account and resetting the password. Reset
 * only navigates to the page that matches the effective policy's rules setting. Unlock sends the
 * verification code, the answers and the session id to the server; on success it clears the
 * session and deletes its persisted copy, then shows the unlock completed page. CanUnlock and
 * CanReset follow IsLoading and IsUnlockAllowed through change notifications.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    public class ResetUnlockViewModel : PageViewModelBase
    {
        public ResetUnlockViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager, INetworkChecker networkChecker)
            : base(mobileApplicationServices, mobileApplicationData, stringResourceManager)
        {
            // Reset is a plain RelayCommand because it only navigates; Unlock calls the server and
            // uses the network checking command.
            ResetCommand = new RelayCommand(_ => Reset());
            UnlockCommand = new CheckNetworkRelayCommand(
                this,
                networkChecker,
                Strings,
                _ =>
                {
                    Unlock();
                });
        }

        /// <summary>
        /// Gets the command object that is invoked when the user selects 'Reset'.
        /// </summary>
        public ICommand ResetCommand { get; private set; }

        /// <summary>
        /// Gets the command object that is invoked when the user selects 'Unlock'.
        /// </summary>
        public ICommand UnlockCommand  { get; private set; }

        /// <summary>
        /// Gets or sets if unlock is allowed.
        /// </summary>
        private bool _isUnlockAllowed;
        public bool IsUnlockAllowed
        {
            get
            {
                return _isUnlockAllowed;
            }
            set
            {
                // Notifies only on a real change and also raises CanUnlock, which depends on this
                // flag.
                if (value != _isUnlockAllowed)
                {
                    _isUnlockAllowed = value;
                    OnPropertyChanged("IsUnlockAllowed");
                    OnPropertyChanged("CanUnlock");
                }
            }
        }

        public override bool IsLoading
        {
            get
            {
                return base.IsLoading;
            }
            set
            {
                // Both button flags depend on loading, so both are raised whenever loading
                // changes.
                if (value != IsLoading)
                {
                    base.IsLoading = value;
                    OnPropertyChanged("CanUnlock");
                    OnPropertyChanged("CanReset");
                }
            }
        }

        /// <summary>
        /// Gets the header of the sub-page that de ViewModel represents.
        /// This should be shown on all pages that have subpages.
        /// </summary>
        public override string SubHeader
        {
            get
            {
                return Strings.UnlockHeader;
            }
        }

        public override void DisplayPage(int subPageIndex)
        {
            // This is the only place the flag is set, and it is set only to true. Unlocking needs
            // both the package permission and a locked account.
            if (ResetSession.PasswordResetPackage.AllowUsersToUnlockWithoutChangingPassword && ResetSession.PasswordResetPackage.IsUserLockedOut)
            {
                IsUnlockAllowed = true;
            }
        }

        public bool CanUnlock
        {
            get
            {
                return !IsLoading && IsUnlockAllowed;
            }
        }

        public bool CanReset
        {
            get
            {
                return !IsLoading;
            }
        }

        private void Reset()
        {
            // Uses the same mapping as the policy handlers; a setting matching none of these cases
            // navigates nowhere.
            switch (ResetSession.EffectivePasswordPolicy.RulesSetting)
            {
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

        private void Unlock()
        {
            try
            {
                // Sends the code and answers gathered on earlier pages; the result arrives in
                // UnlockUserCompleted.
                ResetClient.UnlockUser(GetCallingContext(), ResetSession.MobileVerificationCode, ResetSession.Answers.ToList(), ResetSession.SessionId, UnlockUserCompleted);
            }
            catch (Exception ex)
            {
                // A call that fails to start clears loading and shows a formatted error.
                IsLoading = false;
                ErrorMessage = ErrorHandler.FormatError("Failed to unlock user. Press home to start a new session.", ex);
            }
        }

        private void UnlockUserCompleted(AsyncResult asyncResult)
        {
            IsLoading = false;
            if (asyncResult.HasError)
            {
                HandleCommunicationError(asyncResult.Error);
                return;
            }

            Tracer.Log("Unlock completed, so delete session data");
            // The in-memory session is cleared and the saved copy is deleted, so a later start
            // does not resume the finished session.
            MobileApplicationData.ResetSession.Clear();
            MobileApplicationServices.SessionPersister.Delete();

            NavigationController.NavigateTo(ViewType.UnlockCompleted);
        }
    }
}
