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
    public class HouseInformationProxy : IHouseInformationProxy
    {
        private readonly HttpClient httpClient;

        public HouseInformationProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// Get a List of HouseInformationDTO's according to hotelId and language
        /// </summary>
        /// <param name="language">the respected language</param>
        /// <param name="hotelId">the respected hotel</param>
        /// <returns></returns>
        public async Task<List<HouseInformationDTO>> GetItems(Languages language, string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<List<HouseInformationDTO>>($"/api/settings/HouseInformation/{hotelId}/{language}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get HouseInformationDTO according to id, hotelId and language
        /// </summary>
        /// <param name="id">the HouseInformation id that is to be fetched</param>
        /// <param name="language">the respected language</param>
        /// <param name="hotelId">the respected hotel</param>
        /// <returns></returns>
        public async Task<HouseInformationDTO> GetItem(Guid id, Languages language, string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<HouseInformationDTO>($"/api/settings/HouseInformation/{id}/{hotelId}/{language}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Post a new HouseInformationDTO
        /// </summary>
        /// <param name="HouseInformation">The new HouseInformationDTO obj that is to be created</param>
        /// <returns></returns>
        public async Task<bool> PostItem(HouseInformationDTO HouseInformation)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PostAsJsonAsync("/api/settings/HouseInformation", HouseInformation);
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
        /// Put a HouseInformationDTO according to id
        /// </summary>
        /// <param name="id">the HouseInformationDTO id that is to be updated</param>
        /// <param name="HouseInformation">the HouseInformationDTO that is to be updated</param>
        /// <returns></returns>
        public async Task<bool> PutItem(Guid id, HouseInformationDTO HouseInformation)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PutAsJsonAsync($"/api/settings/HouseInformation/{id}", HouseInformation);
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
        /// Delete a HouseInformationDTO according to id
        /// </summary>
        /// <param name="id">the HouseInformationDTO id that is to be deleted</param>
        /// <returns></returns>
        public async Task<bool> DeleteItem(Guid id)
        {
            try
            {
                HttpResponseMessage response = await httpClient.DeleteAsync($"/api/settings/HouseInformation/{id}");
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
