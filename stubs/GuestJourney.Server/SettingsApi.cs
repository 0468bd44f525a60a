// Stand-in for the backend's settings API: the same create, read, update and delete for every kind of
// settings, the hotel's general settings, e-mail templates, payment mappings and the licence.
using GuestJourney.Shared;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;

namespace GuestJourney.Server
{
    public static class SettingsApi
    {
        public static string HotelId(this ClaimsPrincipal user) => user.FindFirstValue(ClaimTypes.NameIdentifier);

        public static void Map(IEndpointRouteBuilder api, Store store)
        {
            MapKind(api, "AdditionalQuestions", store.AdditionalQuestions);
            MapKind(api, "AddressFields", store.AddressFields);
            MapKind(api, "AutoMessages", store.AutoMessages);
            MapKind(api, "GuestGuides", store.GuestGuides);
            MapKind(api, "GuestInformation", store.GuestInformation);
            MapKind(api, "HouseInformation", store.HouseInformation);
            MapKind(api, "TextTemplates", store.TextTemplates);
            MapKind(api, "Widgets", store.Widgets);
            MapKind(api, "GeneralSettings", store.GeneralSettings, false);
            MapKind(api, "EmailTemplate", store.EmailTemplates, false, false);

            api.MapGet("/api/settings/GeneralSettings/{hotelId}", (string hotelId) => store.GeneralSettings.Of(hotelId));
            api.MapGet("/api/settings/GeneralSettings/{id:guid}/{hotelId}/{language}", (Guid id, string hotelId) =>
                store.GeneralSettings.Of(hotelId).FirstOrDefault(x => x.Id == id));

            api.MapGet("/api/settings/EmailTemplate/{hotelId}/{language}/{type}", (string hotelId, Languages language, EmailTemplateType type) =>
            {
                var template = store.EmailTemplates.Of(hotelId).FirstOrDefault(x => x.Language == language && x.EmailTemplateType == type);
                return template ?? new EmailTemplateDTO { HotelId = hotelId, Language = language, EmailTemplateType = type };
            });

            // The images of the e-mail editor's image tool, answered with the URL that serves them.
            api.MapPost("/api/settings/emailtemplate/upload/image/{hotelId}/{type}", async (HttpRequest request, IFormFile file) =>
            {
                using var content = new MemoryStream();
                await file.CopyToAsync(content);
                var id = Guid.NewGuid();
                store.Images[id] = (content.ToArray(), file.ContentType);
                return new { url = $"{request.Scheme}://{request.Host}/api/settings/emailtemplate/image/{id}" };
            }).RequireAuthorization().DisableAntiforgery();
            api.MapGet("/api/settings/emailtemplate/image/{id:guid}", (Guid id) =>
                store.Images.TryGetValue(id, out var image) ? Results.File(image.Content, image.ContentType) : Results.NotFound());

            api.MapGet("/api/settings/PaymentMappings/Adyen/{hotelId}", (string hotelId) =>
            {
                if (!store.PaymentMappings.Any(x => x.HotelId == hotelId))
                {
                    store.PaymentMappings.AddRange(PaymentMappings.List_ZahlartenAdyen.Select(x => new PaymentMappingDTO
                    {
                        Id = Guid.NewGuid(), HotelId = hotelId, PaymentMethod = x.Name, PaymentMethodShort = x.ShortName, PaymentType = PaymentType.Adyen
                    }));
                }
                return store.PaymentMappings.Where(x => x.HotelId == hotelId && x.PaymentType == PaymentType.Adyen);
            });
            api.MapPut("/api/settings/PaymentMappings", (List<PaymentMappingDTO> mappings, ClaimsPrincipal user) =>
            {
                store.PaymentMappings.RemoveAll(x => x.HotelId == user.HotelId());
                mappings.ForEach(x => x.HotelId = user.HotelId());
                store.PaymentMappings.AddRange(mappings);
                return Results.Ok();
            }).RequireAuthorization();

            // The licence server's stand-in: every module off, and no licence can be saved.
            api.MapGet("/api/settings/License/{hotelId}", (string hotelId) => new LicenseDTO { HotelId = hotelId });
            api.MapPost("/api/settings/License", () => Results.StatusCode(StatusCodes.Status403Forbidden));
            api.MapPut("/api/settings/License/{id:guid}", () => Results.StatusCode(StatusCodes.Status403Forbidden));
        }

        /// <summary>
        /// Lists and entries are read by hotel and language (the guest app reads them signed out); they are
        /// written by the signed-in hotel, for itself.
        /// </summary>
        private static void MapKind<T>(IEndpointRouteBuilder api, string name, Kind<T> kind, bool reads = true, bool deletes = true) where T : class, new()
        {
            var route = "/api/settings/" + name;
            if (reads)
            {
                api.MapGet(route + "/{hotelId}/{language}", (string hotelId, Languages language) => kind.Localized(hotelId, language));
                api.MapGet(route + "/{id:guid}/{hotelId}/{language}", (Guid id, string hotelId, Languages language) =>
                    kind.Find(id, hotelId, language));
            }
            api.MapPost(route, (T item, ClaimsPrincipal user) =>
            {
                kind.SetHotel(item, user.HotelId());
                if (kind.Id(item) == Guid.Empty)
                {
                    kind.SetId(item, Guid.NewGuid());
                }
                kind.Items.Add(item);
                return Results.Ok();
            }).RequireAuthorization();
            api.MapPut(route + "/{id:guid}", (Guid id, T item, ClaimsPrincipal user) =>
            {
                var index = kind.Items.FindIndex(x => kind.Id(x) == id && kind.Hotel(x) == user.HotelId());
                if (index < 0)
                {
                    return Results.NotFound();
                }
                kind.SetId(item, id);
                kind.SetHotel(item, user.HotelId());
                kind.Items[index] = item;
                return Results.Ok();
            }).RequireAuthorization();
            if (deletes)
            {
                api.MapDelete(route + "/{id:guid}", (Guid id, ClaimsPrincipal user) =>
                    kind.Items.RemoveAll(x => kind.Hotel(x) == user.HotelId() && (kind.Group(x) == id || kind.Id(x) == id)) > 0
                        ? Results.Ok() : Results.NotFound()).RequireAuthorization();
            }
        }
    }
}
