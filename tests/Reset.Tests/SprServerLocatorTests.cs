/*
 * Tests SprServerLocator without a network by giving it a web client that records the requested
 * URI and always throws. http and https addresses pass through unchanged, in any letter case. A
 * bare host name and an address whose domain has no dot give NotFound. In all of these cases no
 * request is made. An address with a dotted domain reaches the client, and the client's exception
 * faults the returned task.
 */
using System;
using System.Threading.Tasks;
using Caltafen.uReset.Mobile.Reset.ViewModel;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    public class SprServerLocatorTests
    {
        private readonly FakeWebClient _web = new FakeWebClient();

        private Task<PasswordResetServerResult> Find(string emailOrUrl)
            => new SprServerLocator(_web).FindPasswordResetServerAsync(emailOrUrl, TimeSpan.FromSeconds(5)).Task;

        [Theory]
        [InlineData("https://reset.example.com/x", PasswordResetServerType.Spr, "https://reset.example.com/x")]
        [InlineData("HTTP://reset", PasswordResetServerType.Spr, "HTTP://reset")]
        [InlineData("reset.example.com", PasswordResetServerType.NotFound, "")]
        [InlineData("user@localhost", PasswordResetServerType.NotFound, "")]
        public async Task AddressPassesThroughAndNonEmailIsNotFound(string input, PasswordResetServerType type, string url)
        {
            var result = await Find(input);

            Assert.Equal((type, url), (result.Type, result.Url));
            Assert.Null(_web.Requested);
        }

        [Fact]
        public async Task ResolverFailureFaultsTheTask()
        {
            await Assert.ThrowsAsync<InvalidOperationException>(() => Find("user@corp.example.com"));
        }

        [Fact]
        public void ServiceUrlIsBuiltFromTheServer()
        {
            var locator = new SprServerLocator(_web);

            // The URL is scheme, host and port followed by the fixed service path. A null server
            // gives an empty string.
            Assert.Equal("http://10.0.0.5:8080/CaltafenPassword/Service/Reset.svc", locator.GetSprServiceUrl(new SprServer("10.0.0.5", 8080, "http")));
            Assert.Equal(string.Empty, locator.GetSprServiceUrl(null));
        }

        private class FakeWebClient : IWebClientHelper
        {
            public Uri Requested;

            public Task<string> Get(string address, Action<Task<string>> continuation) => throw new NotSupportedException();

            public Task<T> GetAsync<T>(Uri uri) where T : class
            {
                Requested = uri;
                throw new InvalidOperationException("resolver down");
            }
        }
    }
}
