/*
 * Async chat access: reservation summaries per hotel, the messages of one reservation within a
 * hotel, and create and update calls that return a bool.
 */
using GuestJourney.Shared.DTOs.Frontend;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces
{
    public interface IChatMessagesProxy
    {
        public Task<List<ReservationChatMessageDTO>> GetReservationItems(string hotelId);

        public Task<List<ChatMessageDTO>> GetItems(string hotelId, Guid reservationId);

        public Task<bool> PostItem(ChatMessageDTO item);

        public Task<bool> PutItem(Guid id, ChatMessageDTO chatMessageDTO);
    }
}
