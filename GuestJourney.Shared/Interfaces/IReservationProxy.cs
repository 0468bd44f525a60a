/*
 * Async reservation read by id, language and hotel, an update, and a hotel-scoped check that
 * returns a bool.
 */
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using System;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces
{
    public interface IReservationProxy
    {
        public Task<ReservationDTO> GetItem(Guid id, Languages language, string hotelId);

        /// <summary>
        /// Callers that leave out updateLastChange pass true.
        /// </summary>
        public Task<bool> PutItem(Guid id, ReservationDTO item, bool updateLastChange = true);

        public Task<bool> CheckReservation(string hotelId, ReservationDTO reservationDTO);
    }
}
