/*
 * Client for a hotel's general settings under /api/settings/GeneralSettings, following the same
 * read, create, update and delete pattern as the other settings proxies. Write operations return
 * true only for status 200 and false for any other status, and exceptions from the request are
 * rethrown. The list read differs from the other settings proxies by addressing the hotel alone.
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
    public class GeneralSettingsProxy : IGeneralSettingsProxy
    {
        private readonly HttpClient httpClient;

        public GeneralSettingsProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<List<GeneralSettingsDTO>> GetItems(Languages language, string hotelId)
        {
            try
            {
                // The language argument is accepted but not placed in the route, so the request is
                // the same for every language value.
                return await httpClient.GetFromJsonAsync<List<GeneralSettingsDTO>>($"/api/settings/GeneralSettings/{hotelId}");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<GeneralSettingsDTO> GetItem(Guid id, Languages language, string hotelId)
        {
            try
            {
                // The single-item read does include the language, placed after the id and the
                // hotel.
                return await httpClient.GetFromJsonAsync<GeneralSettingsDTO>($"/api/settings/GeneralSettings/{id}/{hotelId}/{language}");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<bool> PostItem(GeneralSettingsDTO generalSettingsDTO)
        {
            try
            {
                // Success is judged only by status 200, and the returned body is discarded.
                var response = await httpClient.PostAsJsonAsync($"/api/settings/GeneralSettings", generalSettingsDTO);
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

        public async Task<bool> PutItem(Guid id, GeneralSettingsDTO generalSettingsDTO)
        {
            try
            {
                // As with PostItem, a 201 or 204 counts as failure here.
                var response = await httpClient.PutAsJsonAsync($"/api/settings/GeneralSettings/{id}", generalSettingsDTO);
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
                // Deletion is keyed by the Guid only.
                var response = await httpClient.DeleteAsync($"/api/settings/GeneralSettings/{id}");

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
