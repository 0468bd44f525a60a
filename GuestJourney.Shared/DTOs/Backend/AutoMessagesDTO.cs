/*
 * Holds one automatic message rule of a hotel in one language: a Time amount paired with a Timing
 * value, an optional text template reference that is null when there is none, and a TimeToSent
 * string.
 */
using GuestJourney.Shared.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Backend
{
    public class AutoMessagesDTO
    {
        [Display(AutoGenerateField = false)]
        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }

        public string Name { get; set; }

        public Guid AutoMessageId { get; set; }

        public int Time { get; set; }

        public Timing Timing { get; set; }

        public Guid? TextTemplateId { get; set; }

        public Languages Language { get; set; }

        public string TimeToSent { get; set; }
    }
}
