/*
 * Shows a hotel's guest information entries as a searchable, filterable list, with a header and an
 * optional information widget, and builds its markup by hand in BuildRenderTree.
 * OnParametersSetAsync loads the entries through GuestInformationProxy and sorts them by Header.
 * ChangeSearchFilter, the search handlers, ClearSearch and MoveToHighlight each rebuild
 * GuestInformationDTOsToShow from that loaded list and set GuestInformationSearchFilter. The
 * render reads that filter to choose between flip cards for highlights and a list grouped by first
 * letter. MoveToHighlight and OnAfterRenderAsync share ScrollElement, so a scroll to an entry
 * happens once, after the list that contains it has rendered.
 */
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Majorsoft.Blazor.Components.Common.JsInterop.Scroll;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using InformationWidget = GuestJourney.Client.Pages.Frontend.Guest.Widgets.Information;

namespace GuestJourney.Client.Pages.Frontend.Guest.Pages
{
    public class GuestInformation : ComponentBase
    {
        /// <summary>
        /// Value-less attribute placed on every element this component emits. The literal markup
        /// strings below repeat the same text, so keep them in step if it changes.
        /// </summary>
        private const string ScopeAttribute = "guestInformation";
        /// <summary>
        /// Tab classes: the tab matching GuestInformationSearchFilter gets the bold variant and
        /// every other tab the regular one (see AddFilterTab).
        /// </summary>
        private const string ActiveFilterClass = "font-bold font-size10 d-flex";
        private const string InactiveFilterClass = "font-regular font-size10 d-flex";

        [Inject]
        private IStringLocalizer<GuestJourney.Client.Resources.App> Localizer { get; set; }

        [Inject]
        public IGuestInformationProxy GuestInformationProxy { get; set; }

        [Inject]
        public IJSHelperProxy JSHelperProxy { get; set; }
        
        [Inject]
        public IScrollHandler ScrollHandler { get; set; }

        [Parameter]
        public string HotelId { get; set; }

        [Parameter]
        public Languages Language { get; set; }

        [Parameter]
        public List<WidgetsDTO> Widgets { get; set; }

        [Parameter]
        public string HotelName { get; set; }

        /// <summary>
        /// Sets the content area's bottom offset to 95px when true and to 0 when false. It defaults
        /// to true when the parent passes nothing.
        /// </summary>
        [Parameter]
        public bool isFooterVisible { get; set; } = true;
        /// <summary>
        /// Full list as loaded and sorted by Header in OnParametersSetAsync. Every filter and
        /// search derives its result from this list and does not modify it.
        /// </summary>
        public List<GuestInformationDTO> GuestInformationDTOs { get; set; }
        /// <summary>
        /// Subset currently rendered. It is null until the first load completes, and the render
        /// checks for that.
        /// </summary>
        public List<GuestInformationDTO> GuestInformationDTOsToShow { get; set; }
        /// <summary>
        /// First widget of type InformationGuest taken from Widgets, or null. It is rendered only
        /// when its IsVisible is set.
        /// </summary>
        public WidgetsDTO WidgetInformation { get; set; }
        /// <summary>
        /// Written by the onchange binder of the search box in BuildRenderTree. It may be null,
        /// which the searches treat as an empty term.
        /// </summary>
        public string SearchValue { get; set; }
        /// <summary>
        /// Current filter. ChangeSearchFilter compares against it to skip rebuilding when the same
        /// tab is chosen again, and AddFilterTab uses it to style the active tab.
        /// </summary>
        public GuestInformationSearchFilter GuestInformationSearchFilter { get; set; }
        /// <summary>
        /// Id of an entry to scroll to after the next render. Empty or null means no scroll is
        /// pending.
        /// </summary>
        public string ScrollElement { get; set; }


        /// <summary>
        /// Runs the pending scroll only on a later render, after MoveToHighlight has switched to
        /// the grouped list whose entries carry ids of 'highlight-' plus GuestInformationId.
        /// Clearing ScrollElement afterwards stops every following render from scrolling again.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!string.IsNullOrEmpty(ScrollElement) && !firstRender)
            {
                await ScrollHandler.ScrollToElementByIdAsync("highlight-" + ScrollElement);
                ScrollElement = "";
            }
        }
        /// <summary>
        /// Reloads and re-sorts on every parameter change. It then forces the All view with
        /// firstLoad, so the list is rebuilt even when the filter already equals All; any filter or
        /// search the user had chosen is replaced.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            GuestInformationDTOs = await GuestInformationProxy.GetItems(Language, HotelId);
            GuestInformationDTOs = GuestInformationDTOs.OrderBy(x => x.Header).ToList();
            ChangeSearchFilter(GuestInformationSearchFilter.All, true);

            // When Widgets is null the assignment is skipped, so the widget found in an earlier
            // parameter set stays in place.
            if (Widgets != null)
                WidgetInformation = Widgets.FirstOrDefault(x => x.WidgetType == WidgetType.InformationGuest);
        }
        /// <summary>
        /// Rebuilds the visible list only when the requested filter differs from the current one or
        /// firstLoad is set. Highlights keeps entries with IsHighlight and orders them by Order;
        /// every other case orders by Header. The searches and ClearSearch also set the filter to
        /// All, so choosing the All tab afterwards does nothing and their result stays on screen.
        /// </summary>
        private void ChangeSearchFilter(GuestInformationSearchFilter guestInformationSearchFilter, bool firstLoad = false)
        {
            if (guestInformationSearchFilter != GuestInformationSearchFilter || firstLoad == true)
            {
                switch (guestInformationSearchFilter)
                {
                    case GuestInformationSearchFilter.Highlights:
                        GuestInformationDTOsToShow = GuestInformationDTOs.FindAll(x => x.IsHighlight == true).OrderBy(x => x.Order).ToList();
                        break;
                    case GuestInformationSearchFilter.All:
                        GuestInformationDTOsToShow = GuestInformationDTOs.OrderBy(x => x.Header).ToList();
                        break;
                    // Letter ranges test the start of the upper-cased Header, so 'breakfast'
                    // becomes 'BREAKFAST' and lands under A - E. A header beginning with a digit
                    // matches no range and appears only under All.
                    case GuestInformationSearchFilter.AE:
                        GuestInformationDTOsToShow = GuestInformationDTOs.FindAll(x => x.Header.ToUpper().StartsWith("A") ||
                                                                                        x.Header.ToUpper().StartsWith("B") ||
                                                                                        x.Header.ToUpper().StartsWith("C") ||
                                                                                        x.Header.ToUpper().StartsWith("D") ||
                                                                                        x.Header.ToUpper().StartsWith("E")).OrderBy(x => x.Header).ToList();
                        break;
                    case GuestInformationSearchFilter.FJ:
                        GuestInformationDTOsToShow = GuestInformationDTOs.FindAll(x => x.Header.ToUpper().StartsWith("F") ||
                                                                                        x.Header.ToUpper().StartsWith("G") ||
                                                                                        x.Header.ToUpper().StartsWith("H") ||
                                                                                        x.Header.ToUpper().StartsWith("I") ||
                                                                                        x.Header.ToUpper().StartsWith("J")).OrderBy(x => x.Header).ToList();
                        break;
                    case GuestInformationSearchFilter.KS:
                        GuestInformationDTOsToShow = GuestInformationDTOs.FindAll(x => x.Header.ToUpper().StartsWith("K") ||
                                                                                        x.Header.ToUpper().StartsWith("L") ||
                                                                                        x.Header.ToUpper().StartsWith("M") ||
                                                                                        x.Header.ToUpper().StartsWith("N") ||
                                                                                        x.Header.ToUpper().StartsWith("O") ||
                                                                                        x.Header.ToUpper().StartsWith("P") ||
                                                                                        x.Header.ToUpper().StartsWith("Q") ||
                                                                                        x.Header.ToUpper().StartsWith("R") ||
                                                                                        x.Header.ToUpper().StartsWith("S")).OrderBy(x => x.Header).ToList();
                        break;
                    case GuestInformationSearchFilter.TZ:
                        GuestInformationDTOsToShow = GuestInformationDTOs.FindAll(x => x.Header.ToUpper().StartsWith("T") ||
                                                                                        x.Header.ToUpper().StartsWith("U") ||
                                                                                        x.Header.ToUpper().StartsWith("V") ||
                                                                                        x.Header.ToUpper().StartsWith("W") ||
                                                                                        x.Header.ToUpper().StartsWith("X") ||
                                                                                        x.Header.ToUpper().StartsWith("Y") ||
                                                                                        x.Header.ToUpper().StartsWith("Z")).OrderBy(x => x.Header).ToList();
                        break;
                }

                // Stored after the rebuild so the next call and the tab styling see the new
                // filter.
                GuestInformationSearchFilter = guestInformationSearchFilter;
            }
        }
        /// <summary>
        /// Switches to the All view, which renders the grouped list carrying 'highlight-' ids, and
        /// records the entry id for OnAfterRenderAsync to scroll to. It sets the list directly
        /// instead of calling ChangeSearchFilter, so the rebuild happens even when All is already
        /// active.
        /// </summary>
        private void MoveToHighlight(string informationId, string firstLetter) 
        {
            GuestInformationSearchFilter = GuestInformationSearchFilter.All;
            GuestInformationDTOsToShow = GuestInformationDTOs.OrderBy(x => x.Header).ToList();
            ScrollElement = informationId;
        }
        /// <summary>
        /// Case-insensitive substring search over Header and Text, done by upper-casing both sides.
        /// An empty or null SearchValue matches every entry, since every string contains the empty
        /// string. The result is sorted by Header and shown under the All tab.
        /// </summary>
        private void SearchButton()
        {
            string searchValue = (SearchValue ?? "").ToUpper();
            GuestInformationSearchFilter = GuestInformationSearchFilter.All;
            GuestInformationDTOsToShow = GuestInformationDTOs.Where(x => x.Header.ToUpper().Contains(searchValue) || x.Text.ToUpper().Contains(searchValue)).OrderBy(x => x.Header).ToList();
        }
        /// <summary>
        /// Runs the same search as SearchButton from the input's keyup event, but only when the key
        /// code is Enter or NumpadEnter; any other key does nothing.
        /// </summary>
        private void Search(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                string searchValue = (SearchValue ?? "").ToUpper();
                GuestInformationSearchFilter = GuestInformationSearchFilter.All;
                GuestInformationDTOsToShow = GuestInformationDTOs.Where(x => x.Header.ToUpper().Contains(searchValue) || x.Text.ToUpper().Contains(searchValue)).OrderBy(x => x.Header).ToList();
            }
        }
        /// <summary>
        /// Shows the loaded list itself rather than a sorted copy. That list is already in Header
        /// order from OnParametersSetAsync, so the result matches the All view.
        /// </summary>
        private void ClearSearch()
        {
            SearchValue = "";
            GuestInformationSearchFilter = GuestInformationSearchFilter.All;
            GuestInformationDTOsToShow = GuestInformationDTOs;
        }

        /// <summary>
        /// Hand-built render tree with a fixed sequence number for each source position. The filter
        /// tabs are wrapped in regions so that AddFilterTab can reuse its own numbers 0 to 6 on
        /// every call.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Resolved once per render. searchText serves both as the input placeholder and as the
            // button caption.
            string folderTitle = Localizer["Gaestemappe"];
            string searchText = Localizer["Suchen"];

            // Page header with title and search box
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "content-container-guestinformation font-size12 text-center d-flex");
            builder.AddAttribute(2, ScopeAttribute);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "text-left");
            builder.AddAttribute(5, ScopeAttribute);
            builder.OpenElement(6, "label");
            builder.AddAttribute(7, "class", "font-bold d-block");
            builder.AddAttribute(8, ScopeAttribute);
            // The title is the folder text alone, or the folder text followed by a space and
            // HotelName when a hotel name is set.
            builder.AddContent(9, !string.IsNullOrEmpty(HotelName) ? folderTitle + " " + HotelName : folderTitle);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "text-right align-self-center d-flex");
            builder.AddAttribute(12, ScopeAttribute);

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "d-flex");
            builder.AddAttribute(15, ScopeAttribute);
            builder.AddMarkupContent(16, "<span class=\"icon-search\" guestInformation></span>");
            builder.OpenElement(17, "input");
            builder.AddAttribute(18, "type", "text");
            // Keyup runs Search, which acts only on Enter.
            builder.AddAttribute(19, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, Search));
            builder.AddAttribute(20, "placeholder", searchText);
            // These three lines reproduce a two-way binding. The value attribute shows
            // SearchValue, the onchange binder writes the typed text back, and
            // SetUpdatesAttributeName tells the renderer that onchange updates the value
            // attribute, so its stored copy of the input stays in sync.
            builder.AddAttribute(21, "value", BindConverter.FormatValue(SearchValue));
            builder.AddAttribute(22, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => SearchValue = value, SearchValue));
            builder.SetUpdatesAttributeName("value");
            builder.AddAttribute(23, ScopeAttribute);
            builder.CloseElement();
            builder.OpenElement(24, "span");
            builder.AddAttribute(25, "class", "oi oi-x");
            builder.AddAttribute(26, "style", "margin:2px 10px");
            // The clear icon runs ClearSearch, which empties SearchValue and restores the full
            // list.
            builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearSearch));
            builder.AddAttribute(28, ScopeAttribute);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, ScopeAttribute);
            builder.OpenElement(31, "button");
            builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SearchButton));
            builder.AddAttribute(33, ScopeAttribute);
            builder.AddContent(34, searchText);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            // Content area
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "index-container");
            builder.AddAttribute(37, "style", isFooterVisible ? "bottom: 95px;" : "bottom: 0;");
            builder.AddAttribute(38, ScopeAttribute);

            // The widget appears only when one of type InformationGuest was found and it is marked
            // visible.
            if (WidgetInformation != null && WidgetInformation.IsVisible)
            {
                builder.OpenComponent<InformationWidget>(39);
                builder.AddAttribute(40, "WidgetsDTO", WidgetInformation);
                builder.CloseComponent();
            }

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "guestinformation-container");
            builder.AddAttribute(43, ScopeAttribute);

            // Filter tabs
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "guestinformation-container-header");
            builder.AddAttribute(46, ScopeAttribute);
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "d-flex");
            builder.AddAttribute(49, ScopeAttribute);

            // Each tab sits in its own region because AddFilterTab always starts at sequence 0.
            // The empty labels are emitted between the tabs.
            builder.OpenRegion(50);
            AddFilterTab(builder, GuestInformationSearchFilter.All, Localizer["Alle"]);
            builder.CloseRegion();
            builder.AddMarkupContent(51, "<label guestInformation></label>");
            builder.OpenRegion(52);
            AddFilterTab(builder, GuestInformationSearchFilter.AE, "A - E");
            builder.CloseRegion();
            builder.AddMarkupContent(53, "<label guestInformation></label>");
            builder.OpenRegion(54);
            AddFilterTab(builder, GuestInformationSearchFilter.FJ, "F - J");
            builder.CloseRegion();
            builder.AddMarkupContent(55, "<label guestInformation></label>");
            builder.OpenRegion(56);
            AddFilterTab(builder, GuestInformationSearchFilter.KS, "K - S");
            builder.CloseRegion();
            builder.AddMarkupContent(57, "<label guestInformation></label>");
            builder.OpenRegion(58);
            AddFilterTab(builder, GuestInformationSearchFilter.TZ, "T - Z");
            builder.CloseRegion();

            builder.CloseElement();
            builder.CloseElement();

            // The Highlights filter renders flip cards in the Order sequence set by
            // ChangeSearchFilter. Every other filter renders the grouped list.
            if (GuestInformationSearchFilter == GuestInformationSearchFilter.Highlights)
            {
                // Highlights as flip cards
                builder.OpenElement(59, "div");
                builder.AddAttribute(60, "class", "guestinformation-container-content-highlights");
                builder.AddAttribute(61, ScopeAttribute);
                if (GuestInformationDTOsToShow != null)
                {
                    foreach (GuestInformationDTO information in GuestInformationDTOsToShow)
                    {
                        builder.OpenElement(62, "div");
                        builder.AddAttribute(63, "class", "flip-card");
                        builder.AddAttribute(64, ScopeAttribute);
                        builder.OpenElement(65, "div");
                        builder.AddAttribute(66, "class", "flip-card-inner");
                        builder.AddAttribute(67, ScopeAttribute);

                        builder.OpenElement(68, "div");
                        builder.AddAttribute(69, "class", "flip-card-front d-flex");
                        // The front of the card uses the picture as a data URL, with PictureType
                        // as the media type and the bytes as base64. With no picture bytes the
                        // style is empty.
                        builder.AddAttribute(70, "style", information.Picture != null && information.Picture.Length != 0
                            ? "background-image:url('data:" + information.PictureType + ";base64, " + Convert.ToBase64String(information.Picture) + "')"
                            : "");
                        builder.AddAttribute(71, ScopeAttribute);
                        builder.OpenElement(72, "label");
                        builder.AddAttribute(73, "class", "text-center text-uppercase font-regular font-size12");
                        builder.AddAttribute(74, ScopeAttribute);
                        builder.AddContent(75, information.Header);
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.OpenElement(76, "div");
                        builder.AddAttribute(77, "class", "flip-card-back d-flex");
                        builder.AddAttribute(78, ScopeAttribute);
                        builder.OpenElement(79, "label");
                        builder.AddAttribute(80, "class", "text-center font-regular font-size11");
                        builder.AddAttribute(81, ScopeAttribute);
                        // Text is inserted as raw markup rather than encoded text, so any HTML
                        // stored in it is rendered as HTML.
                        builder.AddContent(82, (MarkupString)information.Text);
                        builder.CloseElement();
                        builder.CloseElement();

                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
            }
            else
            {
                // Entries grouped by first letter
                builder.OpenElement(83, "div");
                builder.AddAttribute(84, "class", "guestinformation-container-content");
                builder.AddAttribute(85, ScopeAttribute);
                // currentLetter holds the first letter of the group last opened, and a new header
                // row is emitted when an entry's first letter differs case-insensitively. Example:
                // 'Bar', 'bath', 'Cafe' produce a B row, no row for 'bath', then a C row. This
                // relies on the list being sorted by Header.
                string currentLetter = "";
                if (GuestInformationDTOsToShow != null)
                {
                    foreach (GuestInformationDTO information in GuestInformationDTOsToShow)
                    {
                        // Takes the Header's first character as written, so every Header must have
                        // at least one character.
                        string firstLetter = information.Header.Substring(0, 1);
                        if (currentLetter.ToUpper() != firstLetter.ToUpper())
                        {
                            builder.OpenElement(86, "div");
                            builder.AddAttribute(87, "class", "guestinformation-container-content-header d-flex");
                            // These attributes follow the Bootstrap collapse convention: the
                            // header targets elements whose class is collapse-element- plus the
                            // letter. Entries are rendered expanded through 'collapse show'.
                            builder.AddAttribute(88, "data-toggle", "collapse");
                            builder.AddAttribute(89, "data-target", ".collapse-element-" + firstLetter);
                            builder.AddAttribute(90, "aria-expanded", "true");
                            builder.AddAttribute(91, ScopeAttribute);
                            builder.OpenElement(92, "label");
                            builder.AddAttribute(93, "class", "font-bold font-size12");
                            builder.AddAttribute(94, ScopeAttribute);
                            builder.AddContent(95, firstLetter.ToUpper());
                            builder.CloseElement();
                            builder.AddMarkupContent(96, "<span class=\"icon-arrow\" guestInformation></span>");
                            builder.CloseElement();
                            currentLetter = firstLetter;
                        }

                        builder.OpenElement(97, "div");
                        // This id is the target of the scroll in OnAfterRenderAsync, and it exists
                        // only in this grouped view.
                        builder.AddAttribute(98, "id", "highlight-" + information.GuestInformationId.ToString());
                        builder.AddAttribute(99, "class", "guestinformation-container-content-element collapse show collapse-element-" + firstLetter);
                        builder.AddAttribute(100, ScopeAttribute);
                        builder.OpenElement(101, "label");
                        builder.AddAttribute(102, "class", "font-bold font-size11 d-block");
                        builder.AddAttribute(103, ScopeAttribute);
                        builder.AddContent(104, information.Header);
                        builder.CloseElement();
                        builder.OpenElement(105, "label");
                        builder.AddAttribute(106, "class", "font-regular font-size11 d-block");
                        builder.AddAttribute(107, ScopeAttribute);
                        builder.AddContent(108, (MarkupString)information.Text);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
        /// <summary>
        /// Emits one tab. Clicking it calls ChangeSearchFilter with the captured filter, and its
        /// class marks it active when that filter equals the current one. Its sequences start at 0,
        /// so callers must wrap each call in a region.
        /// </summary>
        private void AddFilterTab(RenderTreeBuilder builder, GuestInformationSearchFilter filter, string text)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeSearchFilter(filter)));
            builder.AddAttribute(2, "class", GuestInformationSearchFilter == filter ? ActiveFilterClass : InactiveFilterClass);
            builder.AddAttribute(3, ScopeAttribute);
            builder.OpenElement(4, "label");
            builder.AddAttribute(5, ScopeAttribute);
            builder.AddContent(6, text);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
