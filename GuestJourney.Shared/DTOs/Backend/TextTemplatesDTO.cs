/*
 * Holds one hotel's text template in one language; Id is the key, while TextTemplateId is a
 * separate Guid carried alongside it.
 */
using GuestJourney.Shared.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Backend
{
    public class TextTemplatesDTO
    {
        [Display(AutoGenerateField = false)]
        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }

        public Guid TextTemplateId { get; set; }

        public string Name { get; set; }

        public string Text { get; set; }

        public Languages Language { get; set; }
    }
}
