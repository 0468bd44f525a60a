/*
 * Stores one email template body of a hotel per language and template type, together with
 * TextBetreff and TextLink strings; EmailTemplateId is kept apart from the Id key.
 */
using GuestJourney.Shared.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Backend
{
    public class EmailTemplateDTO
    {
        [Display(AutoGenerateField = false)]
        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }
        public Guid EmailTemplateId { get; set; }

        public string Template { get; set; }

        public Languages Language { get; set; }

        public EmailTemplateType EmailTemplateType { get; set; }

        public string TextBetreff { get; set; }

        public string TextLink { get; set; }
    }
}
