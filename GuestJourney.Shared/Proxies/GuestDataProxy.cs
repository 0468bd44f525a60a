using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class GuestDataProxy : IGuestDataProxy
    {
        private readonly HttpClient httpClient;

        public GuestDataProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// Used to retrieve a specific GuestDataDTO for the invoice
        /// </summary>
        /// <param name="id">The reservation id</param>
        /// <returns></returns>
        public async Task<GuestDataDTO> GetItemForInvoice(Guid id, Languages language, string hotelId, ReservationDTO reservationDTO)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PostAsJsonAsync($"/api/user/GuestData/invoice/{id}/{hotelId}/{language}", reservationDTO);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<GuestDataDTO>(await response.Content.ReadAsStringAsync());
                }
                return null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Used to update a GuestDataDTO of type "Invoice"
        /// </summary>
        /// <param name="reservationId">The reservation id</param>
        /// <param name="guestDataDTO">The GuestDataDTO that is to be updated</param>
        /// <returns></returns>
        public async Task<bool> PutItemForInvoice(Guid reservationId, GuestDataDTO guestDataDTO)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PutAsJsonAsync($"/api/user/GuestData/invoice/{reservationId}", guestDataDTO);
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
        /// Used to retrieve a specific GuestDataDTO
        /// </summary>
        /// <param name="id">The reservation id</param>
        /// <returns></returns>
        public async Task<GuestDataDTO> GetItem(Guid id, Languages language, string hotelId, ReservationDTO reservationDTO)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PostAsJsonAsync($"/api/user/GuestData/{id}/{hotelId}/{language}", reservationDTO);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<GuestDataDTO>(await response.Content.ReadAsStringAsync());
                }
                return null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Used to update a GuestDataDTO of type "Standard"
        /// </summary>
        /// <param name="reservationId">The reservation id</param>
        /// <param name="guestDataDTO">The GuestDataDTO that is to be updated</param>
        /// <returns></returns>
        public async Task<bool> PutItem(Guid reservationId, GuestDataDTO guestDataDTO, bool guestDataReady, bool updateAfterSubmit)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PutAsJsonAsync($"/api/user/GuestData/{reservationId}/{guestDataReady}/{updateAfterSubmit}", guestDataDTO);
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
