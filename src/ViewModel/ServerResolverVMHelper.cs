/*
 * Finds the password-reset server for an e-mail address or URL and records it in the settings and
 * session. FindServer builds an instance and starts an asynchronous lookup through
 * ISprServerLocator with a ten-second timeout, and the returned object can later Cancel it. The
 * lookup result comes back on the synchronization context captured at Start, where it is sorted
 * into cancel, error or a found server. A server of type Spr is pinged first, while a
 * browser-based server is accepted directly. On acceptance Update saves the input, backend kind
 * and server, persists both stores and calls the success continuation, and failures reach the
 * error continuation as text.
 */
namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;

    public class ServerResolverVMHelper
    {
        public MobileApplicationServices MobileApplicationServices { get; set; }
        public MobileApplicationData MobileApplicationData { get; set; }
        private readonly Action _cancelContinuation;
        private readonly string _emailOrUrl;
        private readonly Action<string> _errorContinuation;
        private readonly ErrorHandler _errorHandler;
        private readonly ISprServerLocator _sprServerLocator;

        private readonly Strings _strings;

        private readonly Action<SprServer> _successContinuation;

        private TaskCompletionSource<PasswordResetServerResult> _tcs;

        private ServerResolverVMHelper(string emailOrUrl, Action<SprServer> successContinuation, Action<string> errorContinuation, Action cancelContinuation, MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData)
        {
            this.MobileApplicationServices = mobileApplicationServices;
            this.MobileApplicationData = mobileApplicationData;
            // The locator and error handler come from the shared Instance singletons, while
            // PingSpr, Update and the stores use the services and data passed in.
            _sprServerLocator = MobileApplicationServices.Instance.SprServerLocator;
            _emailOrUrl = emailOrUrl;
            _successContinuation = successContinuation;
            _errorContinuation = errorContinuation;
            _cancelContinuation = cancelContinuation;
            _strings = StringResourceManager.Instance.Strings;

            _errorHandler = new ErrorHandler(StringResourceManager.Instance.Strings, MobileApplicationData.Instance.ResetSession);
        }

        protected ApplicationSettings ApplicationSettings
        {
            get { return MobileApplicationData.ApplicationSettings; }
        }

        protected ResetSession ResetSession
        {
            get { return MobileApplicationData.ResetSession; }
        }

        private void Start()
        {
            try
            {
                TimeSpan lookupTimeout = TimeSpan.FromSeconds(10.0);
                _tcs = _sprServerLocator.FindPasswordResetServerAsync(_emailOrUrl, lookupTimeout);
                // FromCurrentSynchronizationContext throws InvalidOperationException when the
                // calling thread has no synchronization context, so FindServer has to be called
                // from a thread that has one.
                _tcs.Task.ContinueWith(this.PasswordResetServerResolveCallback, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (UriFormatException)
            {
                _errorContinuation(string.Format(_strings.InvalidEmailAddress, _emailOrUrl));
            }
        }

        private void PasswordResetServerResolveCallback(Task<PasswordResetServerResult> result)
        {
            Tracer.LogEntrance(result);
            try
            {
                // Cancel's TrySetCanceled shows up here as IsCanceled and goes to the cancel
                // continuation, not the error one.
                if (result.IsCanceled)
                {
                    _cancelContinuation();
                    Tracer.LogExit();
                    return;
                }

                if (result.IsFaulted)
                {
                    _errorContinuation(_errorHandler.GetServiceRecordLookupErrorMessage(result.Exception, _sprServerLocator.DomainName));
                    Tracer.LogExit();
                    return;
                }

                // A completed task with no result object is reported the same way as a type of
                // None, naming the locator's domain.
                if (result.Result == null)
                {
                    _errorContinuation(String.Format(CultureInfo.CurrentUICulture, _strings.ServiceRecordLookupException, _sprServerLocator.DomainName));
                    return;
                }

                PasswordResetServerResult passwordResetServerResult = result.Result;

                // NotFound is the locator's answer to an input that is neither an address nor an
                // e-mail address.
                if (passwordResetServerResult.Type == PasswordResetServerType.NotFound)
                {
                    _errorContinuation(string.Format(_strings.InvalidEmailAddress, _emailOrUrl));
                    return;
                }

                if (passwordResetServerResult.Type == PasswordResetServerType.None)
                {
                    _errorContinuation(String.Format(CultureInfo.CurrentUICulture, _strings.ServiceRecordLookupException, _sprServerLocator.DomainName));
                    return;
                }

                Tracer.Log("Found server: '{0}' for product '{1}'", passwordResetServerResult.Url, passwordResetServerResult.Type);
                // The host, port and scheme of the found URL become the SprServer kept in _server,
                // which is set for browser-based servers too. A malformed URL throws here and
                // reaches the error continuation through the catch below.
                var uri = new Uri(passwordResetServerResult.Url);
                _server = new SprServer(uri.Host, uri.Port, uri.Scheme);

                switch (passwordResetServerResult.Type)
                {
                    case PasswordResetServerType.Spr:
                        this.PingSpr(_server);
                        break;
                    case PasswordResetServerType.BrowserBased:
                        this.Update(CaltafenBackendVersion.UReset, passwordResetServerResult.Url);
                        break;
                    // Any type other than the four handled above throws, and the catch turns that
                    // into an error message.
                    default: throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception exception)
            {
                Tracer.Log(exception);
                _errorContinuation(_errorHandler.GetErrorMessage(exception));
            }
            finally
            {
                Tracer.LogExit();
            }
        }

        /// <summary>
        /// Returns false when no lookup was started or the task has already finished. A true result
        /// means the callback will run the cancel continuation.
        /// </summary>
        public bool Cancel()
        {
            if (_tcs == null)
            {
                return false;
            }

            return _tcs.TrySetCanceled();
        }

        public static ServerResolverVMHelper FindServer(string emailOrUrl, Action<SprServer> successContinuation, Action<string> errorContinuation, Action cancelContinuation, MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData)
        {
            var resolver = new ServerResolverVMHelper(emailOrUrl, successContinuation, errorContinuation, cancelContinuation, mobileApplicationServices, mobileApplicationData);
            resolver.Start();
            return resolver;
        }

        protected IResetClientFactory ResetClientFactory
        {
            get { return this.MobileApplicationServices.ResetClientFactory; }
        }

        private SprServer _server;

        /// <summary>
        /// Builds the service URL for the server and pings it with a fresh client. Only a
        /// successful ping leads to Update.
        /// </summary>
        private void PingSpr(SprServer server)
        {
            string sprServiceUrl = this.MobileApplicationServices.SprServerLocator.GetSprServiceUrl(server);
            ResetClientFactory.CreateAsyncResetClient(sprServiceUrl).Ping(this.PingSprCompleted);
        }

        private void PingSprCompleted(AsyncResult<string> result)
        {
            Tracer.LogEntrance(result);

            if (result.HasError)
            {
                // The message names the server through SprServer.ToString.
                _errorContinuation(_errorHandler.GetNoPingResponseErrorMessage(result.Error, _server.ToString()));
                Tracer.LogExit();
                return;
            }

            this.Update(CaltafenBackendVersion.SPR);
            Tracer.LogExit();
        }

        /// <summary>
        /// uResetBackendUrl is stored only for the UReset backend, and for SPR the session keeps
        /// whatever URL it already held. Both stores are saved before the success continuation
        /// runs.
        /// </summary>
        private void Update(CaltafenBackendVersion backendVersion, string uResetBackendUrl = null)
        {
            Tracer.LogEntrance();

            this.ApplicationSettings.EmailOrUrl = _emailOrUrl;
            this.ResetSession.BackendVersion = backendVersion;
            this.ResetSession.Server = _server;

            if (backendVersion == CaltafenBackendVersion.UReset)
            {
                this.ResetSession.UResetBackendUrl = uResetBackendUrl;
            }

            this.MobileApplicationServices.ApplicationSettingsPersister.Save(this.ApplicationSettings);
            this.MobileApplicationServices.SessionPersister.Save(this.ResetSession);

            _successContinuation(_server);
            Tracer.LogExit();
        }
    }
}
