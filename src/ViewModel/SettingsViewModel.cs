/*
 * Backs the settings page, where the user enters the e-mail address or URL used to find the reset
 * server and can open the product home page. DisplayPage builds a fresh
 * EmailConfigurationViewModel seeded from the saved EmailOrUrl. Apply and CancelEmailConfiguration
 * dereference that object without a null check, so DisplayPage has to run before them. Apply hands
 * three callbacks to EmailConfiguration.Apply, each outcome clears IsLoading, and on success the
 * page routes by the backend kind the session now holds.
 */
namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    using System;
    using System.Reflection;
    using System.Windows.Input;

    public class SettingsViewModel : PageWithCommandViewModelBase
    {
        private readonly IAssemblyInformationProvider _assemblyInformationProvider;
        private readonly IWebClientHelper _webClientHelper;

        private readonly IBrowserLauncher _browserLauncher;

        public SettingsViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager, IBrowserLauncher browserLauncher, IAssemblyInformationProvider assemblyInformationProvider, INetworkChecker networkChecker, IWebClientHelper webClientHelper)
            : base(mobileApplicationServices, mobileApplicationData, stringResourceManager)
        {
            _browserLauncher = browserLauncher;
            _assemblyInformationProvider = assemblyInformationProvider;
            _webClientHelper = webClientHelper;

            this.ApplyCommand = new CheckNetworkRelayCommand(this, networkChecker, this.Strings, this.Apply);
            // Cancel is disabled while the settings still require an e-mail address, so the page
            // cannot be left before one is configured.
            this.CancelCommand = new RelayCommand(this.Cancel, (o) => !this.ApplicationSettings.UserEmailAddressNeedsToBeConfigured);

            this.OpenHomePageCommand = new RelayCommand((o) =>
            {
                this.OpenHomePage();
                return;
            });
        }

        public ICommand OpenHomePageCommand { get; private set; }

        public EmailConfigurationViewModel EmailConfiguration { get; set; }

        public ICommand ApplyCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public string UserEmailAddress
        {
            get
            {
                if (this.EmailConfiguration != null)
                {
                    return this.EmailConfiguration.EmailOrUrl;
                }

                return string.Empty;
            }

            set
            {
                // Without a configuration object the value is dropped. CanExecute is still raised,
                // so the view re-reads it and finds an empty address.
                if (this.EmailConfiguration == null)
                {
                    this.OnPropertyChanged("CanExecute");
                    return;
                }

                if (!string.Equals(this.EmailConfiguration.EmailOrUrl, value))
                {
                    this.EmailConfiguration.EmailOrUrl = value;
                    this.OnPropertyChanged("CanExecute");
                }
            }
        }

        /// <summary>
        /// Enabled only when the page is not loading and an address has been entered. An empty or
        /// missing configuration disables Apply.
        /// </summary>
        public override bool CanExecute
        {
            get { return !this.IsLoading && !string.IsNullOrEmpty(this.UserEmailAddress); }
        }

        public override string SubHeader
        {
            get { return this.Strings.SettingsHeader; }
        }

        public string VersionNumber
        {
            // Reads the version of the assembly this code is compiled into. With the Android
            // provider, an unreadable file version shows as 0.0.
            get { return string.Format(this.Strings.SettingsVersionText, _assemblyInformationProvider.GetVersion(Assembly.GetExecutingAssembly())); }
        }

        public override void DisplayPage(int subIndex)
        {
            this.EmailConfiguration = new EmailConfigurationViewModel(this.MobileApplicationServices, this.MobileApplicationData, StringResourceManager.Instance, _webClientHelper, this.MobileApplicationData.ApplicationSettings.EmailOrUrl);
        }

        private void OpenHomePage()
        {
            _browserLauncher.LaunchBrowser(new Uri(this.Strings.WebAddressUrl));
        }

        /// <summary>
        /// Runs through CheckNetworkRelayCommand, which receives this view model and the network
        /// checker before Apply is invoked.
        /// </summary>
        private void Apply(object context)
        {
            Tracer.LogEntrance();
            this.ErrorMessage = String.Empty;

            // Empty input stops here, with IsLoading cleared and no message set.
            if (String.IsNullOrEmpty(this.EmailConfiguration.EmailOrUrl))
            {
                this.IsLoading = false;
                Tracer.LogExit();
                return;
            }

            this.EmailConfiguration.Apply(this.EmailConfigurationSucceeded, this.EmailConfigurationFailed, this.EmailConfigurationCanceled);
            Tracer.LogExit();
        }

        public override bool ShowSettingsCommand
        {
            get { return false; }
        }

        public override bool ShowLogScreenCommand
        {
            get { return true; }
        }

        private void EmailConfigurationSucceeded()
        {
            this.IsLoading = false;
            // Routes on the backend kind in the session: SPR moves to the login page, UReset opens
            // the stored backend URL in the browser, and any other value throws.
            switch (this.MobileApplicationData.ResetSession.BackendVersion)
            {
                case CaltafenBackendVersion.SPR:
                    this.NavigationController.NavigateTo(ViewType.Login);
                    break;
                case CaltafenBackendVersion.UReset:
                    var backendUrl = this.MobileApplicationData.ResetSession.UResetBackendUrl;
                    _browserLauncher.LaunchBrowser(new Uri(backendUrl));
                    break;
                default:
                    throw new Exception("Should not endup here.");
            }
        }

        private void EmailConfigurationFailed(string errorMessage)
        {
            this.IsLoading = false;
            this.ErrorMessage = errorMessage;
        }

        private void EmailConfigurationCanceled()
        {
            this.IsLoading = false;
        }

        public bool CancelEmailConfiguration()
        {
            return this.EmailConfiguration.Cancel();
        }

        /// <summary>
        /// Goes back when the navigation stack allows it, and otherwise goes to the first page.
        /// </summary>
        private void Cancel(object context)
        {
            Tracer.LogEntrance();

            if (this.NavigationController.CanMoveBack)
            {
                this.NavigationController.MoveBack();
            }
            else
            {
                this.NavigationController.GoToFirstPage();
            }

            Tracer.LogExit();
        }
    }
}
