// Stand-in for the backend's guest-app API: reservations as the hotel's system delivers them, their chat,
// the weather and the QR code.
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using QRCoder;
using System;
using System.Linq;

namespace GuestJourney.Server
{
    /// <summary>
    /// Maps the guest-app HTTP routes onto the in-memory Store, so reservation and chat reads and
    /// writes go straight to its lists. A put replaces the whole stored object under the route's
    /// id, and a chat message is added only when its reservation and hotel match a stored
    /// reservation. The weather answer is fixed, and the QR code is drawn from the reservation
    /// number.
    /// </summary>
    public static class UserApi
    {
        public static void Map(IEndpointRouteBuilder api, Store store)
        {
            // null when the reservation is not there.
            api.MapGet("/api/user/Reservation/{id:guid}/{hotelId}/{language}", (Guid id, string hotelId) =>
                Results.Json(store.Reservations.FirstOrDefault(x => x.Id == id && x.HotelId == hotelId)));
            api.MapPut("/api/user/Reservation/{id:guid}/{updateLastChange}", (Guid id, ReservationDTO reservation) =>
            {
                var index = store.Reservations.FindIndex(x => x.Id == id);
                if (index < 0)
                {
                    return Results.NotFound();
                }
                reservation.Id = id;
                store.Reservations[index] = reservation;
                return Results.Ok();
            });
            // Answers 200 when the hotel's system no longer allows this check-in: the reservation is gone or
            // is not waiting for it.
            api.MapPost("/api/user/Reservation/{hotelId}", (string hotelId, ReservationDTO reservation) =>
            {
                var stored = store.Reservations.FirstOrDefault(x => x.Id == reservation.Id && x.HotelId == hotelId);
                return stored == null || stored.ReservationStatus != "0" ? Results.Ok() : Results.NoContent();
            });

            api.MapGet("/api/user/ChatMessage/{hotelId}/{reservationId:guid}", (string hotelId, Guid reservationId) =>
                store.ChatMessages.Where(x => x.HotelId == hotelId && x.ReservationId == reservationId).OrderBy(x => x.SendDateTime));
            api.MapPost("/api/user/ChatMessage", (ChatMessageDTO message) =>
            {
                if (!store.Reservations.Any(x => x.Id == message.ReservationId && x.HotelId == message.HotelId))
                {
                    return Results.NotFound();
                }
                message.Id = message.Id == Guid.Empty ? Guid.NewGuid() : message.Id;
                store.ChatMessages.Add(message);
                return Results.Ok();
            });
            api.MapPut("/api/user/ChatMessage/{id:guid}", (Guid id, ChatMessageDTO message) =>
            {
                var index = store.ChatMessages.FindIndex(x => x.Id == id);
                if (index < 0)
                {
                    return Results.NotFound();
                }
                message.Id = id;
                store.ChatMessages[index] = message;
                return Results.Ok();
            });

            // No weather service is reachable from here: the answer says so.
            api.MapGet("/api/user/WeatherData/{latitude}/{longitude}/{language}", (Languages language) => new WeatherDTO
            {
                Description = language == Languages.Englisch ? "no forecast available" : "keine Vorhersage verfügbar",
                Temperature = "–",
                Icon = "none"
            });

            api.MapGet("/api/user/QrCode/{reservationNumber}", (string reservationNumber) =>
            {
                using var data = new QRCodeGenerator().CreateQrCode(reservationNumber, QRCodeGenerator.ECCLevel.Q);
                return new BitmapByteQRCode(data).GetGraphic(8);
            });
        }
    }
}
