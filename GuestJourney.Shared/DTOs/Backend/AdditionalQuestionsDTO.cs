/*
 * Carries one hotel's configurable extra question in one language: the prompt text, hint, optional
 * link, answer type, whether an answer is required, and its position given by Sorting.
 */
using GuestJourney.Shared.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Backend
{
    public class AdditionalQuestionsDTO
    {
        /// <summary>
        /// Record key, kept out of automatically generated UI fields.
        /// </summary>
        [Display(AutoGenerateField = false)]
        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }
        public Guid AdditionalQuestionId { get; set; }

        public string Name { get; set; }

        public string Text { get; set; }

        public string Hint { get; set; }

        public AdditionalQuestionType AdditionalQuestionType { get; set; }

        public Languages Language { get; set; }

        public bool IsMandatory { get; set; }

        public int Sorting { get; set; }

        public string Link { get; set; }
    }
}
