/*
 * Marks each HTTP request that passes through this handler to include browser credentials such as
 * cookies, then hands it to the next handler in the chain.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Http;

namespace Application.Services.Extensions
{
    public class CookieHandler : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.SetBrowserRequestCredentials(BrowserRequestCredentials.Include);
            return await base.SendAsync(request, cancellationToken);
        }
    }
}
