/*
 * Shows a logged-in user's guest guides as a list in which each row can open that guide's edit
 * page. On initialization it asks the account proxy for the current user. A missing or
 * unauthenticated user is sent to the login route; otherwise it loads that user's German items and
 * sorts them by guide type. The render method draws nothing until that list is set. Once it is, it
 * writes a fixed header with a help tooltip, then one row per guide, with headings placed in front
 * of certain guide types. Both the double-click on a name and the edit link go through Edit.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GuestJourney.Client.Resources;
using GuestJourney.Client.Shared;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace GuestJourney.Client.Pages.Backend
{
    [Layout(typeof(MainLayoutLoggedIn))]
    [Route("/guestguides")]
    public class GuestGuides : ComponentBase
    {
        [Inject]
        private IGuestGuidesProxy GuestGuidesProxy { get; set; }

        [Inject]
        private IAccountProxy AccountProxy { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private IStringLocalizer<App> Localizer { get; set; }

        /// <summary>
        /// Stays null until loading returns a list, and the render method relies on that to show an
        /// empty page in the meantime.
        /// </summary>
        public IEnumerable<GuestGuidesDTO> guestGuides { get; set; }
        CurrentUserDTO account { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Blazor can render while these awaits are pending, and at that point guestGuides is
            // still null, so nothing is drawn.
            account = await AccountProxy.CurrentUser();
            // After this redirect guestGuides is never assigned, so the page keeps rendering
            // nothing.
            if (account == null || !account.IsAuthenticated) { navigationManager.NavigateTo("/login/false"); }
            else
            {
                // The language is always Deutsch here; only the account id changes what is
                // fetched.
                guestGuides = await GuestGuidesProxy.GetItems(Languages.Deutsch, account.Id);
                // OrderBy is deferred and stable: the sequence is re-sorted on each enumeration,
                // and guides of equal type keep the proxy's order. A null result leaves
                // guestGuides null and the page empty.
                if (guestGuides != null) { guestGuides = guestGuides.OrderBy(x => x.GuestGuideType); }
            }
        }

        /// <summary>
        /// Builds the edit route from the guide id, so a guide with id 7 leads to /guestguides/7.
        /// </summary>
        void Edit(GuestGuidesDTO _guestGuide)
        {
            navigationManager.NavigateTo("/guestguides/" + _guestGuide.GuestGuideId.ToString());
        }

        /// <summary>
        /// Emits the header block and then the nested list containers; every OpenElement here is
        /// matched by a CloseElement further down.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (guestGuides != null)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "backend-content");
                __builder.AddAttribute(2, "guestGuides");
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "class", "header-fixed");
                __builder.AddAttribute(5, "guestGuides");
                __builder.OpenElement(6, "label");
                __builder.AddAttribute(7, "guestGuides");
                __builder.AddContent(8, Localizer["GaesteGuide"].Value);
                __builder.AddContent(9, " ");
                __builder.OpenElement(10, "span");
                __builder.AddAttribute(11, "data-tooltip", Localizer["HilfeGaesteGuide"].Value);
                __builder.AddAttribute(12, "data-tooltip-position", "bottom");
                __builder.AddAttribute(13, "guestGuides");
                __builder.AddMarkupContent(14, "<span class=\"oi oi-info\" guestGuides></span>");
                // Closes, in order, the tooltip span, the title label and the header div.
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(15, "\r\n\r\n        ");
                __builder.OpenElement(16, "div");
                __builder.AddAttribute(17, "class", "content-nofooter");
                __builder.AddAttribute(18, "guestGuides");
                __builder.OpenElement(19, "div");
                __builder.AddAttribute(20, "class", "content-container");
                __builder.AddAttribute(21, "guestGuides");
                __builder.OpenElement(22, "div");
                __builder.AddAttribute(23, "class", "content-list");
                __builder.AddAttribute(24, "guestGuides");
                // Every item reuses the same sequence numbers, because the renderer diffs by fixed
                // numbers per code position, not per loop pass.
                foreach (var item in guestGuides)
                {
                    // A heading goes before each item of these three types, not once per group.
                    // Sorting keeps items of one type together, but two HomePreCheckin items would
                    // each get their own heading; other types get none.
                    if (item.GuestGuideType == GuestGuideType.HomePreCheckin)
                    {
                        __builder.OpenElement(25, "label");
                        __builder.AddAttribute(26, "class", "content-header font-weight-bold");
                        __builder.AddAttribute(27, "guestGuides");
                        __builder.AddContent(28, Localizer["GaesteGuideHome"].Value);
                        __builder.CloseElement();
                    }
                    else if (item.GuestGuideType == GuestGuideType.AddressData)
                    {
                        __builder.OpenElement(29, "label");
                        __builder.AddAttribute(30, "class", "content-header font-weight-bold");
                        __builder.AddAttribute(31, "guestGuides");
                        __builder.AddContent(32, Localizer["GaesteGuideGaestedaten"].Value);
                        __builder.CloseElement();
                    }
                    else if (item.GuestGuideType == GuestGuideType.Invoice)
                    {
                        __builder.OpenElement(33, "label");
                        __builder.AddAttribute(34, "class", "content-header font-weight-bold");
                        __builder.AddAttribute(35, "guestGuides");
                        __builder.AddContent(36, Localizer["GaesteGuideRechnung"].Value);
                        __builder.CloseElement();
                    }
                    __builder.OpenElement(37, "div");
                    __builder.AddAttribute(38, "class", "d-flex");
                    __builder.AddAttribute(39, "guestGuides");
                    __builder.OpenElement(40, "label");
                    // The foreach variable is fresh on each pass, so each lambda edits its own
                    // row's guide.
                    __builder.AddAttribute(41, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Edit(item)));
                    __builder.AddAttribute(42, "guestGuides");
                    __builder.AddContent(43, item.Name);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(44, "\r\n                            ");
                    __builder.OpenElement(45, "a");
                    __builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Edit(item)));
                    __builder.AddAttribute(47, "guestGuides");
                    __builder.AddContent(48, Localizer["Bearbeiten"].Value);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                // Closes content-list, content-container, content-nofooter and backend-content,
                // mirroring the opens before the loop.
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
    }
}
