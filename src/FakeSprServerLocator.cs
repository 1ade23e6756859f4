/*
 * Implements the server locator contract without doing any lookup. Every search completes with
 * NotFound and the input, DomainName returns a fixed string, and service URLs are built from the
 * server's protocol, address and port.
 */
using System;
using System.Threading.Tasks;

namespace Caltafen.uReset.Mobile.Reset
{
    public class FakeSprServerLocator : ISprServerLocator
    {
        public TaskCompletionSource<PasswordResetServerResult> FindPasswordResetServerAsync(string emailOrUrl, TimeSpan timeout)
        {
            var fakeResultToReturn = new TaskCompletionSource<PasswordResetServerResult>();
            // The result is set on a thread-pool task, so callers get back a task that is not yet
            // complete and see it finish asynchronously.
            Task.Factory.StartNew(() =>
            {
                var serverFound = new PasswordResetServerResult(PasswordResetServerType.NotFound, emailOrUrl);

                fakeResultToReturn.SetResult(serverFound);
            });
            return fakeResultToReturn;
        }

        public string GetSprServiceUrl(SprServer server)
        {
            if (server == null)
            {
                return string.Empty;
            }

            // The path here has no CaltafenPassword prefix, unlike the real locator.
            var basicUrl = new UriBuilder(server.Protocol, server.Address, server.Port, "Service/Reset.svc");
            return basicUrl.ToString();
        }

        public string DomainName
        {
            get { return "caltafen.dalnovik.com"; }
        }
    }
}
