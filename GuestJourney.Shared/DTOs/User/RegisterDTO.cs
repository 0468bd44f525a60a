/*
 * Registration form data: user name and password are required, PasswordConfirm must equal
 * Password, and Email may stay empty.
 */
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.User
{
    public class RegisterDTO
    {
        [Required]
        public string UserName { get; set; }

        public string Email { get; set; }

        [Required]
        public string Password { get; set; }

        [Compare(nameof(Password))]
        public string PasswordConfirm { get; set; }

        public bool IsMasterUser { get; set; }
    }
}
