/*
 * Start page whose ApplyCommand, guarded by CheckNetworkRelayCommand, runs Initialize. When the
 * user's email is configured but ResetSession lacks a server or backend version, Initialize first
 * resolves the server with ServerResolverVMHelper and continues in ServerNameFound; otherwise it
 * goes straight to MoveNext. MoveNext sends an unconfigured app to the initial configuration page.
 * Otherwise it picks the next step from the backend version: the login view for SPR, or the
 * browser at the uReset URL. Lookup errors and cancellation leave the user on this page with
 * IsLoading cleared.
 */
namespace Caltafen.uReset.Mobile.Reset.ViewModel {
    using System;
    using System.Reflection;
    using System.Windows.Input;

    public class IntroductionViewModel : PageWithCommandViewModelBase {
        private readonly IAssemblyInformationProvider _versionProvider;
        private readonly IWebClientHelper _webClientHelper;
        private readonly IBrowserLauncher _browserLauncher;
        private string _appVersion;
        private ServerResolverVMHelper _serverResolver;

        public IntroductionViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager, IAssemblyInformationProvider versionProvider, INetworkChecker networkChecker, IWebClientHelper webClientHelper, IBrowserLauncher browserLauncher) : base(mobileApplicationServices, mobileApplicationData, stringResourceManager) {
            _versionProvider = versionProvider;
            _webClientHelper = webClientHelper;
            _browserLauncher = browserLauncher;
            this.ApplyCommand = new CheckNetworkRelayCommand(this, networkChecker, this.Strings, this.Initialize);
        }

        /// <summary>
        /// Read from the version provider on first access and cached for later reads.
        /// </summary>
        public string AppVersion { get { return _appVersion ?? (_appVersion = _versionProvider.GetVersion(Assembly.GetExecutingAssembly()).ToString()); } }

        public string IntroductionText { get { return Strings.IntroductionText; } }

        public override bool HasHeader {
            get {
                return true;
            }
        }

        public override bool ShowHomeCommand {
            get {
                return false;
            }
        }

        public override bool ShowSettingsCommand {
            get {
                return true;
            }
        }

        public override string SubHeader { get { return Strings.IntroductionHeader; } }

        public ICommand ApplyCommand { get; private set; }

        public override bool CanExecute {
            get {
                return !IsLoading;
            }
        }

        private void Initialize(object o) {
            // Traces the session state when no server has been set yet; it does not change the
            // flow.
            if (this.ResetSession.Server == null) {
                Tracer.Log("Reset Session: Server {0}, Backend Version {1}.", ResetSession.Server, ResetSession.BackendVersion);
            }

            // For example, with the email configured, Server set and BackendVersion still NotSet,
            // ResetSessionExist is false and the server is looked up again.
            if (!this.ApplicationSettings.UserEmailAddressNeedsToBeConfigured && !ResetSessionExist()) {
                Tracer.Log("SPR is configured for email address, but session is empty.");

                // Returns here; MoveNext runs later from ServerNameFound, and failures go to
                // DisplayServerLookupError instead.
                _serverResolver = ServerResolverVMHelper.FindServer(this.ApplicationSettings.EmailOrUrl, this.ServerNameFound, this.DisplayServerLookupError, this.CancelContinuation, this.MobileApplicationServices, this.MobileApplicationData);
                return;
            }

            MoveNext();

        }

        private bool ResetSessionExist()
        {
            // A session counts only when it has both a server and a known backend version.
            return ResetSession.Server != null && ResetSession.BackendVersion != CaltafenBackendVersion.NotSet;
        }

        private void ServerNameFound(SprServer server) {
            // Stored before MoveNext, which reads the session to choose where to go.
            ResetSession.Server = server;
            MoveNext();
        }

        private void CancelContinuation() {
            IsLoading = false;
            // The null check covers a cancel that arrives before FindServer has returned its
            // helper.
            _serverResolver?.Cancel();
        }

        private void DisplayServerLookupError(string errorMessage) {
            IsLoading = false;
            this.ErrorMessage = errorMessage;
        }

        private void MoveNext() {
            Tracer.LogEntrance();
            // Cleared before navigating, so the page is idle even if the switch below throws.
            IsLoading = false;
            // An unconfigured app always goes to the configuration page, whatever the session
            // holds.
            if (this.ApplicationSettings.UserEmailAddressNeedsToBeConfigured) {
                Tracer.Log(string.Format("Application needs to be configured, navigate to '{0}'.", ViewType.InitialConfiguration));
                this.NavigationController.NavigateTo(ViewType.InitialConfiguration);
            }
            else {
                Tracer.Log(string.Format("Backend version: '{0}'",ResetSession.BackendVersion));
                // Only SPR and UReset are handled; any other value, including NotSet, throws.
                switch (ResetSession.BackendVersion) {
                    case CaltafenBackendVersion.SPR:
                        NavigationController.NavigateTo(ViewType.Login);
                        break;
                    case CaltafenBackendVersion.UReset:
                        // new Uri throws if the session's backend URL is not an absolute URI.
                        var url = new Uri(ResetSession.UResetBackendUrl);
                        _browserLauncher.LaunchBrowser(url);
                        break;
                    default:
                        throw new Exception("Not supported backend version");
                }
            }
            Tracer.LogExit();
        }
    }
}
