/*
 * Wraps HTTP calls to the widget settings API for a hotel and language. Reads deserialize JSON
 * into a list or a single item, and writes send the DTO as JSON and report success as a bool.
 * Every path is relative, so the injected HttpClient needs a base address. Exceptions are rethrown
 * unchanged, so network and deserialization failures reach the caller.
 */
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class WidgetsProxy : IWidgetsProxy
    {
        private readonly HttpClient httpClient;
        public WidgetsProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<List<WidgetsDTO>> GetItems(Languages language, string hotelId)
        {
            try
            {
                // GetFromJsonAsync throws HttpRequestException on a non-success status such as 404
                // rather than returning null; the language enum enters the path by its name.
                return await httpClient.GetFromJsonAsync<List<WidgetsDTO>>($"/api/settings/Widgets/{hotelId}/{language}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<WidgetsDTO> GetItem(Guid id, Languages language, string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<WidgetsDTO>($"/api/settings/Widgets/{id}/{hotelId}/{language}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<bool> PostItem(WidgetsDTO widgetsDTO)
        {
            try
            {
                var response = await httpClient.PostAsJsonAsync("/api/settings/Widgets", widgetsDTO);
                // Only exactly 200 counts as success, so 201 Created or 204 No Content return
                // false like any other status.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return false;
        }

        public async Task<bool> PutItem(Guid id, WidgetsDTO widgetsDTO)
        {
            try
            {
                var response = await httpClient.PutAsJsonAsync($"/api/settings/Widgets/{id}", widgetsDTO);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return false;
        }

        public async Task<bool> DeleteItem(Guid id)
        {
            try
            {
                // An error status from the server returns false, while transport failures throw.
                var response = await httpClient.DeleteAsync($"/api/settings/Widgets/{id}");
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return false;
        }
    }
}
