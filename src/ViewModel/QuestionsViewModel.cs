/*
 * Drives the secret question pages, with one sub-page per question index taken from the navigation
 * stack frame. Answers are read from and written to ResetSession.Answers at that index. The send
 * command posts every answer collected so far: for each question but the last it fetches the next
 * question and navigates to it, and after the last it fetches the password policy and routes to
 * the unlock choice or a reset page. Wrong answer errors increment ResetSession.WrongAnswerCount
 * before the usual error handling. Displaying a page loads its question and saved answer and
 * persists the session.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    /// <summary>
    /// Represents a view that prompts the user for a secrete question.
    /// </summary>
    /// <remarks>
    /// A new instance of this type is created for each view/index.
    /// </remarks>
    public class QuestionsViewModel : PageWithCommandViewModelBase
    {
        public QuestionsViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager, INetworkChecker networkChecker)
            : base(mobileApplicationServices, mobileApplicationData, stringResourceManager)
        {
            SendAnswerToServerCommand = new CheckNetworkRelayCommand(
                this,
                networkChecker,
                Strings,
                _ =>
                {
                    SendAnswerToServer();
                });
        }

        /// <summary>
        /// Gets the command object that is invoked when the user sends the answer 
        /// to the current question.
        /// </summary>
        public ICommand SendAnswerToServerCommand { get; private set; }

        private string _currentQuestion;
        /// <summary>
        /// Provides access to the current question.
        /// </summary>
        public string CurrentQuestion
        {
            get
            {
                return _currentQuestion;
            }
            set
            {
                _currentQuestion = value;
                OnPropertyChanged("CurrentQuestion");
            }
        }
        
        /// <summary>
        /// Every index-based member depends on the current stack frame. A page opened with sub
        /// index 2 reads Questions[2] and Answers[2].
        /// </summary>
        private int CurrentQuestionIndex
        {
            get
            {
                return NavigationController.CurrentStackFrame.SubIndex;
            }
        }

        /// <summary>
        /// Provides access to the current answer.
        /// </summary>
        public string CurrentAnswer
        {
            get
            {
                return ResetSession.Answers[CurrentQuestionIndex];
            }

            set
            {
                if (NavigationController.CurrentStackFrame.View != ViewType.Questions)
                {
                    // Work around for QuestionViewModel does not get unsubscribe from QuestionControl 
                    // when it has been changed to other view model.
                    return;
                }

                // Keeping answers in the session preserves them when the user moves between
                // question pages.
                ResetSession.Answers[CurrentQuestionIndex] = value;
                OnPropertyChanged("CurrentAnswer");
                OnPropertyChanged("CanExecute");
            }
        }

        public bool ShowAnswer
        {
            get
            {
                // The show-characters flag lives in the session, so it is shared by all question
                // pages.
                return ResetSession.ShowCharactersInAnswerField;
            }
            set
            {
                if (value != ResetSession.ShowCharactersInAnswerField)
                {
                    ResetSession.ShowCharactersInAnswerField = value;
                    OnPropertyChanged("ShowAnswer");
                    // HideAnswer is derived from the same flag, so both notifications are raised.
                    OnPropertyChanged("HideAnswer");
                }
            }
        }

        public bool HideAnswer
        {
            get
            {
                return !ResetSession.ShowCharactersInAnswerField;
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
                // Example: index 0 with three questions formats the header with 1 and 3.
                return String.Format(Strings.QuestionsHeader, CurrentQuestionIndex + 1, ResetSession.PasswordResetPackage.NumberOfQuestions);
            }
        }

        /// <summary>
        /// Raised only through InvokeLeavingQuestion; this class itself never calls it.
        /// </summary>
        public event EventHandler LeavingQuestion;

        /// <summary>
        /// Raised only through InvokeEnterQuestion.
        /// </summary>
        public event EventHandler EnterQuestion;
       
        /// <summary>
        /// Navigate to the settings page
        /// </summary>
        private void GoToSettings()
        {
            NavigationController.NavigateTo(ViewType.Settings);
        }

        private void SendAnswerToServer()
        {
            var answer = CurrentAnswer;
            // An empty answer ends the attempt without a server call.
            if (String.IsNullOrEmpty(answer))
            {
                IsLoading = false;
                return;
            }
            ErrorMessage = String.Empty;
            ResetSession.Answers[CurrentQuestionIndex] = answer;

            try
            {
                // The verification code saved earlier in the session is sent with every request.
                string parsedCode = ResetSession.MobileVerificationCode;
                // Example with three questions: indexes 0 and 1 fetch the next question, and index
                // 2 requests the policy.
                if (IsLastQuestion)
                {
                    ResetClient.GetPasswordPolicy(GetCallingContext(), parsedCode, ResetSession.Answers.ToList(), ResetSession.SessionId, GetPasswordPolicyCompleted);
                }
                else
                {
                    // The full answer list is sent each time, together with the index of the
                    // question wanted next.
                    ResetClient.GetQuestion(GetCallingContext(), ResetSession.Answers.ToList(), parsedCode, CurrentQuestionIndex + 1, ResetSession.SessionId, GetQuestionCompleted);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// True when the user can press the 'Next page' button
        /// </summary>
        public override bool CanExecute
        {
            get
            {
                return !IsLoading && !string.IsNullOrEmpty(CurrentAnswer);
            }
        }

        private bool IsLastQuestion
        {
            get
            {
                // Example: with three questions, only index 2 counts as the last one.
                return CurrentQuestionIndex == ResetSession.PasswordResetPackage.NumberOfQuestions - 1; 
            }
        }

        private void GetQuestionCompleted(AsyncResult<string> result)
        {
            try
            {
                IsLoading = false;
                if (result.HasError)
                {
                    // Wrong answers are counted before the error is handled.
                    if (ErrorHandler.IsWrongAnswerException(result.Error))
                    {
                        ResetSession.WrongAnswerCount++;
                    }
                    HandleCommunicationError(result.Error);
                    return;
                }

                // The next index is computed from the current frame before navigation replaces it.
                var index = CurrentQuestionIndex + 1;
                ResetSession.Questions[index] = result.Result;
                NavigationController.NavigateTo(ViewType.Questions, index);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void DisplayPage(int subPageIndex)
        {
            DisplayQuestion(subPageIndex);
        }

        private void DisplayQuestion(int index)
        {
            // With three questions the valid indexes are 0 to 2, so index 3 shows an error and the
            // page is left unchanged.
            if (index < 0 || index > ResetSession.PasswordResetPackage.NumberOfQuestions - 1)
            {
                ErrorMessage = "Invalid question index";
                return;
            }

            ErrorMessage = String.Empty;
            CurrentQuestion = ResetSession.Questions[index];
            // Goes through the setter, which stores the same value again and raises CanExecute.
            CurrentAnswer = ResetSession.Answers[index];
            
            // The session is timestamped and saved each time a question is displayed.
            ResetSession.LastSessionTimeStamp = DateTime.Now;
            MobileApplicationServices.SessionPersister.Save(Caltafen.uReset.Mobile.Reset.MobileApplicationData.Instance.ResetSession);

            // The header depends on the index, so it is refreshed after every display.
            OnPropertyChanged("SubHeader");
        }

        private void GetPasswordPolicyCompleted(AsyncResult<EffectivePasswordPolicy> asyncResult)
        {
            IsLoading = false;
            if (asyncResult.HasError)
            {
                if (ErrorHandler.IsWrongAnswerException(asyncResult.Error))
                {
                    ResetSession.WrongAnswerCount++;
                }
                HandleCommunicationError(asyncResult.Error);
                return;
            }
            
            ResetSession.EffectivePasswordPolicy = asyncResult.Result;
            // Routes the same way as the policy handler in MobileVerificationCodeViewModel: the
            // unlock choice first, then a page chosen by the rules setting.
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

        public void InvokeLeavingQuestion()
        {
            // Copying the handler before the null check means a handler removed in between is not
            // called as null.
            EventHandler handler = LeavingQuestion;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public void InvokeEnterQuestion()
        {
            EventHandler handler = EnterQuestion;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
