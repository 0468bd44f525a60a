/*
 * Models the guest data form for one stay: the main guest's registration fields, fellow travelers,
 * orderer and invoice addresses, checkboxes, extra questions and a signature. Every section reuses
 * RegistrationField, which carries one input with slots for text, a date, a checked flag and a
 * selected option drawn from FieldOptionDTO. The constructor fills every list and address, so a
 * new form has no null sections.
 */
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using System;
using System.Collections.Generic;

namespace GuestJourney.Shared.DTOs.Frontend
{
    public class GuestDataDTO
    {
        /// <summary>
        /// The four AdditionalAddress slots are separate instances, so filling one never alters
        /// another.
        /// </summary>
        public GuestDataDTO()
        {
            RegistrationFields = new List<RegistrationField>();
            FellowTravelers = new List<FellowTraveler>();
            Orderer = new AdditionalAddress();
            InvoiceAddress = new AdditionalAddress();
            InvoiceRecipientAccount1_Address = new AdditionalAddress();
            InvoiceRecipientAccount2_Address = new AdditionalAddress();
            Checkboxes = new List<Checkbox>();
            Questions = new List<Question>();
        }

        public string Id { get; set; }
        public DateTime Arrival { get; set; }
        public DateTime Departure { get; set; }
        public List<RegistrationField> RegistrationFields { get; set; }
        public List<FellowTraveler> FellowTravelers { get; set; }
        public AdditionalAddress Orderer { get; set; }
        public AdditionalAddress InvoiceAddress { get; set; }
        public AdditionalAddress InvoiceRecipientAccount1_Address { get; set; }
        public AdditionalAddress InvoiceRecipientAccount2_Address { get; set; }
        public List<Checkbox> Checkboxes { get; set; }
        public List<Question> Questions { get; set; }
        public string Signature { get; set; }
    }

    public class FellowTraveler
    {
        public FellowTraveler()
        {
            RegistrationFields = new List<RegistrationField>();
        }

        public Guid Id { get; set; }
        public List<RegistrationField> RegistrationFields { get; set; }
    }

    /// <summary>
    /// Wraps the field list of one extra address, numbered by AddressNumber.
    /// </summary>
    public class AdditionalAddress
    {
        public AdditionalAddress()
        {
            RegistrationFields = new List<RegistrationField>();
        }

        public double AddressNumber { get; set; }
        public List<RegistrationField> RegistrationFields { get; set; }
    }

    public class Checkbox
    {
        public Guid Id { get; set; }
        public bool IsMandatory { get; set; }
        public string Text { get; set; }
        public bool IsChecked { get; set; }
        public string Link { get; set; }
        public string Hint { get; set; }
    }

    /// <summary>
    /// Unlike Checkbox, the answer is free text in UserInput, and its kind is given by
    /// AdditionalQuestionType.
    /// </summary>
    public class Question
    {
        public Guid Id { get; set; }
        public bool IsMandatory { get; set; }
        public string Text { get; set; }
        public string UserInput { get; set; }
        public string Link { get; set; }
        public string Hint { get; set; }
        public AdditionalQuestionType AdditionalQuestionType { get; set; }
    }

    public class RegistrationField
    {
        public string Id { get; set; }
        public RegistrationFieldType RegistrationFieldType { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Nullable, so an unfilled date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? Date { get; set; }
        public bool IsMandatory { get; set; }
        public bool IsMandatoryDefault { get; set; }
        public bool IsChecked { get; set; }
        public string SelectedOption { get; set; }
        /// <summary>
        /// Not created here, so it is null unless options are copied in.
        /// </summary>
        public List<FieldOptionDTO> Options { get; set; }
        public string Placeholder { get; set; }
        public string FieldName { get; set; }
        /// <summary>
        /// Defaults to shown, so a field is hidden only when this is set to false.
        /// </summary>
        public bool IsVisible { get; set; } = true;
    }
}
