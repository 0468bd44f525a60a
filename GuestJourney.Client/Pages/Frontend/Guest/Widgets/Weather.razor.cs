/*
 * Holds the weather widget's inputs. The markup renders only when the reservation has a non-empty
 * WeatherIcon, which becomes the icon's CSS class, beside today's client date and HotelCity.
 */
using GuestJourney.Shared.DTOs.Frontend;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using GuestJourney.Client.Resources;

namespace GuestJourney.Client.Pages.Frontend.Guest.Widgets
{
    public partial class Weather
    {

        [Inject]
        IStringLocalizer<App> Localizer { get; set; }

        [Parameter]
        public ReservationDTO ReservationDTO { get; set; }
        
        [Parameter]
        public string HotelCity { get; set; }
    }
}
