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
    public class GuestInformationProxy : IGuestInformationProxy
    {
        private readonly HttpClient httpClient;

        public GuestInformationProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// Get a List of GuestInformationDTO's according to hotelId and language
        /// </summary>
        /// <param name="language">the respected language</param>
        /// <param name="hotelId">the respected hotel</param>
        /// <returns></returns>
        public async Task<List<GuestInformationDTO>> GetItems(Languages language, string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<List<GuestInformationDTO>>($"/api/settings/GuestInformation/{hotelId}/{language}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get GuestInformationDTO according to id, hotelId and language
        /// </summary>
        /// <param name="id">the GuestInformation id that is to be fetched</param>
        /// <param name="language">the respected language</param>
        /// <param name="hotelId">the respected hotel</param>
        /// <returns></returns>
        public async Task<GuestInformationDTO> GetItem(Guid id, Languages language, string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<GuestInformationDTO>($"/api/settings/GuestInformation/{id}/{hotelId}/{language}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Post a new GuestInformationDTO
        /// </summary>
        /// <param name="GuestInformation">The new GuestInformationDTO obj that is to be created</param>
        /// <returns></returns>
        public async Task<bool> PostItem(GuestInformationDTO GuestInformation)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PostAsJsonAsync("/api/settings/GuestInformation", GuestInformation);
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

        /// <summary>
        /// Put a GuestInformationDTO according to id
        /// </summary>
        /// <param name="id">the GuestInformationDTO id that is to be updated</param>
        /// <param name="GuestInformation">the GuestInformationDTO that is to be updated</param>
        /// <returns></returns>
        public async Task<bool> PutItem(Guid id, GuestInformationDTO GuestInformation)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PutAsJsonAsync($"/api/settings/GuestInformation/{id}", GuestInformation);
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

        /// <summary>
        /// Delete a GuestInformationDTO according to id
        /// </summary>
        /// <param name="id">the GuestInformationDTO id that is to be deleted</param>
        /// <returns></returns>
        public async Task<bool> DeleteItem(Guid id)
        {
            try
            {
                HttpResponseMessage response = await httpClient.DeleteAsync($"/api/settings/GuestInformation/{id}");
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
