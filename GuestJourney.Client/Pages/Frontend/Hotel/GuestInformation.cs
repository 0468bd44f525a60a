/*
 * Builds a guest-facing hotel information page. It picks German when the culture name contains
 * "DE" and English otherwise. It then asks the settings and widget proxies for data in that
 * language for the routed HotelId. The first settings record and the widgets sorted by Order feed
 * a header and a content component inside one container div.
 */
using GuestJourney.Client.Pages.Frontend.Guest.Pages;
using GuestJourney.Client.Shared;
using GuestJourney.Shared;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Frontend.Hotel
{
    [Layout(typeof(MainLayoutGuestApp))]
    [Route("/Home/guestinformation/{HotelId}")]
    public class GuestInformation : ComponentBase
    {
        [Parameter]
        public string HotelId { get; set; }

        [Inject] public IJSHelperProxy? JSHelperProxy { get; set; }
        [Inject] public IWidgetsProxy? WidgetsProxy { get; set; }
        [Inject] public IGeneralSettingsProxy? GeneralSettingsProxy { get; set; }

        public Languages Language { get; set; } = Languages.Englisch;
        public string Culture { get; set; } = "en-US";
        public List<WidgetsDTO> Widgets { get; set; }
        public GeneralSettingsDTO GeneralSettingsDTO { get; set; }

        /// <summary>
        /// Two-letter code of the active language; OnInitializedAsync sets it to "de" only after
        /// loading, and ChangeLanguage compares against it to skip switching to the same language.
        /// </summary>
        private string currentLanguage = "en";

        protected override async Task OnInitializedAsync()
        {
            Culture = CultureInfo.CurrentCulture.Name;
            // Upper-casing makes the test case-insensitive, so "de-DE" becomes "DE-DE" and selects
            // German, while "en-US" and "en-DE" keep the English default.
            if (Culture.Trim().ToUpper().StartsWith("DE"))
            {
                Language = Languages.Deutsch;
            }

            // Language is settled before this call, so both proxies are queried in the detected
            // language.
            await LoadData();

            if (Language == Languages.Deutsch)
            {
                currentLanguage = "de";
            }
        }

        private async Task ChangeLanguage(string newLanguage)
        {
            if (currentLanguage != newLanguage)
            {
                Languages languages = Languages.Englisch;
                if (newLanguage == "de")
                {
                    languages = Languages.Deutsch;
                }

                // Sets the default culture and UI culture to the chosen code, for example "de";
                // the page itself follows Language on the next render.
                var newCulture = new CultureInfo(newLanguage);
                CultureInfo.DefaultThreadCurrentCulture = newCulture;
                CultureInfo.DefaultThreadCurrentUICulture = newCulture;

                this.Language = languages;
                StateHasChanged();
            }
        }

        private async Task LoadData()
        {
            List<GeneralSettingsDTO> generalSettingList = await GeneralSettingsProxy.GetItems(Language, HotelId);
            if (generalSettingList != null)
            {
                // Only the first settings record is used; an empty list leaves this null, which
                // keeps the page from rendering.
                GeneralSettingsDTO = generalSettingList.FirstOrDefault();
            }

            Widgets = await WidgetsProxy.GetItems(Language, HotelId);
            if (Widgets != null)
            {
                // Widgets appear in ascending Order, so orders 3, 1, 2 render as 1, 2, 3.
                Widgets = Widgets.OrderBy(x => x.Order).ToList();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor can render before OnInitializedAsync finishes, so the page stays empty until
            // settings exist.
            if (GeneralSettingsDTO == null)
            {
                return;
            }

            // Sequence numbers are fixed literals so Blazor's diff can match the same elements
            // across renders.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "guestinformation-hotel-container");
            builder.AddAttribute(2, "guestInformation");

            builder.OpenComponent<Guest.Header>(3);
            builder.AddAttribute(4, "showLanguages", GeneralSettingsDTO.DisplayEnglischLanguage);
            builder.AddAttribute(5, "Logo", GeneralSettingsDTO.Logo);
            builder.AddAttribute(6, "LogoType", GeneralSettingsDTO.LogoType);
            builder.CloseComponent();

            builder.OpenComponent<Guest.Pages.GuestInformation>(7);
            builder.AddAttribute(8, "HotelId", HotelId);
            builder.AddAttribute(9, "Language", Language);
            builder.AddAttribute(10, "Widgets", Widgets);
            builder.AddAttribute(11, "isFooterVisible", false);
            builder.AddAttribute(12, "HotelName", GeneralSettingsDTO.HotelName);
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
