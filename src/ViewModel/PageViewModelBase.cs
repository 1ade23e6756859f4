/*
 * Supplies the shared behaviour of page view models: navigation commands, a loading flag, an error
 * message, sub-header capitalisation and a network-error event. Each navigation command does
 * nothing while IsLoading is true. Otherwise it clears ErrorMessage before asking the shared
 * NavigationController to move, so a stale error does not follow the user to the next page.
 * Derived pages supply SubHeader and may override DisplayPage and the Show* flags that tell the
 * view which header buttons to offer.
 */
namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    using System;
    using System.Text;
    using System.Windows.Input;

    public abstract class PageViewModelBase : ViewModelBase, INetworkErrorHandler
    {
        private string _errorMessage;
        private bool _isLoading;
        public abstract string SubHeader { get; }

        protected PageViewModelBase(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager)
            : base(mobileApplicationServices, mobileApplicationData, stringResourceManager)
        {
            // The commands are created once here, and the private setters keep views bound to the
            // same instances.
            this.SettingsCommand = new RelayCommand(this.GoToSettings);
            this.HomeCommand = new RelayCommand(this.GoHome);
            this.BackCommand = new RelayCommand(this.GoBack);
            this.LogScreenCommand = new RelayCommand(this.GoToLogScreen);
        }

        private void GoBack(object o)
        {
            // A busy page ignores the command rather than disabling it, since no can-execute check
            // is given to its RelayCommand.
            if (this.IsLoading)
            {
                return;
            }

            this.ErrorMessage = string.Empty;
            this.NavigationController.MoveBack();
        }

        private void GoHome(object o)
        {
            if (this.IsLoading)
            {
                return;
            }

            this.ErrorMessage = string.Empty;
            this.NavigationController.MoveBackTo(ViewType.Introduction);
        }

        private void GoToSettings(object o)
        {
            if (this.IsLoading)
            {
                return;
            }

            this.ErrorMessage = string.Empty;
            this.NavigationController.NavigateTo(ViewType.Settings);
        }

        private void GoToLogScreen(object o)
        {
            Tracer.LogEntrance();

            if (!this.IsLoading)
            {
                this.ErrorMessage = string.Empty;
                this.NavigationController.NavigateTo(ViewType.LogScreen);
            }

            Tracer.LogExit();
        }

        public ICommand SettingsCommand { get; private set; }

        public ICommand LogScreenCommand { get; private set; }

        public ICommand HomeCommand { get; private set; }

        public ICommand BackCommand { get; private set; }

        public virtual bool HasHeader
        {
            get { return true; }
        }

        public virtual bool ShowHomeCommand
        {
            get { return true; }
        }

        public virtual bool ShowSettingsCommand
        {
            get { return true; }
        }

        /// <summary>
        /// Only the log-screen button is off by default, and SettingsViewModel overrides this to
        /// true.
        /// </summary>
        public virtual bool ShowLogScreenCommand
        {
            get { return false; }
        }

        /// <summary>
        /// Hook called with a sub-page index. The base does nothing, and ResetViewModelBase and
        /// SettingsViewModel use it to rebuild their state.
        /// </summary>
        public virtual void DisplayPage(int subPageIndex)
        {
        }

        public virtual bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                // This setter and the ErrorMessage setter raise PropertyChanged only when the
                // value really changes, so repeated assignments do not refresh bound views.
                if (value != _isLoading)
                {
                    _isLoading = value;
                    this.OnPropertyChanged("IsLoading");
                }
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                if (value != _errorMessage)
                {
                    _errorMessage = value;
                    this.OnPropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// Has no setter. ViewModelBase.OnPropertyChanged raises this property's change whenever a
        /// SubHeader change is raised.
        /// </summary>
        public string CapitalizedSubHeader
        {
            get { return FirstCharacterToUpperCaseInEachWord(this.SubHeader); }
        }

        /// <summary>
        /// Ends the loading state, then turns the exception into the text shown to the user through
        /// ErrorHandler.
        /// </summary>
        protected void HandleCommunicationError(Exception exception)
        {
            this.IsLoading = false;
            this.ErrorMessage = this.ErrorHandler.GetErrorMessage(exception);
        }

        /// <summary>
        /// Splits on single spaces, upper-cases the first character of each word with the current
        /// culture and rejoins the words with one space. For example "reset your password" becomes
        /// "Reset Your Password", and the space appended after the last word is cut off below.
        /// </summary>
        public string FirstCharacterToUpperCaseInEachWord(string input)
        {
            string[] splitted = input.Split(' ');
            var sb = new StringBuilder();
            foreach (var str in splitted)
            {
                sb.Append(str.Substring(0, 1).ToUpper() + str.Substring(1) + " ");
            }

            string capitalizedString = sb.ToString();

            //remove the extra space at the end
            return capitalizedString.Substring(0, capitalizedString.Length - 1);
        }

        public string CapitalizeFirstLetter(string value)
        {
            // Null and empty are returned unchanged, unlike FirstCharacterToUpperCaseInEachWord.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return value.Substring(0, 1).ToUpper() + value.Substring(1);
        }

        public event EventHandler NetworkError;

        /// <summary>
        /// Copies the event to a local first, so a subscriber removed between the null check and
        /// the call cannot cause a NullReferenceException.
        /// </summary>
        public void InvokeNetworkError()
        {
            EventHandler networkError = this.NetworkError;
            if (networkError != null)
            {
                networkError(this, EventArgs.Empty);
            }
        }
    }
}
