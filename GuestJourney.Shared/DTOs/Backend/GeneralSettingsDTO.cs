/*
 * Gathers one hotel's general settings: contact data with validation attributes, images as bytes
 * with their type strings, cancellation texts, default arrival and departure times, feature and
 * button switches, currency and payment options. Two members adjust or derive values: the homepage
 * setter adds a scheme, and CurrencySymbol follows from Currency. The constructor gives
 * PaymentMappings an empty list, so callers can add mappings without a null check.
 */
using GuestJourney.Shared.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Backend
{
    public class GeneralSettingsDTO
    {
        public GeneralSettingsDTO()
        {
            this.PaymentMappings = new List<PaymentMappingDTO>();
        }

        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }

        public string Username { get; set; }

        public string HotelName { get; set; }

        public string HotelStreet { get; set; }

        public string HotelPostalCode { get; set; }

        public string HotelCity { get; set; }
        public string HotelCountry { get; set; }

        [Phone]
        public string HotelTelefon { get; set; }

        [Phone]
        public string HotelFax { get; set; }

        /// <summary>
        /// Both attributes apply, so a null or empty address fails validation, as does a malformed
        /// one.
        /// </summary>
        [EmailAddress]
        [Required]
        public string HotelEmail { get; set; }

        /// <summary>
        /// Backing store for HotelHomepage, read and written only through that property.
        /// </summary>
        private string _HotelHomepage { get; set; }
        [Url]
        [Required]
        public string HotelHomepage
        {
            get { return _HotelHomepage; }
            set
            {
                _HotelHomepage = value;
                if (_HotelHomepage != null && _HotelHomepage != "" && !_HotelHomepage.ToUpper().Contains("HTTPS://") && !_HotelHomepage.ToUpper().Contains("HTTP://"))
                {
                    _HotelHomepage = "https://" + value;
                }
            }
        }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public byte[] Picture { get; set; }

        public string PictureType { get; set; }

        public byte[] Logo { get; set; }

        public string LogoType { get; set; }

        public string CancellationPolicyDE { get; set; }

        public string CancellationPolicyEN { get; set; }

        /// <summary>
        /// New instances start with these enum values rather than the enum's first member.
        /// </summary>
        public ArrivalTime ArrivalTime { get; set; } = ArrivalTime.T1400;

        public DepartureTime DepartureTime { get; set; } = DepartureTime.T1100;

        public bool DisplayEnglischLanguage { get; set; }

        public bool GuestDataMandatoryForCheckin { get; set; }

        public bool SendMailOnlyToGuestAccount2 { get; set; }

        public bool NoChat { get; set; }

        public bool NoGuestChat { get; set; }

        public bool NoCheckIn { get; set; }

        public bool NoCheckOut { get; set; }

        public bool NoCheckOutWithOutstandingAmount { get; set; }

        public bool SplitInvoice { get; set; }

        public string ChatName { get; set; }

        public Currency Currency { get; set; }
        /// <summary>
        /// Read-only: EUR gives "€", CHF gives "CHF", and any other Currency value falls back to
        /// "€".
        /// </summary>
        public string CurrencySymbol
        {
            get
            {
                switch (Currency)
                {
                    case Currency.EUR: return "€";
                    case Currency.CHF: return "CHF";
                }

                return "€";
            }
        }

        public bool HideGuestDataButton { get; set; }

        public bool HideHotelInformationButton { get; set; }

        public bool HideInvoiceButton { get; set; }

        public bool HideGuestInformationButton { get; set; }

        public bool IsAdyenActive { get; set; }

        public string AdyenMerchantId { get; set; }
        public List<PaymentMappingDTO> PaymentMappings { get; set; }
    }
}
