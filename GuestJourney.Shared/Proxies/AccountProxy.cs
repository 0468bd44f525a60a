/*
 * Turns account operations into HTTP calls against the /api/Account endpoints through one injected
 * HttpClient, whose base address decides the server. Read calls deserialize the JSON body and let
 * any failure escape to the caller. Login, LoginById and Register instead turn every failure into
 * false, so callers get a simple yes or no. The class keeps no state beyond the client, so calls
 * can be made in any order; the signed-in state lives on the server and is read back through
 * CurrentUser.
 */
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class AccountProxy : IAccountProxy
    {
        private readonly HttpClient httpClient;

        public AccountProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }


        /// <summary>
        /// GetFromJsonAsync throws on a non-success status and the catch rethrows it unchanged, so
        /// callers see that exception.
        /// </summary>
        public async Task<CurrentUserDTO> CurrentUser()
        {
            try
            {
                return await httpClient.GetFromJsonAsync<CurrentUserDTO>($"/api/Account/GetCurrentUser");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// A 400 response is treated as a rejected login and returns false. Any other non-success
        /// status makes EnsureSuccessStatusCode throw, and the empty catch turns that into false as
        /// well, so a server error and rejected credentials look the same to the caller.
        /// </summary>
        public async Task<bool> Login(LoginDTO login)
        {
            try
            {
                var response = await httpClient.PostAsJsonAsync($"/api/Account/Login", login);
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return false;
                }
                response.EnsureSuccessStatusCode();
                return true;
            }
            catch (Exception ex)
            {
               
            }
            return false;
        }
        /// <summary>
        /// The endpoint answers with a JSON boolean that is passed through; a failed request or an
        /// unreadable body also yields false.
        /// </summary>
        public async Task<bool> LoginById(string id)
        {
            try
            {
                bool Login = await httpClient.GetFromJsonAsync<bool>($"/api/Account/LoginById/{id}");

                if (!Login)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                
            }
            return false;
        }
        public async Task Logout()
        {
            try
            {
                var response = await httpClient.PostAsync("/api/Account/Logout", null);
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Follows the same pattern as Login: a 400 returns false, and any other failure is caught
        /// and also returns false.
        /// </summary>
        public async Task<bool> Register(RegisterDTO register)
        {
            try
            {
                var response = await httpClient.PostAsJsonAsync("/api/Account/Register", register);
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return false;
                }
                response.EnsureSuccessStatusCode();
                return true;
            }
            catch (Exception ex)
            {
              
            }
            return false;
        }


        public async Task<IEnumerable<CurrentUserDTO>> GetAccounts(string hotelId)
        {
            try
            {
                // A null or empty id requests the unfiltered list. Otherwise the id is appended as
                // a query value, so "h1" gives /api/Account/GetAccounts?hotelId=h1.
                if (hotelId == null || hotelId == "")
                {
                    return await httpClient.GetFromJsonAsync<IEnumerable<CurrentUserDTO>>($"/api/Account/GetAccounts");
                }
                else
                {
                    return await httpClient.GetFromJsonAsync<IEnumerable<CurrentUserDTO>>($"/api/Account/GetAccounts?hotelId=" + hotelId);
                }

            }
            catch (Exception ex)
            {
                throw;
            }
        }
        public async Task<ApplicationUserDTO> GetAccount(string userId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<ApplicationUserDTO>($"/api/Account/GetAccount/{userId}");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// The argument is appended as the last path segment. Only an exact 200 counts as success,
        /// so a 204 returns false, while exceptions are rethrown.
        /// </summary>
        public async Task<bool> DeleteAccount(string hotelId)
        {
            try
            {
                var response = await httpClient.DeleteAsync($"/api/Account/DeleteAccount/" + hotelId);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw;
            }

            return false;
        }

    }
}
