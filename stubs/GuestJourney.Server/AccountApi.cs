// Stand-in for the backend's account API: cookie sign-in against the accounts of the Store.
using GuestJourney.Shared.DTOs.User;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Routing;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace GuestJourney.Server
{
    public static class AccountApi
    {
        public const string MasterClaim = "IsMasterUser";

        public static void Map(IEndpointRouteBuilder api, Store store)
        {
            var group = api.MapGroup("/api/Account");

            group.MapPost("/Login", async (HttpContext http, LoginDTO login) =>
            {
                var account = Valid(login) ? Find(store, login.UserName) : null;
                if (account == null || store.Hasher.VerifyHashedPassword(account, account.PasswordHash, login.Password) == PasswordVerificationResult.Failed)
                {
                    return Results.BadRequest();
                }
                await SignIn(http, account, login.RememberMe);
                return Results.Ok();
            });

            group.MapGet("/LoginById/{id}", async (HttpContext http, string id) =>
            {
                var account = store.Accounts.FirstOrDefault(x => x.Id == id);
                if (!IsMaster(http.User) || account == null)
                {
                    return Results.Ok(false);
                }
                await SignIn(http, account, false);
                return Results.Ok(true);
            });

            group.MapPost("/Logout", async (HttpContext http) =>
            {
                await http.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
                return Results.Ok();
            });

            group.MapPost("/Register", (RegisterDTO register) =>
            {
                if (!Valid(register) || Find(store, register.UserName) != null)
                {
                    return Results.BadRequest();
                }
                store.AddAccount(new ApplicationUserDTO
                {
                    Id = Guid.NewGuid().ToString(),
                    UserName = register.UserName,
                    Email = register.Email,
                    IsMasterUser = register.IsMasterUser
                }, register.Password);
                return Results.Ok();
            });

            group.MapGet("/GetCurrentUser", (HttpContext http) =>
            {
                var user = http.User;
                if (user.Identity?.IsAuthenticated != true)
                {
                    return new CurrentUserDTO { IsAuthenticated = false };
                }
                return new CurrentUserDTO
                {
                    IsAuthenticated = true,
                    Id = user.FindFirstValue(ClaimTypes.NameIdentifier),
                    Username = user.Identity.Name,
                    Claims = user.Claims.Where(x => x.Type != ClaimTypes.Name).ToDictionary(x => x.Type, x => x.Value)
                };
            });

            group.MapGet("/GetAccounts", (string hotelId) =>
                store.Accounts.Where(x => string.IsNullOrEmpty(hotelId) || x.Id == hotelId)
                    .Select(x => new CurrentUserDTO { Id = x.Id, Username = x.UserName }))
                .RequireAuthorization();

            group.MapGet("/GetAccount/{userId}", (string userId) =>
            {
                var account = store.Accounts.FirstOrDefault(x => x.Id == userId);
                return account == null ? Results.NotFound() : Results.Ok(new ApplicationUserDTO
                {
                    Id = account.Id,
                    UserName = account.UserName,
                    Email = account.Email,
                    IsMasterUser = account.IsMasterUser
                });
            }).RequireAuthorization();

            // The Delete page sends the user name.
            group.MapDelete("/DeleteAccount/{userName}", (string userName) =>
                store.Accounts.Remove(Find(store, userName)) ? Results.Ok() : Results.NotFound());
        }

        public static bool IsMaster(ClaimsPrincipal user) => user.FindFirstValue(MasterClaim) == "True";

        private static ApplicationUserDTO Find(Store store, string userName) =>
            store.Accounts.FirstOrDefault(x => x.NormalizedUserName == userName?.ToUpperInvariant());

        private static bool Valid(object dto) =>
            Validator.TryValidateObject(dto, new ValidationContext(dto), null, true);

        private static Task SignIn(HttpContext http, ApplicationUserDTO account, bool persistent)
        {
            var identity = new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.NameIdentifier, account.Id),
                new Claim(ClaimTypes.Name, account.UserName),
                new Claim(MasterClaim, account.IsMasterUser.ToString())
            }, CookieAuthenticationDefaults.AuthenticationScheme);
            return http.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, new ClaimsPrincipal(identity),
                new AuthenticationProperties { IsPersistent = persistent });
        }
    }
}
