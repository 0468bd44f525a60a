/*
 * Holds a hotel's feature switches as booleans, keyed by Id and tied to the hotel by HotelId.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.User
{
    public class LicenseDTO
    {
        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }
        public bool GuestInformation { get; set; }
        public bool RoomKey { get; set; }
        public bool Adyen { get; set; }
        public bool Demo { get; set; }
        public bool GuestApp { get; set; }
        public bool Kiosk { get; set; }
    }
}
