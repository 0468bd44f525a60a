/*
 * Reads and writes payment mappings through the settings API: GetItemsAdyen fetches a hotel's list
 * from the Adyen route, and PutItem sends a whole list back in one PUT.
 */
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class PaymentMappingsProxy : IPaymentMappingsProxy
    {
        private readonly HttpClient httpClient;

        public PaymentMappingsProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<List<PaymentMappingDTO>> GetItemsAdyen(string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<List<PaymentMappingDTO>>($"/api/settings/PaymentMappings/Adyen/{hotelId}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<bool> PutItem(List<PaymentMappingDTO> paymentMappingDTOs)
        {
            try
            {
                // The list is sent as a single JSON array body with no id in the route, so all of
                // its mappings go in one request.
                HttpResponseMessage response = await httpClient.PutAsJsonAsync($"/api/settings/PaymentMappings", paymentMappingDTOs);
                // Only 200 counts as success; any other status, 204 included, falls through to
                // return false, while network or serialization errors still throw.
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
