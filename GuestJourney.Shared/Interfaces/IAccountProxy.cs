/*
 * Async account operations: sign-in by credentials or by id, registration, sign-out, current-user
 * lookup and per-hotel account listing; Login, LoginById, Register and DeleteAccount answer with a
 * bool.
 */
using GuestJourney.Shared.DTOs.User;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces
{
    public interface IAccountProxy
    {
        public Task<bool> Login(LoginDTO login);

        public Task<bool> LoginById(string id);

        public Task<bool> Register(RegisterDTO register);

        public Task Logout();

        public Task<CurrentUserDTO> CurrentUser();

        public Task<IEnumerable<CurrentUserDTO>> GetAccounts(string hotelId);

        public Task<ApplicationUserDTO> GetAccount(string userId);

        /// <summary>
        /// Unlike GetAccount, which takes a userId, this call takes a hotelId argument.
        /// </summary>
        public Task<bool> DeleteAccount(string hotelId);
    }
}
