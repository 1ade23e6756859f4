namespace Caltafen.uReset.Mobile.Reset.ViewModel {
    using System;
    using System.Windows.Input;

    #pragma warning disable 0618

    public class InitialConfigurationViewModel : PageWithCommandViewModelBase {
        private readonly IWebClientHelper _webClientHelper;
        private readonly IBrowserLauncher _browserLauncher;

        public InitialConfigurationViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager, INetworkChecker networkChecker, IWebClientHelper webClientHelper, IBrowserLauncher browserLauncher) : base(mobileApplicationServices, mobileApplicationData, stringResourceManager) {
            _webClientHelper = webClientHelper;
            _browserLauncher = browserLauncher;
            // The lambda forwards the command parameter to Apply.
            this.ApplyCommand = new CheckNetworkRelayCommand(this, networkChecker, this.Strings, o => this.Apply(o));
        }

        public EmailConfigurationViewModel EmailConfiguration { get; set; }

        public ICommand ApplyCommand { get; private set; }

        public override bool ShowSettingsCommand {
            get {
                return false;
            }
        }

        public override bool ShowLogScreenCommand {
            get {
                return true;
            }
        }

        public override string SubHeader { get { return Strings.InitialConfigurationHeader; } }

        public string UserEmailAddress {
            get {
                // Empty until DisplayPage has created EmailConfiguration.
                return this.EmailConfiguration == null ? string.Empty : this.EmailConfiguration.EmailOrUrl;
            }

            set {
                if (this.EmailConfiguration != null) {
                    this.EmailConfiguration.EmailOrUrl = value;
                }

                // Raised even when there is no EmailConfiguration to hold the value, in which case
                // the value is dropped.
                OnPropertyChanged("CanExecute");
            }
        }

        public override void DisplayPage(int subIndex) {
            // Each call replaces the child view model, dropping text typed earlier and any lookup
            // it was tracking.
            this.EmailConfiguration = new EmailConfigurationViewModel(this.MobileApplicationServices, this.MobileApplicationData, StringResourceManager.Instance, _webClientHelper, this.MobileApplicationData.ApplicationSettings.EmailOrUrl);
        }

        public override bool CanExecute {
            get {
                return !IsLoading && !string.IsNullOrEmpty(this.UserEmailAddress);
            }
        }

        private void Apply(object context) {
            Tracer.LogEntrance();

            // Every exit clears IsLoading: this path directly, the others through the three
            // continuations.
            if (string.IsNullOrEmpty(this.EmailConfiguration.EmailOrUrl)) {
                IsLoading = false;
                Tracer.LogExit();
                return;
            }

            // Clears the previous error before a new attempt, so a stale message does not stay
            // visible while the lookup runs.
            this.ErrorMessage = string.Empty;
            this.EmailConfiguration.Apply(this.EmailConfigurationSucceeded, this.EmailConfigurationFailed, this.EmailConfigurationCanceled);

            Tracer.LogExit();
        }

        private void EmailConfigurationSucceeded() {
            IsLoading = false;
            // IsLoading is cleared before the switch, so an unsupported version such as NotSet
            // throws with the page already idle; new Uri throws if the stored backend URL is not
            // an absolute URI.
            switch (ResetSession.BackendVersion) {
                case CaltafenBackendVersion.SPR:
                    NavigationController.NavigateTo(ViewType.Login);
                    break;
                case CaltafenBackendVersion.UReset:
                    var url = new Uri(ResetSession.UResetBackendUrl);
                    _browserLauncher.LaunchBrowser(url);
                    break;
                default:
                    throw new Exception("Not supported backend version");
            }
        }

        private void EmailConfigurationFailed(string errorMessage) {
            IsLoading = false;
            this.ErrorMessage = errorMessage;
        }

        private void EmailConfigurationCanceled()
        {
            IsLoading = false;
        }

        public bool CancelEmailConfiguration()
        {
            // Returns false when no lookup has been started; EmailConfiguration must already
            // exist.
            return EmailConfiguration.Cancel();
        }
    }
}
