/*
 * Client for reservation chat messages under /api/user/ChatMessage. Messages can be read for one
 * reservation within a hotel, or as reservation-level entries across a whole hotel. New or edited
 * messages are sent as JSON. Write calls return true only on a 200 status, and every exception is
 * rethrown to the caller.
 */
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class ChatMessagesProxy : IChatMessagesProxy
    {
        private readonly HttpClient httpClient;

        public ChatMessagesProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<List<ChatMessageDTO>> GetItems(string hotelId, Guid reservationId)
        {
            try
            {
                // Two path segments select one reservation's thread; the one-segment route in
                // GetReservationItems returns a different DTO type.
                return await httpClient.GetFromJsonAsync<List<ChatMessageDTO>>($"/api/user/ChatMessage/{hotelId}/{reservationId}");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<List<ReservationChatMessageDTO>> GetReservationItems(string hotelId)
        {
            try
            {
                // Uses the same base path with only the hotel id and returns reservation-level
                // entries rather than individual messages.
                return await httpClient.GetFromJsonAsync<List<ReservationChatMessageDTO>>($"/api/user/ChatMessage/{hotelId}");
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public async Task<bool> PostItem(ChatMessageDTO chatMessageDTO)
        {
            try
            {
                // Status 200 is the only success signal; any other status gives false.
                var response = await httpClient.PostAsJsonAsync($"/api/user/ChatMessage", chatMessageDTO);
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

        public async Task<bool> PutItem(Guid id, ChatMessageDTO chatMessageDTO)
        {
            try
            {
                var response = await httpClient.PutAsJsonAsync($"/api/user/ChatMessage/{id}", chatMessageDTO);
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
