/*
 * Finds the reset service for what the user typed. A URL is accepted as it is, an email address is
 * sent to a resolver web API that returns the server, and anything else yields NotFound. The
 * lookup runs on the thread pool and completes the returned TaskCompletionSource, faulting it with
 * any exception. GetSprServiceUrl then builds the service endpoint from a located server.
 */
using System;
using System.Threading.Tasks;

namespace Caltafen.uReset.Mobile.Reset
{
    public class SprServerLocator : ISprServerLocator
    {
        /// <summary>
        /// IIS virtual folder, inside Service folder
        /// </summary>
        private const string RelativeServiceAddress = "CaltafenPassword/Service/Reset.svc";

        private readonly Caltafen.uReset.Mobile.Reset.ViewModel.IWebClientHelper _webClient;

        public SprServerLocator(Caltafen.uReset.Mobile.Reset.ViewModel.IWebClientHelper webClient)
        {
            _webClient = webClient;
        }

        public TaskCompletionSource<PasswordResetServerResult> FindPasswordResetServerAsync(string emailOrUrl, TimeSpan timeout)
        {
            Tracer.LogEntrance(emailOrUrl);
            var tcs = new TaskCompletionSource<PasswordResetServerResult>();
            // The source is returned before the background work finishes, so callers must wait on
            // its Task. Exceptions, including the one a null input causes, surface as a faulted
            // task.
            Task.Run(async () =>
            {
                try
                {
                    Tracer.LogEntrance();
                    if (IsUrl(emailOrUrl))
                    {
                        //emailOrUrl might be the actual Url, in which case it should be returned as it is.
                        tcs.SetResult(new PasswordResetServerResult(PasswordResetServerType.Spr, emailOrUrl));

                        Tracer.LogExit();
                        return;
                    }

                    if (!IsValidEmailAddress(emailOrUrl))
                    {
                        tcs.SetResult(PasswordResetServerResult.CreateServerNotFound());
                        Tracer.LogExit();
                        return;
                    }

                    // DomainName is written from the pool thread and only for email input, so it
                    // keeps its previous value after a URL or invalid input.
                    DomainName = GetDomainDnsFromEmailAddress(emailOrUrl);
                    // The email is escaped because it is sent as a query value and may contain '+'
                    // or '&'.
                    // SPR_URL_RESOLVE, when set, replaces the resolver's scheme and host, e.g.
                    // http://127.0.0.1:5080 for the stand-in in stubs/ResetServer.
                    var resolverBase = Environment.GetEnvironmentVariable("SPR_URL_RESOLVE");
                    // Trailing slashes are trimmed from the override so that it joins the fixed
                    // path with a single slash.
                    var getCompanyUrlRequest = (string.IsNullOrEmpty(resolverBase) ? "https://api.dalnovik.com" : resolverBase.TrimEnd('/')) + "/api/url-resolve/reset-password-urls/?email=" + Uri.EscapeDataString(emailOrUrl);
                    Tracer.Log($"Domain name: '{DomainName}', url: '{getCompanyUrlRequest}'");
                    var passwordResetServerResult = await _webClient.GetAsync<PasswordResetServerResult>(new Uri(getCompanyUrlRequest));

                    tcs.SetResult(passwordResetServerResult);

                    Tracer.LogExit();
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });

            return tcs;
        }

        public string GetSprServiceUrl(SprServer server)
        {
            if (server == null)
            {
                return string.Empty;
            }

            var basicUrl = new UriBuilder(server.Protocol, server.Address, server.Port, RelativeServiceAddress);
            return basicUrl.ToString();
        }

        public string DomainName { get; private set; }

        private static bool IsUrl(string value)
        {
            return value.StartsWith("http", StringComparison.OrdinalIgnoreCase) && value.Contains("//");
        }

        private static bool IsValidEmailAddress(string value)
        {
            var atSignPosition = value.IndexOf('@');
            if (atSignPosition > -1)
            {
                var domain = value.Substring(atSignPosition + 1);
                if (domain.Contains(".")) return true;
            }
            return false;
        }

        private static string GetDomainDnsFromEmailAddress(string emailAddress)
        {
            var atPosition = emailAddress.LastIndexOf('@');
            return emailAddress.Substring(atPosition + 1);
        }
    }
}
