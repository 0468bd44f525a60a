/*
 * Describes one guest information entry of a hotel in one language, with header and text, an
 * optional picture stored as bytes with its type string, a highlight flag and a sort position.
 */
using GuestJourney.Shared.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Backend
{
    public class GuestInformationDTO
    {
        [Display(AutoGenerateField = false)]
        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }
        public Guid GuestInformationId { get; set; }

        public string Name { get; set; }

        public string Header { get; set; }

        public string Text { get; set; }

        public byte[] Picture { get; set; }

        public string PictureType { get; set; }

        public bool IsHighlight { get; set; }

        /// <summary>
        /// Starts at 1 rather than 0.
        /// </summary>
        public int Order { get; set; } = 1;

        public Languages Language { get; set; }
    }
}
