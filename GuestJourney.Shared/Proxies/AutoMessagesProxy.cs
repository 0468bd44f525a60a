/*
 * Client for a hotel's automatic-message settings over /api/settings/AutoMessages, with one
 * HttpClient call per method. List and single-item reads carry the hotel id and language in the
 * path. Create, update and delete return true only when the server answers 200. Exceptions from
 * the request or from JSON deserialization are rethrown unchanged, so callers must handle both a
 * false result and thrown errors.
 */
using GuestJourney.Shared.Interfaces;
using System;
using System.Net;
using System.Net.Http;
using GuestJourney.Shared.DTOs.Backend;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;
using GuestJourney.Shared.Enums;

namespace GuestJourney.Shared.Proxies
{
    public class AutoMessagesProxy : IAutoMessagesProxy 
    {
        private readonly HttpClient httpClient;

        public AutoMessagesProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<List<AutoMessagesDTO>> GetItems(Languages language, string hotelId)
        {
            try
            {
                // A JSON null body deserializes to a null list, so callers cannot assume the
                // result is non-null.
                return await httpClient.GetFromJsonAsync<List<AutoMessagesDTO>>($"/api/settings/AutoMessages/{hotelId}/{language}");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<AutoMessagesDTO> GetItem(Guid id, Languages language, string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<AutoMessagesDTO>($"/api/settings/AutoMessages/{id}/{hotelId}/{language}");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<bool> PostItem(AutoMessagesDTO AutoMessage)
        {
            try
            {
                // The response content is ignored; any status other than 200, such as 201 or 400,
                // returns false without throwing.
                var response = await httpClient.PostAsJsonAsync($"/api/settings/AutoMessages", AutoMessage);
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

        public async Task<bool> PutItem(Guid id, AutoMessagesDTO AutoMessage)
        {
            try
            {
                // Uses the same success rule as PostItem: only a 200 gives true.
                var response = await httpClient.PutAsJsonAsync($"/api/settings/AutoMessages/{id}", AutoMessage);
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

        public async Task<bool> DeleteItem(Guid id)
        {
            try
            {
                // Only the id is sent; the delete is not scoped by hotel in the route.
                var response = await httpClient.DeleteAsync($"/api/settings/AutoMessages/{id}");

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
