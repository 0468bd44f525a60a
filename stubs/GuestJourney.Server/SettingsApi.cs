// Stand-in for the backend's settings API.
using GuestJourney.Shared.DTOs.User;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace GuestJourney.Server
{
    public static class SettingsApi
    {
        public static void Map(IEndpointRouteBuilder api, Store store)
        {
            // The licence server's stand-in: every module off, and no licence can be saved.
            api.MapGet("/api/settings/License/{hotelId}", (string hotelId) => new LicenseDTO { HotelId = hotelId });
            api.MapPost("/api/settings/License", () => Results.StatusCode(StatusCodes.Status403Forbidden));
            api.MapPut("/api/settings/License/{id:guid}", () => Results.StatusCode(StatusCodes.Status403Forbidden));
        }
    }
}
