/*
 * One picture of a house information entry, matched to it through HouseInformationId, stored as
 * raw bytes with a type string and positioned by Sorting.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Backend
{
    public class HouseInformationPictureDTO
    {
        [Display(AutoGenerateField = false)]
        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }
        public Guid HouseInformationId { get; set; }

        public byte[] Picture { get; set; }

        public string PictureType { get; set; }

        public int Sorting { get; set; }
    }
}
