/*
 * Holds one guest guide entry of a hotel in one language: a name, header and body text, classified
 * by GuestGuideType, with GuestGuideId kept separate from the Id key.
 */
using GuestJourney.Shared.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Backend
{
    public class GuestGuidesDTO
    {
        [Display(AutoGenerateField = false)]
        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }
        public Guid GuestGuideId { get; set; }

        public string Name { get; set; }

        public string Header { get; set; }

        public string Text { get; set; }

        public Languages Language { get; set; }

        public GuestGuideType GuestGuideType { get; set; }
    }
}
