/*
 * Holds one reservation: identifiers, stay dates, room and category, guest counts, amounts, booked
 * services, payments, several addresses, guest data state, weather text, invoice split settings
 * and a QR code. AmountServices and AmountPayments are computed sums marked XmlIgnore, so XML
 * serialization skips them. The constructor creates every list and most address objects, so
 * Orderer is the only address that starts null.
 */
using GuestJourney.Shared.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace GuestJourney.Shared.DTOs.Frontend
{
    public class ReservationDTO
    {
        public ReservationDTO()
        {
            InvoiceAddress = new AddressDTO();
            Services = new List<ServiceDTO>();
            ReservationAddress = new AddressDTO();
            Guests = new List<AddressDTO>();
            Payments = new List<PaymentDTO>();
            InvoiceRecipientAccount1_Address = new AddressDTO();
            InvoiceRecipientAccount2_Address = new AddressDTO();
        }

        [Key]
        public Guid Id { get; set; }
        public string HotelId { get; set; }

        public string Password { get; set; }

        public string GastNr { get; set; }

        public string RegNr { get; set; }

        public string BelegNr { get; set; }

        public DateTime Arrival { get; set; }

        public DateTime Departure { get; set; }

        public string RoomNumber { get; set; }

        public string Floor { get; set; }

        public string ReservationStatus { get; set; }

        public string Category { get; set; }

        public string CategoryName { get; set; }

        public string CategoryName_EN { get; set; }

        public int NumberOfGuests { get; set; }

        public int NumberOfAdults { get; set; }

        public int NumberOfChildren { get; set; }

        /// <summary>
        /// Stored values, not derived from Services or Payments, so they can differ from
        /// AmountServices and AmountPayments.
        /// </summary>
        public double TotalAmount { get; set; }

        public double OutstandingAmount { get; set; }

        public List<ServiceDTO> Services { get; set; }

        [XmlIgnore]
        public decimal AmountServices
        {
            get
            {
                // Adds each service's TotalAmount, and a null list gives 0; services of 10.50 and
                // 4.50 yield 15.00.
                decimal amountServices = 0;
                if (Services != null)
                {
                    for (int i = 0; i < Services.Count; i++)
                    {
                        amountServices = amountServices + Services[i].TotalAmount;
                    }
                }

                return amountServices;
            }
        }

        public List<PaymentDTO> Payments { get; set; }

        [XmlIgnore]
        public decimal AmountPayments
        {
            get
            {
                // Same pattern over each payment's Amount; payments of 100 and 20 give 120, and a
                // null list gives 0.
                decimal amountPayments = 0;
                if (Payments != null)
                {
                    for (int i = 0; i < Payments.Count; i++)
                    {
                        amountPayments = amountPayments + Payments[i].Amount;
                    }
                }

                return amountPayments;
            }
        }

        public bool PayAtReception { get; set; }

        public AddressDTO ReservationAddress { get; set; }

        /// <summary>
        /// Not created by the constructor, so it is null until assigned.
        /// </summary>
        public AddressDTO Orderer { get; set; }

        public AddressDTO InvoiceAddress { get; set; }

        public List<AddressDTO> Guests { get; set; }

        public string Link { get; set; }

        public bool GuestDataReady { get; set; }

        public bool GuestDataCancel { get; set; }

        public string Signature { get; set; }

        public string GuestDataHtml { get; set; }

        public string WeatherDescription { get; set; }

        public string WeatherTemperature { get; set; }

        public string WeatherIcon { get; set; }

        /// <summary>
        /// Each account type pairs with the _Address object of the same number below.
        /// </summary>
        public InvoiceRecipientAccountType InvoiceRecipientAccount1 { get; set; }

        public InvoiceRecipientAccountType InvoiceRecipientAccount2 { get; set; }

        public AddressDTO InvoiceRecipientAccount1_Address { get; set; }

        public AddressDTO InvoiceRecipientAccount2_Address { get; set; }

        public bool InvoiceSplit { get; set; }

        /// <summary>
        /// Nullable, so null keeps an unknown state apart from false.
        /// </summary>
        public bool? GroupBooking { get; set; }

        public string AdyenOrderId { get; set; }

        /// <summary>
        /// Raw image bytes, which JSON serializers write as base64 text.
        /// </summary>
        public byte[] QrCode { get; set; }

        public bool SendNoEmail { get; set; }

        public bool HideInvoice { get; set; }
    }
}
