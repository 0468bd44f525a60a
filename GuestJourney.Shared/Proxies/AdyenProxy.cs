/*
 * Forwards payment requests to the server's Adyen endpoints and hands back the raw response body
 * as a string, leaving parsing to the caller. Both methods return an empty string when the status
 * is not 200 or when any exception occurs, so callers must treat "" as failure.
 */
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Interfaces;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class AdyenProxy : IAdyenProxy
    {
        private readonly HttpClient httpClient;

        public AdyenProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<string> GetPaymentMethods(ReservationDTO reservationDTO, string hotelId, string language, bool testAccount)
        {
            try
            {
                // testAccount is written into the path as True or False, and the reservation is
                // sent as the JSON body.
                var response = await httpClient.PostAsJsonAsync($"/api/user/Adyen/Create/{hotelId}/{language}/{testAccount}", reservationDTO);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                
            }

            return "";
        }

        public async Task<string> CheckRedirectPayment(Guid reservationId, string hotelId, bool testAccount, string action, string paymentMethod, string data)
        {
            try
            {
                // The data string is serialized as JSON, so it travels as a quoted JSON string
                // rather than as raw text.
                var response = await httpClient.PostAsJsonAsync($"/api/user/Adyen/CheckRedirect/{reservationId}/{hotelId}/{testAccount}/{action}/{paymentMethod}", data);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {

            }

            return "";
        }
    }
}
