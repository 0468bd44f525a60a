/*
 * Signs a user in through the state provider, then asks the account proxy for the current user to
 * confirm it. Only an authenticated result navigates on: to the new master account page when the
 * route flag is true, otherwise to settings. A failed check sets error for the page to show.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Interfaces;
using GuestJourney.Shared.Proxies;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Backend
{
    [Route("/login/{isMasterLogin:bool}")]
    public partial class Login
    {
        [Inject] CustomStateProvider StateProvider { get; set; }
        [Inject] IAccountProxy AccountProxy { get; set; }
        [Inject] NavigationManager navigationManager { get; set; }
        [Inject] IStringLocalizer<App> Localizer { get; set; }
        [Parameter] public bool isMasterLogin { get; set; }
        public LoginDTO login { get; set; } = new LoginDTO();
        private bool error = false;

        private async Task Submit()
        {
            await StateProvider.Login(login);
            var account = await AccountProxy.CurrentUser();
            // A null result and an unauthenticated result both count as a failed login.
            error = account == null || !account.IsAuthenticated;
            if (!error)
            {
                navigationManager.NavigateTo(isMasterLogin ? "/master/account/new/false" : "/settings", false);
            }
        }
    }
}
