/*
 * One payment on a reservation: account number, type, description, optional date and decimal
 * amount, plus Adyen order and hotline ids; ReservationDTO.AmountPayments sums the Amount values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Frontend
{
    public class PaymentDTO
    {
        [Key]
        public Guid Id { get; set; }
        public string HotelId { get; set; }
        public Guid ReservationId { get; set; }
        public int Account { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public DateTime? Date { get; set; }
        public decimal Amount { get; set; }

        public string AdyenOrderId { get; set; }
        public string HotlineId { get; set; }
    }
}
