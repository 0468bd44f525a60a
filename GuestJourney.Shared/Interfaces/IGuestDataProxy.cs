/*
 * Guest data access for a reservation in a general form and an invoice form; each read takes the
 * reservation DTO, language and hotel, and each write is keyed by reservationId and returns a
 * bool.
 */
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using System;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces {
    public interface IGuestDataProxy {
        public Task<GuestDataDTO> GetItem(Guid id, Languages language, string hotelId, ReservationDTO reservationDTO);

        /// <summary>
        /// Only this write takes the guestDataReady and updateAfterSubmit flags.
        /// </summary>
        public Task<bool> PutItem(Guid reservationId, GuestDataDTO item, bool guestDataReady, bool updateAfterSubmit);

        public Task<GuestDataDTO> GetItemForInvoice(Guid id, Languages language, string hotelId, ReservationDTO reservationDTO);

        public Task<bool> PutItemForInvoice(Guid reservationId, GuestDataDTO item);
    }
}
