// Stand-in for the backend's staff API: the hotel's chats and links, and the invitation mail, which is
// delivered to the pickup folder that the setting "MailPickupFolder" names.
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;

namespace GuestJourney.Server
{
    public static class StaffApi
    {
        public static void Map(IEndpointRouteBuilder api, Store store, string pickupFolder)
        {
            api.MapGet("/api/user/ChatMessage/{hotelId}", (string hotelId) => store.Reservations.Where(x => x.HotelId == hotelId).Select(reservation =>
            {
                var messages = store.ChatMessages.Where(x => x.ReservationId == reservation.Id).OrderBy(x => x.SendDateTime).ToList();
                return new ReservationChatMessageDTO
                {
                    ReservationId = reservation.Id, Arrival = reservation.Arrival, Departure = reservation.Departure,
                    Name = (reservation.ReservationAddress?.FirstName + " " + reservation.ReservationAddress?.LastName).Trim(),
                    Company = reservation.ReservationAddress?.Company, ReservationNumber = reservation.RegNr,
                    ChatMessageDTOs = messages, UnreadMessages = messages.Count(x => x.Sender != "Hotel" && !x.isRead)
                };
            }));

            api.MapGet("/api/user/Link/{hotelId}", (string hotelId) => store.Reservations.Where(x => x.HotelId == hotelId).Select(x => new ReservationLinkDTO
            {
                ReservationId = x.Id, Arrival = x.Arrival, Departure = x.Departure, ReservationNumber = x.RegNr, Email = x.ReservationAddress?.Email,
                IsGuestDataReady = x.GuestDataReady, IsPaid = x.OutstandingAmount <= 0, IsCheckedIn = x.ReservationStatus == "1"
            }));

            // The invitation: the hotel's InitialEmail template, filled in with the reservation.
            api.MapGet("/api/services/MailService/{reservationId:guid}", (HttpRequest request, Guid reservationId) =>
            {
                var reservation = store.Reservations.FirstOrDefault(x => x.Id == reservationId);
                var template = reservation == null ? null : store.EmailTemplates.Of(reservation.HotelId)
                    .Where(x => x.EmailTemplateType == EmailTemplateType.InitialEmail).OrderBy(x => x.Language).FirstOrDefault();
                var address = reservation?.ReservationAddress;
                if (template == null || string.IsNullOrEmpty(address?.Email))
                {
                    return false;
                }
                var settings = store.GeneralSettings.Of(reservation.HotelId).First();
                var link = $"{request.Scheme}://{request.Host}/Home/{reservation.HotelId}/{reservation.Id}";
                string Fill(string text) => (text ?? "")
                    .Replace("{Link}", $"<a href=\"{link}\">{WebUtility.HtmlEncode(string.IsNullOrEmpty(template.TextLink) ? link : template.TextLink)}</a>")
                    .Replace("{LetterSalutation}", address.LetterSalutation).Replace("{Salutation}", address.Salutation)
                    .Replace("{FirstName}", address.FirstName).Replace("{LastName}", address.LastName)
                    .Replace("{Arrival}", reservation.Arrival.ToString("dd.MM.yyyy")).Replace("{Departure}", reservation.Departure.ToString("dd.MM.yyyy"))
                    .Replace("{ResNr}", reservation.RegNr).Replace("{Category}", reservation.CategoryName)
                    .Replace("{NumberOfGuests}", reservation.NumberOfGuests.ToString()).Replace("{TotalAmount}", reservation.TotalAmount.ToString("N2"))
                    .Replace("{OutstandingAmount}", reservation.OutstandingAmount.ToString("N2"));
                Directory.CreateDirectory(pickupFolder);
                using var client = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = pickupFolder };
                using var mail = new MailMessage(string.IsNullOrEmpty(settings.HotelEmail) ? "guestjourney@localhost" : settings.HotelEmail, address.Email,
                    Fill(template.TextBetreff), Fill(template.Template)) { IsBodyHtml = true };
                client.Send(mail);
                return true;
            });
        }
    }
}
