/*
 * Holds the email address or URL typed on the configuration page, and through Apply starts a
 * server lookup with ServerResolverVMHelper.FindServer. The error and cancel continuations go to
 * the helper, while the success continuation is stored and run by ServerFound when the helper
 * reports a server. Errors thrown while starting the lookup are turned into a message for the
 * error continuation. Cancel forwards to the helper created by the latest Apply.
 */
namespace Caltafen.uReset.Mobile.Reset.ViewModel {
    using System;

    public class EmailConfigurationViewModel : ViewModelBase {
        private readonly IWebClientHelper _webClientHelper;
        private Action<string> _errorContinuation;
        private ServerResolverVMHelper _serverResolverHelper;
        private Action _successContinuation;
        private string _emailOrUrl;

        public EmailConfigurationViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager, IWebClientHelper webClientHelper,
            string emailOrUrl) : base(mobileApplicationServices, mobileApplicationData, stringResourceManager) {
            _webClientHelper = webClientHelper;
            this.EmailOrUrl = emailOrUrl;
        }

        public string UserEmailAddressCaption { get { return Strings.UserEmailAddressCaption; } }

        public string EmailOrUrl {
            // Never returns null, so callers can treat null and empty the same.
            get { return _emailOrUrl ?? string.Empty; }
            set {
                // Raises a change only when the stored value differs; setting "" over null still
                // raises, although the getter returned "" both times.
                if (value != _emailOrUrl) {
                    _emailOrUrl = value; OnPropertyChanged("EmailOrUrl");
                }
            }
        }

        public void Apply(Action successContinuation, Action<string> errorContinuation, Action cancelContinuation) {
            Tracer.LogEntrance();
            // Empty input returns without calling any continuation, so the caller must clear its
            // own busy state.
            if (string.IsNullOrEmpty(EmailOrUrl)) {
                Tracer.LogExit();
                return;
            }

            // Stored before the lookup starts so that ServerFound can reach the success
            // continuation whenever the helper reports a server.
            _successContinuation = successContinuation;
            _errorContinuation = errorContinuation;

            try {
                _serverResolverHelper = ServerResolverVMHelper.FindServer(this.EmailOrUrl, this.ServerFound, _errorContinuation, cancelContinuation, this.MobileApplicationServices, this.MobileApplicationData);
            }
            catch (Exception e) {
                Tracer.Log(e);
                // Start-up failures are not rethrown. ErrorHandler turns them into a message for
                // the error continuation, and the helper field keeps its earlier value.
                _errorContinuation(this.ErrorHandler.GetErrorMessage(e));
            }

            Tracer.LogExit();
        }

        public bool Cancel() {
            // False when no lookup has been started.
            return _serverResolverHelper != null && _serverResolverHelper.Cancel();
        }

        private void ServerFound(SprServer server) {
            _successContinuation();
        }
    }
}
