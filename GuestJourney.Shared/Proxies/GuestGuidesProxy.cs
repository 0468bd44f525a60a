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
    public class GuestGuidesProxy : IGuestGuidesProxy
    {
        private readonly HttpClient httpClient;

        public GuestGuidesProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// Get a List of GuestGuidesDTO's according to hotelId and language
        /// </summary>
        /// <param name="language">the respected language</param>
        /// <param name="hotelId">the respected hotel</param>
        /// <returns></returns>
        public async Task<List<GuestGuidesDTO>> GetItems(Languages language, string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<List<GuestGuidesDTO>>($"/api/settings/GuestGuides/{hotelId}/{language}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get GuestGuidesDTO according to id, hotelId and language
        /// </summary>
        /// <param name="id">the GuestGuide id that is to be fetched</param>
        /// <param name="language">the respected language</param>
        /// <param name="hotelId">the respected hotel</param>
        /// <returns></returns>
        public async Task<GuestGuidesDTO> GetItem(Guid id, Languages language, string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<GuestGuidesDTO>($"/api/settings/GuestGuides/{id}/{hotelId}/{language}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Post a new GuestGuidesDTO
        /// </summary>
        /// <param name="guestGuidesDTO">The new GuestGuidesDTO obj that is to be created</param>
        /// <returns></returns>
        public async Task<bool> PostItem(GuestGuidesDTO guestGuidesDTO)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PostAsJsonAsync("/api/settings/GuestGuides", guestGuidesDTO);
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
        /// Put a GuestGuidesDTO according to id
        /// </summary>
        /// <param name="id">the GuestGuidesDTO id that is to be updated</param>
        /// <param name="guestGuidesDTO">the GuestGuidesDTO that is to be updated</param>
        /// <returns></returns>
        public async Task<bool> PutItem(Guid id, GuestGuidesDTO guestGuidesDTO)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PutAsJsonAsync($"/api/settings/GuestGuides/{id}", guestGuidesDTO);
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
        /// Delete a GuestGuidesDTO according to id
        /// </summary>
        /// <param name="id">the GuestGuidesDTO id that is to be deleted</param>
        /// <returns></returns>
        public async Task<bool> DeleteItem(Guid id)
        {
            try
            {
                HttpResponseMessage response = await httpClient.DeleteAsync($"/api/settings/GuestGuides/{id}");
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
