/*
 * Reads a hotel's Adyen payment mappings and writes back a whole list in one PutItem call that
 * returns a bool.
 */
using GuestJourney.Shared.DTOs.Backend;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces
{
    public interface IPaymentMappingsProxy
    {
        public Task<List<PaymentMappingDTO>> GetItemsAdyen(string hotelId);

        public Task<bool> PutItem(List<PaymentMappingDTO> paymentMappingDTOs);
    }
}
