using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Interfaces;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Proxies
{
    /// <summary>
    /// Proxy used to to call /api/settings/License 
    /// </summary>
    public class LicenseProxy : ILicenseProxy
    {
        private readonly HttpClient httpClient;

        public LicenseProxy(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        /// <summary>
        /// Get the License of a hotel where hotelId is the Uid of hotel
        /// </summary>
        /// <param name="hotelId">the GUID that is used to retrieve a specific license</param>
        /// <returns></returns>
        public async Task<LicenseDTO> GetItem(string hotelId)
        {
            try
            {
                return await httpClient.GetFromJsonAsync<LicenseDTO>($"/api/settings/License/{hotelId}");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Post a LicenseDTO
        /// </summary>
        /// <param name="licenseDTO">LicenseDTO that is to be added</param>
        /// <returns></returns>
        public async Task<bool> PostItem(LicenseDTO licenseDTO)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PostAsJsonAsync($"/api/settings/License", licenseDTO);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return false;
        }

        /// <summary>
        /// Put a LicenseDTO
        /// </summary>
        /// <param name="id">The license id that is to be updated</param>
        /// <param name="licenseDTO">the LicenseDTO that is to be updated</param>
        /// <returns></returns>
        public async Task<bool> PutItem(Guid id, LicenseDTO licenseDTO)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PutAsJsonAsync($"/api/settings/License/{id}", licenseDTO);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return false;
        }
    }
}
