/*
 * Tests two browser helpers: the storage services over one fake JS runtime, and the cookie handler
 * inside an HttpClient pipeline. CapturingHandler sits last in the pipeline so the test can
 * inspect the request the cookie handler passes on.
 */
using Application.Helpers;
using Application.Services.Extensions;
using Application.Services.Helpers;
using Stubs.Host;
using Xunit;

namespace Application.Tests
{
    public class HelperTests
    {
        [Fact]
        public async Task Local_and_session_storage_keep_their_own_values()
        {
            var browser = new BrowserStorageJSRuntime();
            var local = new LocalStorageService(browser);
            // Both services share one BrowserStorageJSRuntime. Separate values under the same key
            // therefore show that local and session storage are kept apart.
            var session = new MySessionStorageService(browser);

            await local.SetItemAsync("theme", "dark");
            await session.SetItemAsync("theme", "light");

            Assert.Equal("dark", await local.GetItemAsync("theme"));
            Assert.Equal("light", await session.GetItemAsync("theme"));
            Assert.Null(await local.GetItemAsync("missing"));
        }

        [Fact]
        public async Task Cookie_handler_asks_the_browser_to_include_credentials()
        {
            var inner = new CapturingHandler();
            using var client = new HttpClient(new CookieHandler { InnerHandler = inner });

            await client.GetAsync("http://localhost/api/organizations");

            // Reads the fetch options dictionary stored under the WebAssemblyFetchOptions key and
            // expects its "credentials" entry to be "include".
            Assert.True(inner.Request.Options.TryGetValue(new HttpRequestOptionsKey<IDictionary<string, object>>("WebAssemblyFetchOptions"), out var fetch));
            Assert.Equal("include", fetch["credentials"]);
        }

        private class CapturingHandler : HttpMessageHandler
        {
            public HttpRequestMessage Request { get; private set; }

            /// <summary>
            /// Records the request and answers 200 OK, so no network call is made.
            /// </summary>
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Request = request;
                return Task.FromResult(new HttpResponseMessage(System.Net.HttpStatusCode.OK));
            }
        }
    }
}
