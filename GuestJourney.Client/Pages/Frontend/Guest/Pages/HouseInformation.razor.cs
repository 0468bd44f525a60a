/*
 * Loads the hotel's house information entries for the given language and hotel each time
 * parameters are set, sorts them by their Order value, and the markup renders one element per
 * entry. After each render it asks the JavaScript helper to set up the carousel.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Frontend.Guest.Pages
{
    public partial class HouseInformation : ComponentBase
    {
        #region "Injections"
        [Inject] private IStringLocalizer<App> Localizer { get; set; }

        [Inject] public IHouseInformationProxy HouseInformationProxy { get; set; }

        [Inject] public IJSHelperProxy JSHelperProxy { get; set; }

        [Parameter] public string HotelId { get; set; }
        [Parameter] public GuestJourney.Shared.Enums.Languages Language { get; set; }
        #endregion

        public List<HouseInformationDTO> HouseInformationDTOs { get; set; }
        protected override async Task OnParametersSetAsync()
        {
            HouseInformationDTOs = await HouseInformationProxy.GetItems(Language, HotelId);
            // OrderBy is stable, so entries sharing an Order value keep the order the proxy
            // returned.
            HouseInformationDTOs = HouseInformationDTOs.OrderBy(x => x.Order).ToList();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs after every render, not just the first, so the carousel is set up again
            // whenever the list is redrawn.
            await JSHelperProxy.InitCarousel();
        }
    }
}
