/*
 * Summarizes one reservation: its id, stay dates, number and email, plus three status flags for
 * guest data, payment and check-in.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Frontend
{
    public class ReservationLinkDTO
    {
        public Guid ReservationId { get; set; }

        public DateTime Arrival { get; set; }

        public DateTime Departure { get; set; }

        public string ReservationNumber { get; set; }

        public string Email { get; set; }

        public bool IsGuestDataReady { get; set; }

        public bool IsPaid { get; set; }

        public bool IsCheckedIn { get; set; }
    }
}
