/*
 * Lists reservation link records per hotel and sends mail for one reservation, answering with a
 * bool.
 */
using GuestJourney.Shared.DTOs.Frontend;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces
{
    public interface ILinksProxy
    {
        public Task<List<ReservationLinkDTO>> GetReservationItems(string hotelId);

        public Task<bool> SendMail(Guid reservationId);
    }
}
