/*
 * Feeds the reservation widget: the parent passes the reservation, settings and language, and each
 * parameter update picks the category name to show. The markup counts nights as whole days between
 * departure and arrival, and shows room and floor only for status "1".
 */
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using GuestJourney.Client.Resources;
using System;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Frontend.Guest.Widgets
{
    public partial class ReservationData
    {

        [Inject]
        IStringLocalizer<App> Localizer { get; set; }

        [Parameter]
        public ReservationDTO ReservationDTO { get; set; }

        [Parameter]
        public GeneralSettingsDTO GeneralSettingsDTO { get; set; }
        
        [Parameter]
        public Languages Language { get; set; }

        string categoryName;
        protected override async Task OnParametersSetAsync()
        {
            categoryName = ReservationDTO.CategoryName;
            // The German name stays as the fallback, so language en with a blank English name
            // still shows the German name.
            if (Language == Languages.Englisch && !String.IsNullOrWhiteSpace(ReservationDTO.CategoryName_EN))
            {
                categoryName = ReservationDTO.CategoryName_EN;
            }
        }
    }
}
