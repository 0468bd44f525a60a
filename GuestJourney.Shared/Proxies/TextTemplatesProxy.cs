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
    public class TextTemplatesProxy : ITextTemplatesProxy
    {
        private readonly HttpClient httpClient;

        public TextTemplatesProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// Get a List of TextTemplatesDTO's according to hotelId and language
        /// </summary>
        /// <param name="language">the respected language</param>
        /// <param name="hotelId">the respected hotel</param>
        /// <returns></returns>
        public async Task<List<TextTemplatesDTO>> GetItems(Languages language, string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<List<TextTemplatesDTO>>($"/api/settings/TextTemplates/{hotelId}/{language}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get TextTemplatesDTO according to id, hotelId and language
        /// </summary>
        /// <param name="id">the TextTemplate id that is to be fetched</param>
        /// <param name="language">the respected language</param>
        /// <param name="hotelId">the respected hotel</param>
        /// <returns></returns>
        public async Task<TextTemplatesDTO> GetItem(Guid id, Languages language, string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<TextTemplatesDTO>($"/api/settings/TextTemplates/{id}/{hotelId}/{language}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Post a new TextTemplatesDTO
        /// </summary>
        /// <param name="TextTemplate">The new TextTemplatesDTO obj that is to be created</param>
        /// <returns></returns>
        public async Task<bool> PostItem(TextTemplatesDTO TextTemplate)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PostAsJsonAsync("/api/settings/TextTemplates", TextTemplate);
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
        /// Put a TextTemplatesDTO according to id
        /// </summary>
        /// <param name="id">the TextTemplatesDTO id that is to be updated</param>
        /// <param name="TextTemplate">the TextTemplatesDTO that is to be updated</param>
        /// <returns></returns>
        public async Task<bool> PutItem(Guid id, TextTemplatesDTO TextTemplate)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PutAsJsonAsync($"/api/settings/TextTemplates/{id}", TextTemplate);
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
        /// Delete a TextTemplatesDTO according to id
        /// </summary>
        /// <param name="id">the TextTemplatesDTO id that is to be deleted</param>
        /// <returns></returns>
        public async Task<bool> DeleteItem(Guid id)
        {
            try
            {
                HttpResponseMessage response = await httpClient.DeleteAsync($"/api/settings/TextTemplates/{id}");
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
