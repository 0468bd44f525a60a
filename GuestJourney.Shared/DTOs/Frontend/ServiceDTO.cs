/*
 * One booked service line of a reservation, with quantity, item and total amounts and the account
 * it belongs to; ReservationDTO.AmountServices sums TotalAmount.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
namespace GuestJourney.Shared.DTOs.Frontend
{
    public class ServiceDTO
    {
        [Key]
        public Guid Id { get; set; }
        public string HotelId { get; set; }
        public Guid ReservationId { get; set; }
        public string Number { get; set; }
        public string Description { get; set; }
        public string Description_EN { get; set; }
        public decimal Quantity { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal ItemAmount { get; set; }
        public int Account { get; set; }
        public bool Arrangement { get; set; }
        public bool InvoicePrinted { get; set; }

        /// <summary>
        /// Boolean view over Account that XML serialization skips. It reads true only when Account
        /// is 1, and setting true stores 1 while false stores 2. An Account of 0 or 3 reads false
        /// here and in IsAccount2.
        /// </summary>
        [XmlIgnore]
        public bool IsAccount1
        {
            get
            {
                if (Account == 1) return true; else return false;
            }
            set
            {
                if (value == true) Account = 1; else Account = 2;
            }
        }
        [XmlIgnore]
        public bool IsAccount2
        {
            get
            {
                if (Account == 2) return true; else return false;
            }
            // Mirror of IsAccount1: setting false moves the line to account 1.
            set
            {
                if (value == true) Account = 2; else Account = 1;
            }
        }
    }
}
