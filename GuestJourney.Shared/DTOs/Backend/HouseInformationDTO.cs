/*
 * Holds one house information entry of a hotel in one language with header and text, plus its
 * pictures as HouseInformationPictureDTO records linked back by HouseInformationId.
 */
using GuestJourney.Shared.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Backend
{
    public class HouseInformationDTO
    {
        [Display(AutoGenerateField = false)]
        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }
        public Guid HouseInformationId { get; set; }

        public string Name { get; set; }

        public string Header { get; set; }

        public string Text { get; set; }

        public Languages Language { get; set; }

        /// <summary>
        /// Not created here, so it is null until set.
        /// </summary>
        public List<HouseInformationPictureDTO> Pictures { get; set; }

        public int Order { get; set; } = 1;
    }
}
