/*
 * Async read of a hotel's license by hotelId, plus create and update calls that return a bool.
 */
using GuestJourney.Shared.DTOs.User;
using System;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces
{
    public interface ILicenseProxy
    {
        public Task<LicenseDTO> GetItem(string hotelId);

        public Task<bool> PostItem(LicenseDTO licenseDTO);

        public Task<bool> PutItem(Guid id, LicenseDTO licenseDTO);
    }
}
