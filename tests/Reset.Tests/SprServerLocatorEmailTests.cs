/*
 * Runs SprServerLocator's e-mail lookup through the real WebClientHelper against the fixture's
 * resolver, reached by pointing SPR_URL_RESOLVE at it. Find sets that variable only for the
 * duration of the call and restores the previous value, even when the lookup throws. The
 * EnvironmentVariables collection keeps other tests from changing the variable in the meantime.
 */
using System;
using System.Threading.Tasks;
using Caltafen.uReset.Mobile.Reset.ViewModel;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    /// <summary>The e-mail branch of SprServerLocator through WebClientHelper against the stand-in resolver.</summary>
    [Collection(EnvironmentVariables.Name)]
    public class SprServerLocatorEmailTests : IClassFixture<ResetServerFixture>
    {
        private readonly ResetServerFixture _server;

        public SprServerLocatorEmailTests(ResetServerFixture server)
        {
            _server = server;
        }

        private async Task<PasswordResetServerResult> Find(string email)
        {
            var previous = Environment.GetEnvironmentVariable("SPR_URL_RESOLVE");
            Environment.SetEnvironmentVariable("SPR_URL_RESOLVE", _server.BaseUrl);
            try
            {
                // The 15-second timeout bounds the lookup; the locator returns a completion source
                // whose Task is awaited here.
                return await new SprServerLocator(new WebClientHelper()).FindPasswordResetServerAsync(email, TimeSpan.FromSeconds(15)).Task;
            }
            finally
            {
                Environment.SetEnvironmentVariable("SPR_URL_RESOLVE", previous);
            }
        }

        [Fact]
        public async Task KnownDomainGivesItsResetServer()
        {
            var result = await Find("alice@example.com");

            // The resolver's answer is the fixture's base URL with a trailing slash added.
            Assert.Equal((PasswordResetServerType.Spr, _server.BaseUrl + "/"), (result.Type, result.Url));
        }

        [Fact]
        public async Task UnknownDomainGivesNone()
        {
            var result = await Find("someone@unknown.example.net");

            // An unknown domain gives the type None, which differs from the NotFound returned for
            // input that is not an e-mail address.
            Assert.Equal(PasswordResetServerType.None, result.Type);
        }
    }
}
