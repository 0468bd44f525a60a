/*
 * Async UI helpers for clipboard copy, map drawing, the signature pad, the carousel and Adyen
 * setup.
 */
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces
{
    public interface IJSHelperProxy
    {
        public Task CopyToClipboard(string text);

        public Task DrawMap(string latitude, string longitude);

        public Task InitSignature();

        public Task<string> GetSignature(string elementId);

        public Task ClearSignature();

        public Task InitCarousel();

        /// <summary>
        /// paymentMethodsResponse is a string, the same type that IAdyenProxy.GetPaymentMethods
        /// returns, and amount is passed as a string as well.
        /// </summary>
        public Task InitializeAdyenAsync(bool bTestAccount, string paymentMethodsResponse, System.Guid reservationId, string hotelId, string language, string amount, string currency);
    }
}
