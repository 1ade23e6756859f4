/*
 * Finds a reset server from an email or URL within a timeout, and turns a found SprServer into its
 * service URL.
 */
using System;
using System.Threading.Tasks;

namespace Caltafen.uReset.Mobile.Reset
{
    public interface ISprServerLocator
    {
        TaskCompletionSource<PasswordResetServerResult> FindPasswordResetServerAsync(string emailOrUrl, TimeSpan timeout);
        string GetSprServiceUrl(SprServer server);
        string DomainName { get; }
    }
}
