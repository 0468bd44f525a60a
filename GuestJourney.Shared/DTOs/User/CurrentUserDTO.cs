/*
 * Who is signed in: whether authenticated, the user's id and name, and one value per claim type.
 */
using System.Collections.Generic;

namespace GuestJourney.Shared.DTOs.User
{
    public class CurrentUserDTO
    {
        public bool IsAuthenticated { get; set; }

        public string Id { get; set; }

        public string Username { get; set; }

        public Dictionary<string, string> Claims { get; set; } = new Dictionary<string, string>();
    }
}
