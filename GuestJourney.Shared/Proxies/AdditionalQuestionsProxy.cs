/*
 * Create, read, update and delete client for a hotel's additional-question settings, mapping each
 * operation to a call under /api/settings/AdditionalQuestions. Reads are scoped by hotel id and
 * language, both interpolated into the path, with the Languages value appearing as its enum name.
 * Writes send the DTO as JSON, and updates and deletes are keyed by the item's Guid alone. Any
 * exception from the HTTP layer or from JSON reading is rethrown to the caller unchanged.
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
    public class AdditionalQuestionsProxy : IAdditionalQuestionsProxy
    {
        private readonly HttpClient httpClient;

        public AdditionalQuestionsProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }
        public async Task<List<AdditionalQuestionsDTO>> GetItems(Languages language, string hotelId)
        {
            try
            {
                // A non-success status throws from GetFromJsonAsync rather than returning an empty
                // list.
                return await httpClient.GetFromJsonAsync<List<AdditionalQuestionsDTO>>($"/api/settings/AdditionalQuestions/{hotelId}/{language}");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<AdditionalQuestionsDTO> GetItem(Guid id, Languages language, string hotelId)
        {
            try
            {
                // The route order here is id, hotel, language, which differs from the hotel,
                // language order used by GetItems.
                return await httpClient.GetFromJsonAsync<AdditionalQuestionsDTO>($"/api/settings/AdditionalQuestions/{id}/{hotelId}/{language}");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<bool> PostItem(AdditionalQuestionsDTO additionalQuestionsDTO)
        {
            try
            {
                var response = await httpClient.PostAsJsonAsync($"/api/settings/AdditionalQuestions", additionalQuestionsDTO);
                // Only exactly 200 counts as success; a 201 Created or any error status falls
                // through to false instead of throwing.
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

        public async Task<bool> PutItem(Guid id, AdditionalQuestionsDTO additionalQuestionsDTO)
        {
            try
            {
                var response = await httpClient.PutAsJsonAsync($"/api/settings/AdditionalQuestions/{id}", additionalQuestionsDTO);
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

        /// <summary>
        /// Deletion needs only the Guid; the hotel is not part of the route.
        /// </summary>
        public async Task<bool> DeleteItem(Guid id)
        {
            try
            {
                var response = await httpClient.DeleteAsync($"/api/settings/AdditionalQuestions/{id}");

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
