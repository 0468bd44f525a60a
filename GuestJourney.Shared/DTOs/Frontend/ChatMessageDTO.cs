/*
 * One chat message of a reservation: text, sender, send time, and read state with its read time.
 * ReadDateTime is not nullable, so an unread message still carries a value, DateTime.MinValue if
 * unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Frontend
{
    public class ChatMessageDTO
    {
        [Key]
        public Guid Id { get; set; }
        public Guid ReservationId { get; set; }
        public string HotelId { get; set; }
        public string Text { get; set; }
        public bool isRead { get; set; }
        public DateTime ReadDateTime { get; set; }
        public DateTime SendDateTime { get; set; }
        public string Sender { get; set; }
    }
}
