/*
 * Describes one configurable address field of a hotel in one language, with separate mandatory and
 * visible flags for the main guest, fellow travelers and the invoice address. Selectable options
 * are persisted as JSON text in OptionsData. Options is a NotMapped view that serializes into that
 * string and deserializes out of it. The nested option and description classes hold each option's
 * number, value and per-language descriptions.
 */
using GuestJourney.Shared.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GuestJourney.Shared.DTOs.Backend
{
    public class AddressFieldsDTO
    {
        /// <summary>
        /// Assigning an empty list through Options sets OptionsData to the JSON "[]", so a new
        /// instance never has a null OptionsData.
        /// </summary>
        public AddressFieldsDTO()
        {
            Options = new List<FieldOptionDTO>();
            Text = "";
        }

        [Display(AutoGenerateField = false)]
        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }
        public Guid AddressFieldId { get; set; }

        public string FieldName { get; set; }

        public Languages Language { get; set; }

        public RegistrationFieldType DataType { get; set; }

        public bool IsMandatory { get; set; }

        public bool IsVisible { get; set; }

        public bool IsMandatoryFellowTraveler { get; set; }

        public bool IsVisibleFellowTraveler { get; set; }

        public bool IsMandatoryInvoiceAddress { get; set; }

        public bool IsVisibleInvoiceAddress { get; set; }

        public string Text { get; set; }

        public int Sorting { get; set; }

        public string OptionsData { get; set; }

        [NotMapped]
        public List<FieldOptionDTO> Options
        {
            // Each read deserializes a fresh list, so edits to the returned list are not kept
            // until the list is assigned back. A null OptionsData yields an empty list.
            get
            {
                if (OptionsData != null)
                {
                    return JsonConvert.DeserializeObject<List<FieldOptionDTO>>(OptionsData);
                }

                return new List<FieldOptionDTO>();
            }
            set
            {
                // Assigning null is ignored and keeps the previous JSON.
                if (value != null)
                    OptionsData = JsonConvert.SerializeObject(value);
            }
        }
    }

    public class FieldOptionDTO
    {
        public FieldOptionDTO()
        {
            descriptions = new List<FieldDescriptionDTO>();
        }

        public int number { get; set; }
        public string value { get; set; }
        public List<FieldDescriptionDTO> descriptions { get; set; }
    }

    public class FieldDescriptionDTO
    {
        public string language { get; set; }
        public string description { get; set; }
    }
}
