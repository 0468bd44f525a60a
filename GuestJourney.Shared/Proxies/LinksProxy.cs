/*
 * Wraps two backend calls over one injected HttpClient: GetReservationItems fetches a hotel's
 * reservation links, and SendMail calls the mail service route for a reservation and reads its
 * JSON body as a bool.
 */
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class LinksProxy : ILinksProxy
    {
        private readonly HttpClient httpClient;

        public LinksProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<List<ReservationLinkDTO>> GetReservationItems(string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<List<ReservationLinkDTO>>($"/api/user/Link/{hotelId}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<bool> SendMail(Guid reservationId)
        {
            try
            {
                // This is a GET whose body is read as a JSON bool, so a non-success status makes
                // GetFromJsonAsync throw rather than return false, and the catch passes that
                // exception on unchanged.
                return await httpClient.GetFromJsonAsync<bool>($"/api/services/MailService/{reservationId}");
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
