/*
 * Carries one guest address with names, postal and contact data, birth details, passport number,
 * newsletter consent and twelve free text fields.
 */
using System;

namespace GuestJourney.Shared.DTOs.Frontend
{
    /// <summary>
    /// An address as the hotel's system delivers it; its texts are empty, not null, where the system has none.
    /// </summary>
    public class AddressDTO
    {
        /// <summary>
        /// Guid.Empty until set.
        /// </summary>
        public Guid Id { get; set; }
        public string HotelId { get; set; } = "";
        public int Account { get; set; }
        public string AdrNr { get; set; } = "";
        public string Salutation { get; set; } = "";
        public string LetterSalutation { get; set; } = "";
        public string Title { get; set; } = "";
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string Company { get; set; } = "";
        public string Street { get; set; } = "";
        public string PostalCode { get; set; } = "";
        public string City { get; set; } = "";
        public string Country { get; set; } = "";
        public string Nationality { get; set; } = "";
        /// <summary>
        /// Not nullable, so a missing birth date reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateOfBirth { get; set; }
        public string PlaceOfBirth { get; set; } = "";
        public string Email { get; set; } = "";
        public string PhoneNumber { get; set; } = "";
        public bool Newsletter { get; set; }
        public string PassportNumber { get; set; } = "";
        /// <summary>
        /// AdditionalField1 to AdditionalField12 have no meaning given in this class and are passed
        /// along as plain strings.
        /// </summary>
        public string AdditionalField1 { get; set; } = "";
        public string AdditionalField2 { get; set; } = "";
        public string AdditionalField3 { get; set; } = "";
        public string AdditionalField4 { get; set; } = "";
        public string AdditionalField5 { get; set; } = "";
        public string AdditionalField6 { get; set; } = "";
        public string AdditionalField7 { get; set; } = "";
        public string AdditionalField8 { get; set; } = "";
        public string AdditionalField9 { get; set; } = "";
        public string AdditionalField10 { get; set; } = "";
        public string AdditionalField11 { get; set; } = "";
        public string AdditionalField12 { get; set; } = "";
    }
}
