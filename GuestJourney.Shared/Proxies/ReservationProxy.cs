using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class ReservationProxy : IReservationProxy
    {
        private readonly HttpClient httpClient;

        public ReservationProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// Check if a reservation exist
        /// </summary>
        /// <param name="reservationDTO">the Reservation that is to be checked</param>
        /// <param name="hotelId">the respected hotel</param>
        /// <returns></returns>
        public async Task<bool> CheckReservation(string hotelId, ReservationDTO reservationDTO)
        {
            try
            {
                HttpResponseMessage httpResponse = await httpClient.PostAsJsonAsync($"/api/user/Reservation/{hotelId}", reservationDTO);

                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieve a specific reservation
        /// </summary>
        /// <param name="id">the reservation's id</param>
        /// <param name="language">the respected language</param>
        /// <param name="hotelId">the respected hotel</param>
        /// <returns></returns>
        public async Task<ReservationDTO> GetItem(Guid id, Languages language, string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<ReservationDTO>($"/api/user/Reservation/{id}/{hotelId}/{language}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Update a specific reservation
        /// </summary>
        /// <param name="id">the reservation's id</param>
        /// <param name="reservationDTO">The reservation that is to be updated</param>
        /// <returns></returns>
        public async Task<bool> PutItem(Guid id, ReservationDTO reservationDTO, bool updateLastChange = true)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PutAsJsonAsync($"/api/user/Reservation/{id}/{updateLastChange}", reservationDTO);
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
