/*
 * Supplies Blazor's authentication state by asking the server for the current user through
 * IAccountProxy and turning the answer into a ClaimsPrincipal. An authenticated user is cached in
 * _currentUser and reused, while an unauthenticated answer is fetched again on every query. Login,
 * Register and Logout first call the account proxy, then raise NotifyAuthenticationStateChanged so
 * components re-read the state.
 */
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components.Authorization;
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class CustomStateProvider : AuthenticationStateProvider
    {
        private readonly IAccountProxy accountService;
        private CurrentUserDTO _currentUser;

        public CustomStateProvider(IAccountProxy accountService)
        {
            this.accountService = accountService;
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var identity = new ClaimsIdentity();
            try
            {
                var userInfo = await GetCurrentUser();
                // A null answer or any request failure ends in the catch and leaves the empty
                // identity, whose IsAuthenticated is false.
                if (userInfo.IsAuthenticated)
                {
                    // The username becomes the Name claim, followed by one claim per key and value
                    // pair from the server. The non-empty authentication type is what marks the
                    // identity as authenticated.
                    var claims = new[] { new Claim(ClaimTypes.Name, _currentUser.Username) }.Concat(_currentUser.Claims.Select(x => new Claim(x.Key, x.Value)));
                    identity = new ClaimsIdentity(claims, "Server authentication");
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine("Request failed:" + exc.ToString());
            }

            return new AuthenticationState(new ClaimsPrincipal(identity));
        }

        private async Task<CurrentUserDTO> GetCurrentUser()
        {
            if (_currentUser != null && _currentUser.IsAuthenticated)
            {
                return _currentUser;
            }

            _currentUser = await accountService.CurrentUser();
            return _currentUser;
        }
        public async Task Logout()
        {
            await accountService.Logout();
            // Clearing the cache before notifying makes the next state query call the server
            // instead of returning the cached user.
            _currentUser = null;
            NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        }

        public async Task Login(LoginDTO loginParameters)
        {
            // The boolean result is not inspected; the refreshed state shows whether the login
            // took effect.
            await accountService.Login(loginParameters);
            NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        }


        public async Task Register(RegisterDTO registerParameters)
        {
            await accountService.Register(registerParameters);
            NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        }



    }
}
