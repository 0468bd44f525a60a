/*
 * Builds a hotel's reservation-link page directly with a RenderTreeBuilder instead of Razor
 * markup. OnInitializedAsync checks the licence, loads the general settings and the reservations,
 * and fills both ReservationLinkDTOs, the loaded set, and ReservationLinkDTOsToShow, the rows
 * actually drawn. Search filters the loaded set into the shown list and records SearchedValue,
 * which RenderHighlightedCell later uses to mark hits. SortColumn reorders only the shown list and
 * remembers the choice in SortingValue, so each header can toggle direction. BuildRenderTree hands
 * the work to helpers that each open their own region, so every helper numbers its frames from
 * zero without clashing with its caller.
 */
using GuestJourney.Client.Pages.Frontend.Guest;
using GuestJourney.Client.Resources;
using GuestJourney.Client.Shared;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Frontend.Hotel
{
    /// <summary>
    /// The HotelId route segment feeds every proxy call, the redirect target and the copied guest
    /// link.
    /// </summary>
    [Route("/Links/{HotelId}")]
    public class LinkList : ComponentBase
    {
        /// <summary>
        /// Added as a valueless attribute to almost every element this page emits, so styles can be
        /// scoped to this page's markup; new elements without it fall outside those rules.
        /// </summary>
        private const string ScopeAttribute = "linkList";

        [Inject]
        IStringLocalizer<App> Localizer { get; set; }

        [Parameter]
        public string HotelId { get; set; }

        [Inject]
        ILinksProxy LinksProxy { get; set; }

        [Inject]
        ILicenseProxy LicenseProxy { get; set; }

        [Inject]
        public IGeneralSettingsProxy GeneralSettingsProxy { get; set; }

        [Inject]
        IJSHelperProxy JSHelperProxy { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        public LicenseDTO LicenseDTO { get; set; }

        /// <summary>
        /// Passed to the settings lookup; because it starts as German, initialisation also sets
        /// currentLanguage to "de".
        /// </summary>
        public Languages Language { get; set; } = Languages.Deutsch;

        private string currentLanguage = "en";

        /// <summary>
        /// Everything returned for the hotel, in server order. Sorting never reorders it because
        /// SortColumn builds new lists, so a new search always filters the unsorted set.
        /// </summary>
        public List<ReservationLinkDTO> ReservationLinkDTOs { get; set; }

        /// <summary>
        /// Null until loading finishes, which BuildRenderTree shows as a loader. Right after
        /// loading or refreshing it is the same list instance as ReservationLinkDTOs.
        /// </summary>
        public List<ReservationLinkDTO> ReservationLinkDTOsToShow { get; set; }

        public GeneralSettingsDTO GeneralSettingsDTO { get; set; }

        /// <summary>
        /// Bound to the search box and updated on every keystroke, while filtering happens only
        /// when Search runs.
        /// </summary>
        public string SearchValue { get; set; }

        /// <summary>
        /// Term of the last search run, kept apart from SearchValue so highlighting follows what
        /// the shown rows were filtered by, not what is currently typed.
        /// </summary>
        public string SearchedValue { get; set; }

        /// <summary>
        /// Last applied sort; each header compares it with its own ascending value to decide
        /// whether its next click sorts ascending or descending.
        /// </summary>
        public Sorting SortingValue { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Without a licence that includes the guest app the page redirects instead of loading
            // anything, leaving GeneralSettingsDTO null so only the loader renders until
            // navigation happens.
            LicenseDTO = await LicenseProxy.GetItem(HotelId);

            if (LicenseDTO == null || !LicenseDTO.GuestApp)
                navigationManager.NavigateTo($"/Home/guestinformation/{HotelId}", false);
            else
            {
                var result = await GeneralSettingsProxy.GetItems(Language, HotelId);

                if (result != null)
                {
                    // Only the first settings record is used; if the proxy returns null or an
                    // empty list, GeneralSettingsDTO stays null and the page keeps showing the
                    // loader.
                    GeneralSettingsDTO = result.FirstOrDefault();
                }

                ReservationLinkDTOs = await LinksProxy.GetReservationItems(HotelId);
                ReservationLinkDTOsToShow = ReservationLinkDTOs;
                // Starts empty rather than null so the binder and a first search work; an empty
                // term matches every row because Contains of an empty string is true.
                SearchValue = "";
                
                if (Language == Languages.Deutsch)
                {
                    currentLanguage = "de";
                }
                
            }
        }

        private async Task OnChangeLanguage(string newLanguage)
        {
            if (currentLanguage != newLanguage)
            {
                var newLanguageFound = Languages.Deutsch;

                if (newLanguage == "de")
                {
                    newLanguageFound = Languages.Deutsch;
                }
                else
                {
                    newLanguageFound = Languages.Englisch;
                }

                var cultureInfo = new CultureInfo(newLanguage);
                CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
                CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;

                Language = newLanguageFound;
                currentLanguage = newLanguage;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Reloads from the server, makes the shown list the full list again and clears the search
        /// box and its highlighting; rows come back in server order because no sort is reapplied
        /// here.
        /// </summary>
        private async Task Refresh()
        {
            ReservationLinkDTOs = await LinksProxy.GetReservationItems(HotelId);
            ReservationLinkDTOsToShow = ReservationLinkDTOs;
            SearchValue = "";
            SearchedValue = "";
            StateHasChanged();
        }

        /// <summary>
        /// Filters the full loaded set, not the current view, so a new term never narrows an
        /// earlier result. Email is matched case-sensitively, the reservation number
        /// case-insensitively by upper-casing both sides, and arrival and departure in the
        /// dd.MM.yyyy form they are shown in. Does nothing while the list is still null.
        /// </summary>
        private void Search()
        {
            if (ReservationLinkDTOs != null)
            {
                ReservationLinkDTOsToShow = ReservationLinkDTOs.Where(x =>
                    (x.Email != null && x.Email.ToString().Contains(SearchValue)) ||
                    x.Arrival.ToString("dd.MM.yyyy").Contains(SearchValue) ||
                    x.Departure.ToString("dd.MM.yyyy").Contains(SearchValue) ||
                    (x.ReservationNumber != null && x.ReservationNumber.ToUpper().Contains(SearchValue.ToUpper()))).ToList();

                // Recording the term only here means highlighting changes when a search is run,
                // not while typing.
                SearchedValue = SearchValue;

                StateHasChanged();
            }
        }

        /// <summary>
        /// Wired to the input's keydown event; either Enter key runs the same search as the button.
        /// </summary>
        protected async Task OnKeyUp(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                Search();
            }
        }

        /// <summary>
        /// Asks the proxy to resend the invitation for one reservation; the table is not reloaded
        /// afterwards.
        /// </summary>
        private async Task SendMail(Guid reservationId)
        {
            await LinksProxy.SendMail(reservationId);
        }

        /// <summary>
        /// Reorders only the shown, possibly filtered rows and always produces a new list.
        /// Ascending on the booleans puts false before true, so incomplete reservations come first;
        /// with the default string comparer, null emails or reservation numbers sort first
        /// ascending.
        /// </summary>
        private void SortColumn(Sorting sorting)
        {
            SortingValue = sorting;

            switch (sorting)
            {
                case Sorting.EmailAsc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderBy(x => x.Email).ToList();
                    break;
                case Sorting.EmailDesc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderByDescending(x => x.Email).ToList();
                    break;
                case Sorting.ArrivalAsc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderBy(x => x.Arrival).ToList();
                    break;
                case Sorting.ArrivalDesc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderByDescending(x => x.Arrival).ToList();
                    break;
                case Sorting.DepartureAsc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderBy(x => x.Departure).ToList();
                    break;
                case Sorting.DepartureDesc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderByDescending(x => x.Departure).ToList();
                    break;
                case Sorting.ReservationNumberAsc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderBy(x => x.ReservationNumber).ToList();
                    break;
                case Sorting.ReservationNumberDesc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderByDescending(x => x.ReservationNumber).ToList();
                    break;
                case Sorting.GuestDataAsc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderBy(x => x.IsGuestDataReady).ToList();
                    break;
                case Sorting.GuestDataDesc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderByDescending(x => x.IsGuestDataReady).ToList();
                    break;
                case Sorting.PaidAsc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderBy(x => x.IsPaid).ToList();
                    break;
                case Sorting.PaidDesc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderByDescending(x => x.IsPaid).ToList();
                    break;
                case Sorting.CheckedInAsc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderBy(x => x.IsCheckedIn).ToList();
                    break;
                case Sorting.CheckedInDesc:
                    ReservationLinkDTOsToShow = ReservationLinkDTOsToShow.OrderByDescending(x => x.IsCheckedIn).ToList();
                    break;
            }
        }

        /// <summary>
        /// The outer div always renders; inside it, the header and table wait for
        /// GeneralSettingsDTO and the table also waits for the shown list, each gap showing a
        /// loader.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);

            if (GeneralSettingsDTO != null)
            {
                builder.OpenComponent<Header>(2);
                builder.AddAttribute(3, "showLanguages", GeneralSettingsDTO.DisplayEnglischLanguage);
                builder.AddAttribute(4, "Logo", GeneralSettingsDTO.Logo);
                builder.AddAttribute(5, "LogoType", GeneralSettingsDTO.LogoType);
                builder.CloseComponent();

                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "content-container-linklist");
                builder.AddAttribute(8, ScopeAttribute);

                if (ReservationLinkDTOsToShow == null)
                {
                    builder.OpenComponent<Loader>(9);
                    builder.CloseComponent();
                }
                else
                {
                    RenderToolbar(builder, 10);
                    RenderTable(builder, 11);
                }

                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<Loader>(12);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void RenderToolbar(RenderTreeBuilder builder, int sequence)
        {
            // OpenRegion restarts sequence numbering, so the literal numbers below only need to be
            // unique within this method.
            builder.OpenRegion(sequence);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Refresh));
            builder.AddAttribute(4, ScopeAttribute);
            builder.AddContent(5, Localizer["Aktualisieren"]);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, ScopeAttribute);
            builder.OpenElement(8, "input");
            builder.AddAttribute(9, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyUp));
            // The value, the oninput binder and SetUpdatesAttributeName together form a two-way
            // binding that updates SearchValue on each input event rather than on change.
            builder.AddAttribute(10, "value", BindConverter.FormatValue(SearchValue));
            builder.AddAttribute(11, "oninput", EventCallback.Factory.CreateBinder(this, value => SearchValue = value, SearchValue));
            builder.SetUpdatesAttributeName("value");
            builder.AddAttribute(12, ScopeAttribute);
            builder.CloseElement();
            builder.AddContent(13, " ");
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Search));
            builder.AddAttribute(16, ScopeAttribute);
            builder.AddContent(17, "Suchen");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseRegion();
        }

        private void RenderTable(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "class", "table table-hover");
            builder.AddAttribute(4, ScopeAttribute);

            builder.OpenElement(5, "thead");
            builder.AddAttribute(6, ScopeAttribute);
            builder.OpenElement(7, "tr");
            builder.AddAttribute(8, ScopeAttribute);
            RenderSortableHeader(builder, 9, "Emailadresse", Sorting.EmailAsc, Sorting.EmailDesc);
            RenderSortableHeader(builder, 10, "Anreise", Sorting.ArrivalAsc, Sorting.ArrivalDesc);
            RenderSortableHeader(builder, 11, "Abreise", Sorting.DepartureAsc, Sorting.DepartureDesc);
            RenderSortableHeader(builder, 12, "ResNr", Sorting.ReservationNumberAsc, Sorting.ReservationNumberDesc);
            RenderSortableHeader(builder, 13, "MeldescheinAusgefuellt", Sorting.GuestDataAsc, Sorting.GuestDataDesc);
            RenderSortableHeader(builder, 14, "Bezahlt", Sorting.PaidAsc, Sorting.PaidDesc);
            RenderSortableHeader(builder, 15, "Eingecheckt", Sorting.CheckedInAsc, Sorting.CheckedInDesc);

            // Two unlabelled header cells sit above the copy-link and resend-mail columns, keeping
            // header and body column counts equal.
            for (var i = 0; i < 2; i++)
            {
                builder.OpenElement(16, "th");
                builder.AddAttribute(17, ScopeAttribute);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(18, "tbody");
            builder.AddAttribute(19, ScopeAttribute);

            // Each row opens its own region at the same sequence number, so rows do not clash with
            // each other's frame numbers.
            foreach (var reservation in ReservationLinkDTOsToShow)
            {
                RenderRow(builder, 20, reservation);
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseRegion();
        }

        private void RenderSortableHeader(RenderTreeBuilder builder, int sequence, string titleKey, Sorting ascending, Sorting descending)
        {
            // Example: with SortingValue at ArrivalAsc, the Arrival header binds ArrivalDesc while
            // every other header binds its own ascending value, so repeated clicks toggle one
            // column and switching columns starts ascending. The callback has this component as
            // receiver, so after SortColumn the page re-renders and headers capture the new next
            // direction.
            var nextSorting = SortingValue == ascending ? descending : ascending;

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "class", "table-header-sortable");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SortColumn(nextSorting)));
            builder.AddAttribute(3, ScopeAttribute);
            // titleKey is a localizer key, not display text.
            builder.AddContent(4, Localizer[titleKey]);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderRow(RenderTreeBuilder builder, int sequence, ReservationLinkDTO reservation)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            builder.AddAttribute(1, ScopeAttribute);

            RenderHighlightedCell(builder, 2, reservation.Email);
            // Dates are shown as dd.MM.yyyy whatever the culture, and highlighting runs on this
            // formatted text.
            RenderHighlightedCell(builder, 3, reservation.Arrival.ToString("dd.MM.yyyy"));
            RenderHighlightedCell(builder, 4, reservation.Departure.ToString("dd.MM.yyyy"));
            RenderHighlightedCell(builder, 5, reservation.ReservationNumber);

            RenderCheckBoxCell(builder, 6, reservation.IsGuestDataReady);
            RenderCheckBoxCell(builder, 7, reservation.IsPaid);
            RenderCheckBoxCell(builder, 8, reservation.IsCheckedIn);

            builder.OpenElement(9, "td");
            builder.AddAttribute(10, ScopeAttribute);
            builder.OpenElement(11, "button");
            // Copies the guest's personal link, built from HotelId and this row's reservation id,
            // to the clipboard through the JS helper.
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                () => JSHelperProxy.CopyToClipboard($"{navigationManager.BaseUri}Home/{HotelId}/{reservation.ReservationId}")));
            builder.AddAttribute(13, ScopeAttribute);
            builder.AddContent(14, Localizer["LinkKopieren"]);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "td");
            builder.AddAttribute(16, ScopeAttribute);
            builder.OpenElement(17, "button");
            // The lambda captures this row's reservation, so each button resends only its own
            // invitation.
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SendMail(reservation.ReservationId)));
            builder.AddAttribute(19, ScopeAttribute);
            builder.AddContent(20, Localizer["EmailErneutSenden"]);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// First decides, case-insensitively, whether the cell contains the last searched term;
        /// with no term, null text or no hit the text is written unchanged. Otherwise it walks
        /// every occurrence, writing the text between hits as plain content and each hit inside a
        /// yellow span.
        /// </summary>
        private void RenderHighlightedCell(RenderTreeBuilder builder, int sequence, string text)
        {
            var match = "";

            if (text != null && !string.IsNullOrEmpty(SearchedValue))
            {
                var index = text.ToUpper().IndexOf(SearchedValue.ToUpper());

                if (index >= 0)
                {
                    // Takes the first hit in the text's own casing; it only tells whether the
                    // cell has a hit, each span shows its own hit.
                    match = text.Substring(index, SearchedValue.Length);
                }
            }

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, ScopeAttribute);

            if (match == "")
            {
                builder.AddContent(2, text);
            }
            else
            {
                // Example: text "AB12AB" with SearchedValue "ab": found is 0, so it writes "" and
                // a span, position becomes 2; found is 4, so it writes "12" and a span, position
                // becomes 6; IndexOf then returns -1 and the trailing Substring(6) is empty.
                var position = 0;
                var found = text.IndexOf(SearchedValue, StringComparison.InvariantCultureIgnoreCase);

                while (found >= 0 && found < text.Length)
                {
                    builder.AddContent(3, text.Substring(position, found - position));
                    builder.OpenElement(4, "span");
                    builder.AddAttribute(5, "style", "background-color: var(--Yellow)");
                    builder.AddContent(6, text.Substring(found, SearchedValue.Length));
                    builder.CloseElement();

                    // Math.Min keeps position within the text, so neither the next search start
                    // nor the final Substring can exceed its length.
                    position = Math.Min(text.Length, found + SearchedValue.Length);
                    found = text.IndexOf(SearchedValue, position, StringComparison.InvariantCultureIgnoreCase);
                }

                builder.AddContent(7, text.Substring(position));
            }

            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Read-only tick box: a bool passed for checked makes Blazor emit the attribute only when
        /// true, and disabled keeps staff from changing it here.
        /// </summary>
        private void RenderCheckBoxCell(RenderTreeBuilder builder, int sequence, bool isChecked)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, "style", "text-align-last:center");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "input");
            builder.AddAttribute(4, "type", "checkbox");
            builder.AddAttribute(5, "checked", isChecked);
            builder.AddAttribute(6, "disabled");
            builder.AddAttribute(7, ScopeAttribute);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
