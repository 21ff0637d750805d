// Stand-in for the sign-in service: the authentication state of the user it was given.
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;

namespace Stubs.Host
{
    public class FixedAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly ClaimsPrincipal _user;

        public FixedAuthenticationStateProvider(ClaimsPrincipal user)
        {
            _user = user;
        }

        public override Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            return Task.FromResult(new AuthenticationState(_user));
        }
    }
}
