/*
 * Drives page navigation through the reset flow. Each view type gets one page view model,
 * registered at construction. NavigateTo pushes the current frame onto a back stack kept in the
 * reset session, records the new frame and saves the session. It then has the view model and the
 * platform navigator show the page. MoveBack pops a frame and shows it without pushing, and
 * GoToFirstPage and MoveBackTo discard history. Because the stack and current view live in
 * ResetSession, StartNavigation can resume a saved session where the user left off.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Caltafen.uReset.Mobile.Reset.Tools;
    using Caltafen.uReset.Mobile.Reset.ViewModel;

    #endregion

    public class NavigationController
    {
        /// <summary>
        /// Shared app data. Its ResetSession holds the back stack and the current view.
        /// </summary>
        private readonly MobileApplicationData _data;
        private const ViewType FirstPage = ViewType.Introduction;

        public INavigator Navigator { get; set; }
        /// <summary>
        /// One view model per ViewType. RegisterView uses Add, so registering a type twice throws.
        /// </summary>
        private readonly Dictionary<ViewType, PageViewModelBase> _views
            = new Dictionary<ViewType, PageViewModelBase>();

        public NavigationController(INavigator navigator, MobileApplicationServices services, MobileApplicationData data, StringResourceManager strings, IBrowserLauncher browserLauncher, IAssemblyInformationProvider assemblyInformationProvider, string textPrefix, bool usePasswordConfirmation, INetworkChecker networkChecker, IWebClientHelper webClientHelper, IClipboardHelper clipboardHelper)
        {
            Navigator = navigator;
            _data = data;

            RegisterView(ViewType.Introduction,
                    new IntroductionViewModel(services, data, strings, assemblyInformationProvider, networkChecker, webClientHelper, browserLauncher));
            RegisterView(ViewType.InitialConfiguration,
                    new InitialConfigurationViewModel(services, data, strings, networkChecker, webClientHelper, browserLauncher));
            RegisterView(ViewType.Login, new LoginViewModel(services, data, strings, networkChecker, webClientHelper));
            RegisterView(ViewType.ValidationCode, new MobileVerificationCodeViewModel(services, data, strings, textPrefix, networkChecker));
            RegisterView(ViewType.Questions, new QuestionsViewModel(services, data, strings, networkChecker));
            RegisterView(ViewType.ResetOrUnlock, new ResetUnlockViewModel(services, data, strings, networkChecker));
            RegisterView(ViewType.PassphraseOrRules, new PassphraseOrRulesViewModel(services, data, strings));
            RegisterView(ViewType.ResetWithRules,
                    new ResetWithRulesViewModel(services, data, strings, networkChecker, usePasswordConfirmation));
            RegisterView(ViewType.ResetWithPassphrase,
                    new ResetWithPassphraseViewModel(services, data, strings, networkChecker, usePasswordConfirmation));
            RegisterView(ViewType.ResetCompleted, new ResetCompleteViewModel(services, data, strings));
            RegisterView(ViewType.UnlockCompleted, new UnlockCompleteViewModel(services, data, strings));
            RegisterView(ViewType.Settings,
                    new SettingsViewModel(services, data, strings, browserLauncher, assemblyInformationProvider,
                        networkChecker, webClientHelper));
            RegisterView(ViewType.LogScreen, new LogScreenViewModel(services, data, strings, clipboardHelper));

            // Restores the current frame from a saved session, so properties such as IsOnLastPage
            // reflect it before StartNavigation runs.
            if (_data.ResetSession.BackStack.Count > 0)
            {
                Tracer.Log("Number of elements in the backstack: '{0}'", _data.ResetSession.BackStack.Count);
                CurrentStackFrame = new StackFrame(_data.ResetSession.CurrentView, _data.ResetSession.CurrentSubViewIndex);
            }
        }

        /// <summary>
        /// Returns the session's own stack, so every push, pop and clear here changes session data.
        /// </summary>
        public Stack<StackFrame> BackStack
        {
            get
            {
                return _data.ResetSession.BackStack;
            }
        }

        public StackFrame CurrentStackFrame { get; private set; }

        public bool CanMoveBack
        {
            get
            {
                return BackStack.Count > 0;
            }
        }

        public bool IsOnLastPage
        {
            get
            {
                // A null frame, before any navigation, counts as neither the first nor the last
                // page.
                return CurrentStackFrame != null &&
                       (CurrentStackFrame.View == ViewType.ResetCompleted ||
                        CurrentStackFrame.View == ViewType.UnlockCompleted);
            }
        }

        public bool IsOnFirstPage
        {
            get { return CurrentStackFrame != null && CurrentStackFrame.View == ViewType.Introduction; }
        }

        private bool ActiveSessionExists()
        {
            Tracer.LogEntrance();

            // A session counts as active once the reset package is present.
            return Tracer.LogExit(_data.ResetSession.PasswordResetPackage != null);
        }

        public void StartNavigation()
        {
            Tracer.LogEntrance();

            // With restored history, the current frame is the page about to be reopened. Clearing
            // it stops NavigateTo from pushing it on top of the stack a second time.
            if (BackStack != null && BackStack.Count > 0)
            {
                Tracer.Log("Setting CurrentStackFrame to null so it wont be a duplication in backstack");
                CurrentStackFrame = null;
            }

            // An active session resumes at its saved view and sub-index. Otherwise history is
            // wiped and the introduction shows.
            if (ActiveSessionExists())
            {
                NavigateTo(_data.ResetSession.CurrentView, _data.ResetSession.CurrentSubViewIndex);
            }
            else
            {
                GoToFirstPage();
            }

            Tracer.LogExit();
        }

        private void RegisterView(ViewType viewType, PageViewModelBase vm)
        {
            _views.Add(viewType, vm);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a view type that was never registered.
        /// </summary>
        public PageViewModelBase GetVM(ViewType viewType)
        {
            return _views[viewType];
        }

        public void NavigateTo(ViewType nextView, int subIndex, bool movingBack = false)
        {
            Tracer.LogEntrance(nextView, subIndex);

            // Move current view to backstack
            if (CurrentStackFrame != null)
            {
                // A null current frame, as after GoToFirstPage or MoveBackTo, means nothing is
                // pushed.
                BackStack.Push(CurrentStackFrame);
            }

            CurrentStackFrame = new StackFrame(nextView, subIndex);

            // The session is updated before the page shows, so the stored view matches the page
            // being displayed.
            UpdateAndSaveSession();
            GetVM(nextView).DisplayPage(subIndex);
            // movingBack only changes what the navigator is told. The back stack was pushed above
            // either way.
            Navigator.DisplayPage(nextView, movingBack);

            Tracer.LogExit();
        }

        public void NavigateTo(ViewType nextView)
        {
            NavigateTo(nextView, 0);
        }

        [SuppressMessage("Microsoft.Design", "CA1031", Justification = "Unexpected errors will be handled by framework and displayed to user to report in support ticket")]
        public void MoveBack()
        {
            Tracer.LogEntrance();
            try
            {
                // From a completion page, Back restarts at the introduction instead of returning
                // into the finished operation.
                if (IsOnLastPage)
                {
                    // If we are on the last page we will go to the first page, since we dont want to re-run ex password reset
                    Tracer.Log("Is on last page, so moving to first page");
                    GoToFirstPage();
                }
                else if (CanMoveBack)
                {
                    // The popped frame replaces the current one, which is discarded. Calling
                    // NavigateTo instead would push the current frame and undo the back step.
                    var newPageStackFrame = BackStack.Pop();
                    // Manually going back, since we did not go to this page, we cannot run NavigateTo!

                    CurrentStackFrame = newPageStackFrame;

                    UpdateAndSaveSession();
                    GetVM(newPageStackFrame.View).DisplayPage(newPageStackFrame.SubIndex);
                    Navigator.DisplayPage(newPageStackFrame.View, true); // Last argument must be true (moving back) since we are calling this manually
                }
                else
                {
                    Tracer.Log("Back stack is empty, so not moving back");
                }
            }
            finally
            {
                Tracer.LogExit();
            }
        }

        public void GoToFirstPage()
        {
            Tracer.LogEntrance();

            // With both history and the current frame cleared, the introduction ends up shown with
            // an empty stack.
            ClearBackStack();
            CurrentStackFrame = null;

            NavigateTo(FirstPage);

            Tracer.LogExit();
        }

        public void ClearBackStack()
        {
            BackStack.Clear();
        }

        private void UpdateAndSaveSession()
        {
            // Reads the session through MobileApplicationData.Instance rather than the injected
            // _data.
            ResetSession session = MobileApplicationData.Instance.ResetSession;

            session.CurrentView = CurrentStackFrame.View;
            session.CurrentSubViewIndex = CurrentStackFrame.SubIndex;

            // Only write to disk if we have a valid SessionId. We have a valid SessionId when we have retreived the password reset package (GetPasswordResetPackage),
            // since we assign it a value in the .Package property
            if (!String.IsNullOrEmpty(session.SessionId))
            {
                // The timestamp is refreshed only when the session is actually saved.
                session.LastSessionTimeStamp = DateTime.Now;
                MobileApplicationServices.Instance.SessionPersister.Save(session);
            }
        }

        /// <summary>
        /// Clears the platform navigator's history, which is separate from BackStack.
        /// </summary>
        public void ClearNativeBackStack()
        {
            Navigator.ClearBackStack();
        }

        /// <summary>
        /// Pops frames until one for page is popped or the stack is empty. The matching frame is
        /// discarded and re-created with sub-index 0 by NavigateTo, which also saves the session.
        /// If page is absent, the whole stack is emptied and page is still shown. Example: stack
        /// Introduction, Login, Questions with ResetOrUnlock current; MoveBackTo(Login) pops
        /// Questions, then Login, leaving Introduction.
        /// </summary>
        public void MoveBackTo(ViewType page)
        {
            CurrentStackFrame = null;
            while (CanMoveBack && BackStack.Pop().View != page) ;            
            NavigateTo(page, 0, true);
            ClearNativeBackStack();
        }
    }
}
