/*
 * Async fetch of QR code bytes for a reservation number.
 */
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces
{
    public interface IQrCodeProxy
    {
        public Task<byte[]> GetQrCode(string reservationNumber); 
    }
}
