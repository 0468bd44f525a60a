/*
 * Async Adyen calls returning strings: payment methods for a reservation, and a check of a
 * redirect payment from its action, method and data; both take a testAccount flag.
 */
using GuestJourney.Shared.DTOs.Frontend;
using System;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces
{
    public interface IAdyenProxy
    {
        public Task<string> GetPaymentMethods(
            ReservationDTO reservationDTO, string hotelId, string language, bool testAccount);

        public Task<string> CheckRedirectPayment(Guid reservationId, string hotelId, bool testAccount, string action, string paymentMethod, string data);
    }
}
