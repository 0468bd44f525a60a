/*
 * Login form data. Required rejects a null, empty or whitespace-only user name or password.
 */
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.User
{
    public class LoginDTO
    {
        [Required]
        public string UserName { get; set; }

        [Required]
        public string Password { get; set; }

        public bool RememberMe { get; set; }
    }
}
