/*
 * Fetches a QR code image for a reservation number from the user API; because the body is read as
 * JSON, the bytes must arrive as a base64 string, which System.Text.Json decodes into the byte
 * array.
 */
using GuestJourney.Shared.Interfaces;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    public class QrCodeProxy : IQrCodeProxy
    {
        private readonly HttpClient httpClient;

        public QrCodeProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<byte[]> GetQrCode(string reservationNumber)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<byte[]>($"/api/user/QrCode/{reservationNumber}");
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
