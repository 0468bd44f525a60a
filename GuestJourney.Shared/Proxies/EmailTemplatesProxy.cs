/*
 * Reads and writes a hotel's email templates through /api/settings/EmailTemplate. A template is
 * fetched by hotel, language and template type together. Create and update send the DTO as JSON
 * and report true only for a 200 status, and exceptions are rethrown unchanged.
 */
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class EmailTemplatesProxy : IEmailTemplatesProxy
    {
        private readonly HttpClient httpClient;

        public EmailTemplatesProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<EmailTemplateDTO> GetItem(Languages language, string hotelId, EmailTemplateType emailTemplateType)
        {
            try
            {
                // Both enum values are written into the path by their names, so the language and
                // the template type each become one path segment.
                return await httpClient.GetFromJsonAsync<EmailTemplateDTO>($"/api/settings/EmailTemplate/{hotelId}/{language}/{emailTemplateType}");
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        public async Task<bool> PostItem(EmailTemplateDTO emailTemplateDTO)
        {
            try
            {
                var response = await httpClient.PostAsJsonAsync($"/api/settings/EmailTemplate", emailTemplateDTO);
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

        public async Task<bool> PutItem(Guid id, EmailTemplateDTO emailTemplateDTO)
        {
            try
            {
                // The id selects the template to replace; a 204 or an error status returns false.
                var response = await httpClient.PutAsJsonAsync($"/api/settings/EmailTemplate/{id}", emailTemplateDTO);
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
