/*
 * Renders the staff list of reservations that have chat messages as a hand-built render tree, with
 * a refresh button, filter choices, a search box and a sortable table. The parent supplies the
 * full list, the active filter and the callbacks. OnParametersSet copies that list into
 * ReservationChatMessageDTOsToShow. Search and OrderColumn then replace it with filtered or sorted
 * lists, and the table renders from it. Choosing a filter, refreshing and opening a chat are not
 * handled here; they are passed up through the EventCallback parameters.
 */
using GuestJourney.Client.Shared;
using GuestJourney.Shared.DTOs.Frontend;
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
    public class ChatList : ComponentBase
    {
        /// <summary>
        /// Valueless attribute added to every element rendered here. The hard-coded markup strings
        /// also spell it out as chatList, so renaming it means changing those literals too.
        /// </summary>
        private const string ScopeAttribute = "chatList";
        /// <summary>
        /// Used only for displaying Arrival and Departure in cells, e.g. the 5th day of the 3rd
        /// month shows as 05.03.yyyy. Search does not use this format.
        /// </summary>
        private const string DateFormat = "dd.MM.yyyy";

        /// <summary>
        /// Shared by the dropdown and the button row so both show the same filters in the same
        /// order. Each TextKey is looked up through Localizer.
        /// </summary>
        private static readonly (ChatFilter Filter, string TextKey)[] FilterOptions =
        {
            (ChatFilter.Unread, "ReservierungenUngelesen"),
            (ChatFilter.Read, "ReservierungenGelesen"),
            (ChatFilter.Future, "ReservierungenZukunft"),
            (ChatFilter.Inhouse, "ReservierungenImHaus")
        };

        #region parameters
        [Inject]
        private IStringLocalizer<Resources.App> Localizer { get; set; }

        [Inject]
        public IChatMessagesProxy ChatMessagesProxy { get; set; }

        [Parameter]
        public Languages Language { get; set; }

        /// <summary>
        /// Full, unfiltered list from the parent. When it is null, the component shows the Loader
        /// instead of the controls and table.
        /// </summary>
        [Parameter]
        public List<ReservationChatMessageDTO> ReservationChatMessageDTOs { get; set; }

        /// <summary>
        /// Only marks which filter button is active. The component never filters by it itself; a
        /// new choice is reported through ChangeFilter.
        /// </summary>
        [Parameter]
        public ChatFilter Filter { get; set; }

        [Parameter]
        public EventCallback<ChatFilter> ChangeFilter { get; set; }

        [Parameter]
        public EventCallback OnRefresh { get; set; }

        [Parameter]
        public EventCallback<ReservationChatMessageDTO> ShowReservationChat { get; set; }
        #endregion

        /// <summary>
        /// Always derived from ReservationChatMessageDTOs, either filtered by Search or sorted by
        /// OrderColumn. It is reset to the full list on every parameter set.
        /// </summary>
        public List<ReservationChatMessageDTO> ReservationChatMessageDTOsToShow { get; set; } // needed for the search field
        /// <summary>
        /// Live text of the search box, updated on every input event by the binder in
        /// BuildSearchField.
        /// </summary>
        public string SearchValue { get; set; }
        /// <summary>
        /// Term of the last executed Search. Highlighting uses this value rather than SearchValue,
        /// so typing without searching leaves the marks unchanged.
        /// </summary>
        public string SearchedValue { get; set; }
        /// <summary>
        /// Initial order is by unread message count, ascending. The name must equal one of the case
        /// labels in OrderColumn and the columnName values passed to BuildColumnHeader.
        /// </summary>
        public string OrderColumnName { get; set; } = "Messages";
        public bool OrderColumnAsc { get; set; } = true;

        #region methods
        /// <summary>
        /// Runs whenever the parent passes parameters, e.g. after a refresh or filter change. It
        /// discards any search result and clears the box and its highlighting, but keeps the chosen
        /// sort column and direction.
        /// </summary>
        protected override void OnParametersSet()
        {
            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOs; // initializing the dtos needed for the search field
            SearchValue = "";
            SearchedValue = "";
            OrderColumn();
        }
        #endregion
        #region events
        private async Task OnChangeFilter(ChatFilter filter)
        {
            await ChangeFilter.InvokeAsync(filter);
        }

        private async Task OnDblClickReservation(ReservationChatMessageDTO reservation)
        {
            await ShowReservationChat.InvokeAsync(reservation);
        }

        /// <summary>
        /// Always filters from the full parameter list, not from the current shown list, so each
        /// search starts fresh. An empty SearchValue matches every row because Contains("") is
        /// true.
        /// </summary>
        private void Search()
        {
            if (ReservationChatMessageDTOs != null)
            {
                // Dates are matched against their default ToString text and case-sensitively.
                // Company, Name and ReservationNumber are upper-cased on both sides, so "mai"
                // matches "Maier". Null text fields are skipped instead of throwing.
                ReservationChatMessageDTOsToShow = ReservationChatMessageDTOs.Where(x =>
                (x.Arrival.ToString().Contains(SearchValue) ||
                x.Departure.ToString().Contains(SearchValue) ||
                (x.Company != null && x.Company.ToUpper().Contains(SearchValue.ToUpper())) ||
                (x.Name != null && x.Name.ToUpper().Contains(SearchValue.ToUpper())) ||
                (x.ReservationNumber != null && x.ReservationNumber.ToUpper().Contains(SearchValue.ToUpper())))).ToList();
                // Stored only after filtering so the highlighted cells match the rows just
                // selected.
                SearchedValue = SearchValue;
                StateHasChanged();
            }

        }

        /// <summary>
        /// Clicking the current sort column flips its direction. Clicking another column switches
        /// to it ascending. For example, Name then Name gives descending by Name; then Arrival
        /// gives ascending by Arrival.
        /// </summary>
        private void ChangeOrder(string columnName)
        {
            if (columnName == OrderColumnName)
            {
                OrderColumnAsc = !OrderColumnAsc;
            }
            else
            {
                OrderColumnName = columnName;
                OrderColumnAsc = true;
            }
            OrderColumn();
        }

        /// <summary>
        /// Replaces the shown list with a newly sorted list, so the parent's list is never
        /// reordered. LINQ OrderBy is stable, so equal keys keep their previous relative order.
        /// </summary>
        private void OrderColumn()
        {
            if (ReservationChatMessageDTOsToShow != null)
            {
                // For the string columns the default comparer places null values first when
                // ascending.
                switch (OrderColumnName)
                {
                    case "Messages":
                        if (OrderColumnAsc)
                        {
                            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOsToShow.OrderBy(x => x.UnreadMessages).ToList();
                        }
                        else
                        {
                            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOsToShow.OrderByDescending(x => x.UnreadMessages).ToList();
                        }
                        break;
                    case "Arrival":
                        if (OrderColumnAsc)
                        {
                            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOsToShow.OrderBy(x => x.Arrival).ToList();
                        }
                        else
                        {
                            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOsToShow.OrderByDescending(x => x.Arrival).ToList();
                        }
                        break;
                    case "Departure":
                        if (OrderColumnAsc)
                        {
                            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOsToShow.OrderBy(x => x.Departure).ToList();
                        }
                        else
                        {
                            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOsToShow.OrderByDescending(x => x.Departure).ToList();
                        }
                        break;
                    case "Name":
                        if (OrderColumnAsc)
                        {
                            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOsToShow.OrderBy(x => x.Name).ToList();
                        }
                        else
                        {
                            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOsToShow.OrderByDescending(x => x.Name).ToList();
                        }
                        break;
                    case "Company":
                        if (OrderColumnAsc)
                        {
                            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOsToShow.OrderBy(x => x.Company).ToList();
                        }
                        else
                        {
                            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOsToShow.OrderByDescending(x => x.Company).ToList();
                        }
                        break;
                    case "ResNr":
                        if (OrderColumnAsc)
                        {
                            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOsToShow.OrderBy(x => x.ReservationNumber).ToList();
                        }
                        else
                        {
                            ReservationChatMessageDTOsToShow = ReservationChatMessageDTOsToShow.OrderByDescending(x => x.ReservationNumber).ToList();
                        }
                        break;
                    // An unknown column name leaves the current order untouched.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Wired to the input's onkeydown. The oninput binder updates SearchValue on every
        /// keystroke, so the value is current when Enter is pressed. Both the main and keypad Enter
        /// keys start a search.
        /// </summary>
        protected async Task OnKeyUp(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                Search();
            }
        }
        #endregion

        #region rendering
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "content-container-chatlist");
            builder.AddAttribute(2, ScopeAttribute);
            // Null here means the parent has not supplied a list yet; an empty list still renders
            // the controls and an empty table.
            if (ReservationChatMessageDTOsToShow == null)
            {
                builder.OpenComponent<Loader>(3);
                builder.CloseComponent();
            }
            else
            {
                BuildRefreshButton(builder);
                BuildFilterDropdown(builder);
                BuildFilterButtons(builder);
                BuildSearchField(builder);
                BuildTable(builder);
            }
            builder.CloseElement();
        }

        private void BuildRefreshButton(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "filter-buttons");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "button");
            // The refresh only raises OnRefresh; new data arrives as parameters, which then rerun
            // OnParametersSet.
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnRefresh.InvokeAsync()));
            builder.AddAttribute(5, ScopeAttribute);
            builder.AddContent(6, Localizer["Aktualisieren"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildFilterDropdown(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "dropdown filter-buttons-reservation-dropdown");
            builder.AddAttribute(2, ScopeAttribute);
            // Raw markup bypasses ScopeAttribute, so the chatList attribute is written into the
            // string by hand.
            builder.AddMarkupContent(3, "<button class=\"btn dropdown-toggle\" type=\"button\" data-bs-toggle=\"dropdown\" aria-expanded=\"false\" chatList>Filter wählen</button>\r\n");
            builder.OpenElement(4, "ul");
            builder.AddAttribute(5, "class", "dropdown-menu");
            builder.AddAttribute(6, ScopeAttribute);
            foreach (var option in FilterOptions)
            {
                // The lambda below captures this per-iteration local, so each item raises its own
                // filter value.
                var filter = option.Filter;
                builder.OpenElement(7, "li");
                builder.AddAttribute(8, ScopeAttribute);
                builder.OpenElement(9, "button");
                builder.AddAttribute(10, "type", "button");
                // The item whose filter equals the Filter parameter gets the extra filter-active
                // class.
                builder.AddAttribute(11, "class", Filter == filter ? "filter-active dropdown-item" : "dropdown-item");
                builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnChangeFilter(filter)));
                builder.AddAttribute(13, ScopeAttribute);
                builder.AddContent(14, Localizer[option.TextKey].Value);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildFilterButtons(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "filter-buttons filter-buttons-reservation d-flex flex-wrap");
            builder.AddAttribute(2, ScopeAttribute);
            foreach (var option in FilterOptions)
            {
                var filter = option.Filter;
                builder.OpenElement(3, "button");
                // The same active-marking rule as the dropdown, with no class text for inactive
                // buttons.
                builder.AddAttribute(4, "class", Filter == filter ? "filter-active" : "");
                builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnChangeFilter(filter)));
                builder.AddAttribute(6, ScopeAttribute);
                builder.AddContent(7, Localizer[option.TextKey].Value);
                builder.CloseElement();
                builder.AddMarkupContent(8, "\r\n");
            }
            builder.CloseElement();
        }

        private void BuildSearchField(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "filter-buttons");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "input");
            // Manual equivalent of a value binding. The value attribute and oninput binder keep
            // SearchValue in sync, and SetUpdatesAttributeName lets the renderer treat value as
            // updated by the browser.
            builder.AddAttribute(4, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyUp));
            builder.AddAttribute(5, "value", BindConverter.FormatValue(SearchValue));
            builder.AddAttribute(6, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => SearchValue = value, SearchValue));
            builder.SetUpdatesAttributeName("value");
            builder.AddAttribute(7, ScopeAttribute);
            builder.CloseElement();
            builder.AddMarkupContent(8, "\r\n");
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Search));
            builder.AddAttribute(11, ScopeAttribute);
            builder.AddContent(12, "Suchen");
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildTable(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "class", "table table-hover");
            builder.AddAttribute(4, ScopeAttribute);

            builder.OpenElement(5, "thead");
            builder.AddAttribute(6, ScopeAttribute);
            builder.OpenElement(7, "tr");
            builder.AddAttribute(8, ScopeAttribute);
            // Empty header for the first column, which holds the open-chat link in each row.
            builder.AddMarkupContent(9, "<th chatList></th>");
            // Each header reserves a block of ten sequence numbers, because BuildColumnHeader uses
            // offsets 0 to 4 from its base.
            BuildColumnHeader(builder, 10, "Messages", "NeueNachrichten", "width:220px");
            BuildColumnHeader(builder, 20, "Arrival", "Anreise");
            BuildColumnHeader(builder, 30, "Departure", "Abreise");
            BuildColumnHeader(builder, 40, "Name", "Name");
            BuildColumnHeader(builder, 50, "Company", "Firma");
            BuildColumnHeader(builder, 60, "ResNr", "ResNr");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(70, "tbody");
            builder.AddAttribute(71, ScopeAttribute);
            // Rows come from the filtered and sorted list, never directly from the parameter list.
            foreach (var reservation in ReservationChatMessageDTOsToShow)
            {
                BuildReservationRow(builder, reservation);
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Clicking the header calls ChangeOrder with columnName. textKey is only the Localizer key
        /// for the visible caption.
        /// </summary>
        private void BuildColumnHeader(RenderTreeBuilder builder, int sequence, string columnName, string textKey, string style = null)
        {
            builder.OpenElement(sequence, "th");
            // The style attribute is skipped when no style is given; its sequence number then
            // stays unused.
            if (style != null)
            {
                builder.AddAttribute(sequence + 1, "style", style);
            }
            builder.AddAttribute(sequence + 2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeOrder(columnName)));
            builder.AddAttribute(sequence + 3, ScopeAttribute);
            builder.AddContent(sequence + 4, Localizer[textKey].Value);
            builder.CloseElement();
        }

        private void BuildReservationRow(RenderTreeBuilder builder, ReservationChatMessageDTO reservation)
        {
            builder.OpenElement(0, "tr");
            // Both a double-click on the row and a click on the link span in the first cell raise
            // ShowReservationChat with this reservation.
            builder.AddAttribute(1, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDblClickReservation(reservation)));
            builder.AddAttribute(2, ScopeAttribute);

            builder.OpenElement(3, "td");
            builder.AddAttribute(4, ScopeAttribute);
            builder.OpenElement(5, "span");
            builder.AddAttribute(6, "class", "link-openReservation");
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDblClickReservation(reservation)));
            builder.AddAttribute(8, ScopeAttribute);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(9, "td");
            builder.AddAttribute(10, ScopeAttribute);
            // A badge is shown only for a positive unread count, so zero leaves the cell empty.
            if (reservation.UnreadMessages > 0)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "text-center");
                builder.AddAttribute(13, ScopeAttribute);
                builder.OpenElement(14, "label");
                builder.AddAttribute(15, "class", "newMessage rounded-circle");
                builder.AddAttribute(16, ScopeAttribute);
                builder.AddContent(17, reservation.UnreadMessages);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // Cell blocks start ten apart because BuildHighlightedCell uses offsets 0 to 7 from
            // its base.
            BuildHighlightedCell(builder, 20, reservation.Arrival.ToString(DateFormat));
            BuildHighlightedCell(builder, 30, reservation.Departure.ToString(DateFormat));
            BuildHighlightedCell(builder, 40, reservation.Name);
            BuildHighlightedCell(builder, 50, reservation.Company);
            BuildHighlightedCell(builder, 60, reservation.ReservationNumber);

            builder.CloseElement();
        }

        // marks the part of the text that matches the last search in yellow
        private void BuildHighlightedCell(RenderTreeBuilder builder, int sequence, string text)
        {
            // Used only as a flag for whether the last search term occurs in this cell's text.
            string match = "";
            // A null cell text or an empty or missing last search term skips highlighting
            // altogether.
            if (text != null && SearchedValue != null && SearchedValue != "")
            {
                int index = text.ToUpper().IndexOf(SearchedValue.ToUpper());
                if (index >= 0)
                {
                    match = text.Substring(index, SearchedValue.Length);
                }
            }

            builder.OpenElement(sequence, "td");
            builder.AddAttribute(sequence + 1, ScopeAttribute);
            // Without a match the text is written as a single plain content node.
            if (match == "")
            {
                builder.AddContent(sequence + 2, text);
            }
            else
            {
                // start marks the end of the last highlighted part. Each loop writes the plain
                // text before the next match, then the match in a yellow span, keeping the cell's
                // original casing.
                int start = 0;
                // Example: text "Maier-Maier" with term "mai" finds positions 0 and 6. The loop
                // writes "", span "Mai", "er-", span "Mai", and then the tail "er".
                int position = text.IndexOf(SearchedValue, StringComparison.OrdinalIgnoreCase);
                while (position >= 0)
                {
                    builder.AddContent(sequence + 3, text.Substring(start, position - start));
                    builder.OpenElement(sequence + 4, "span");
                    builder.AddAttribute(sequence + 5, "style", "background-color: var(--Yellow)");
                    builder.AddContent(sequence + 6, text.Substring(position, SearchedValue.Length));
                    builder.CloseElement();
                    // Continuing after the whole match means occurrences never overlap.
                    start = position + SearchedValue.Length;
                    position = text.IndexOf(SearchedValue, start, StringComparison.OrdinalIgnoreCase);
                }
                // Writes whatever follows the last match, which may be an empty string.
                builder.AddContent(sequence + 7, text.Substring(start));
            }
            builder.CloseElement();
        }
        #endregion
    }
}
