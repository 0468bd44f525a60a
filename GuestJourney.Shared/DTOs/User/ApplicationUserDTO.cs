/*
 * Extends the ASP.NET Core Identity user with a master-user flag and a Password string.
 */
using Microsoft.AspNetCore.Identity;

namespace GuestJourney.Shared.DTOs.User
{
    public class ApplicationUserDTO : IdentityUser
    {
        public bool IsMasterUser { get; set; }
        public string Password { get; set; }
    }
}
