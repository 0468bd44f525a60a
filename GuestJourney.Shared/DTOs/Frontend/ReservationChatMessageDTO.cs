/*
 * Groups one reservation's chat messages with its stay dates, name, company and number.
 * UnreadMessages is stored on its own and not counted from the list. The constructor starts the
 * list empty.
 */
using System;
using System.Collections.Generic;

namespace GuestJourney.Shared.DTOs.Frontend
{
    public class ReservationChatMessageDTO
    {
        public ReservationChatMessageDTO()
        {
            ChatMessageDTOs = new List<ChatMessageDTO>();
        }
        public Guid ReservationId { get; set; }
        public DateTime Arrival { get; set; }
        public DateTime Departure { get; set; }
        public string Name { get; set; }
        public string Company { get; set; }
        public string ReservationNumber { get; set; }
        public List<ChatMessageDTO> ChatMessageDTOs { get; set; }
        public int UnreadMessages { get; set; }
    }
}
