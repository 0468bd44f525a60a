/*
 * Client for a hotel's address-field settings, shaped like the other settings proxies. Lists are
 * read from /api/settings/AddressFields/{hotelId}/{language}, and single items are keyed by Guid,
 * hotel and language. Post, put and delete report true only for a 200 status and false for any
 * other status, while exceptions from sending or deserializing are rethrown unchanged. No state is
 * kept between calls beyond the shared HttpClient.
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
    public class AddressFieldsProxy : IAddressFieldsProxy
    {
        private readonly HttpClient httpClient;

        public AddressFieldsProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }
        public async Task<List<AddressFieldsDTO>> GetItems(Languages language, string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<List<AddressFieldsDTO>>($"/api/settings/AddressFields/{hotelId}/{language}");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<AddressFieldsDTO> GetItem(Guid id, Languages language, string hotelId)
        {
            try
            {
                // The Guid is interpolated in its default hyphenated 36-character form.
                return await httpClient.GetFromJsonAsync<AddressFieldsDTO>($"/api/settings/AddressFields/{id}/{hotelId}/{language}");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<bool> PostItem(AddressFieldsDTO addressFieldsDTO)
        {
            try
            {
                // The DTO is serialized as the JSON body; only the response status is checked and
                // the response body is never read.
                var response = await httpClient.PostAsJsonAsync($"/api/settings/AddressFields", addressFieldsDTO);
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

        public async Task<bool> PutItem(Guid id, AddressFieldsDTO addressFieldsDTO)
        {
            try
            {
                // Replaces the record named by the id in the path with the JSON body; a 204 or any
                // error status returns false.
                var response = await httpClient.PutAsJsonAsync($"/api/settings/AddressFields/{id}", addressFieldsDTO);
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
                var response = await httpClient.DeleteAsync($"/api/settings/AddressFields/{id}");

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
