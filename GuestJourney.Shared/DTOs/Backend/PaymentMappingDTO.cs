/*
 * Maps a hotel's payment method, given by full and short name, to a Mapping string and a
 * PaymentType; GeneralSettingsDTO holds a list of these.
 */
using GuestJourney.Shared.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Backend
{
    public class PaymentMappingDTO
    {
        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }

        public string PaymentMethod { get; set; }

        public string PaymentMethodShort { get; set; }

        public string Mapping { get; set; }

        public PaymentType PaymentType { get; set; }
    }
}
