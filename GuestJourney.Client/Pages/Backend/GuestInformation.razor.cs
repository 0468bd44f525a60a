/*
 * Renders the guest information page for the signed-in hotel from a hand-built render tree. It
 * shows the hotel's guest-information widgets, a link to create an entry, and the entries as a
 * drag-and-drop sortable list with edit and delete actions. Data is loaded once, in German, during
 * initialization, and nothing renders until the entry list exists. Row drag events record the
 * dragged entry and the hovered target in fields that HandleDrop reads; HandleDrop then renumbers
 * every entry and sends each one back through the proxy. Deletion goes through a modal whose
 * visibility and target sit in two fields set by ShowDeleteDialog.
 */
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
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Backend
{
    [Route("/guestinformation")]
    [Layout(typeof(MainLayoutLoggedIn))]
    public class GuestInformation : ComponentBase
    {
        /// <summary>
        /// Bare attribute name stamped on every element and raw markup fragment this page emits;
        /// anything added here should carry it too, as every existing element does.
        /// </summary>
        private const string CssScope = "guestInformation";
        /// <summary>
        /// Red top border drawn on the hovered row, marking that the dragged entry will be inserted
        /// above it.
        /// </summary>
        private const string DragOverStyle = "border-style: solid none none none; border-color:red;";

        [Inject] private IStringLocalizer<App> Localizer { get; set; }
        [Inject] private IGuestInformationProxy GuestInformationProxy { get; set; }
        [Inject] private IWidgetsProxy WidgetsProxy { get; set; }
        [Inject] private IAccountProxy AccountProxy { get; set; }
        [Inject] private ILicenseProxy LicenseProxy { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Reassigned after each delete. HandleDrop changes Order on its items in place, which
        /// relies on each enumeration yielding the same objects.
        /// </summary>
        public IEnumerable<GuestInformationDTO> guestInformation { get; set; }
        public IEnumerable<WidgetsDTO> widgets { get; set; }

        public GuestInformationDTO guestInformationDelete { get; set; }
        /// <summary>
        /// Entry being dragged: set by a row's dragstart and cleared on dragend or after a drop.
        /// </summary>
        public GuestInformationDTO guestInformationDragDrop { get; set; }
        private bool showDeleteDialog = false;
        /// <summary>
        /// Hover target for the drop marker: null for none, an entry's GuestInformationId for a
        /// row, and Guid.Empty for the end-of-list zone.
        /// </summary>
        private Nullable<Guid> DragOverId = null;
        public LicenseDTO license { get; set; }

        private CurrentUserDTO account { get; set; }

        protected override async Task OnInitializedAsync()
        {
            account = await AccountProxy.CurrentUser();
            // The data fields stay null here, so BuildRenderTree emits nothing.
            if (account is null || !account.IsAuthenticated)
                navigationManager.NavigateTo("/login/false");
            else
            {
                // Entries and widgets are always requested in German on this page.
                guestInformation = await GuestInformationProxy.GetItems(Languages.Deutsch, account.Id);
                license = await LicenseProxy.GetItem(account.Id);
                widgets = await WidgetsProxy.GetItems(Languages.Deutsch, account.Id);
                // Only widgets of the InformationGuest type are listed here.
                widgets = widgets.Where(x => x.WidgetType == WidgetType.InformationGuest);
            }
        }

        private void Edit(GuestInformationDTO _guestInformation)
        {
            // Navigates by the entry's GuestInformationId, not by its Id.
            navigationManager.NavigateTo("/guestinformation/" + _guestInformation.GuestInformationId.ToString());
        }

        private void EditWidget(WidgetsDTO _widget)
        {
            navigationManager.NavigateTo("/widgets/" + _widget.WidgetId.ToString());
        }

        /// <summary>
        /// Stores the entry that the dialog names and that Delete removes.
        /// </summary>
        private void ShowDeleteDialog(GuestInformationDTO _guestInformation)
        {
            guestInformationDelete = _guestInformation;
            showDeleteDialog = true;
        }

        private void Close()
        {
            showDeleteDialog = false;
        }
        /// <summary>
        /// Uses the entry ShowDeleteDialog stored. The list is reloaded only when the delete
        /// succeeds, while the dialog closes either way.
        /// </summary>
        private async Task Delete()
        {
            if (await GuestInformationProxy.DeleteItem(guestInformationDelete.GuestInformationId))
            {
                guestInformation = await GuestInformationProxy.GetItems(Languages.Deutsch, account.Id);
            }
            showDeleteDialog = false;

        }

        /// <summary>
        /// sorting is the Order of the row dropped on, or -1 from the end zone. Entries at or above
        /// that Order move up one, the dragged entry takes the freed slot, and all entries are
        /// renumbered 0 to n-1 in order. Example: A0 B1 C2 D3 with A dropped on C gives C3, D4 and
        /// A2; sorted that is B1 A2 C3 D4, renumbered B0 A1 C2 D3.
        /// </summary>
        private async Task HandleDrop(int sorting)
        {
            // A drop with no drag started from a row, for example one started at the end zone, is
            // ignored.
            if (guestInformationDragDrop is null)
                return;

            if(sorting == -1)
            {
                // Dropping on the end zone places the entry one past the current highest Order, so
                // nothing is shifted.
                sorting = guestInformation.OrderBy(x => x.Order).Last().Order + 1;
            }

            guestInformation.Where(x => x.Order >= sorting).ToList().ForEach(x => x.Order++);
            guestInformationDragDrop.Order = sorting;
            int i = 0;
            // Renumbering closes the gaps and duplicates left by the shift. Every entry is sent
            // with PutItem, one request each, not only the moved ones.
            foreach (var item in guestInformation.OrderBy(x => x.Order).ToList())
            {
                item.Order = i++;
                await GuestInformationProxy.PutItem(item.Id, item);
            }
            // Clear the hover marker and the drag state so the next render shows no drop target.
            DragOverId = null;
            guestInformationDragDrop = null;
        }

        /// <summary>
        /// Sequence numbers are fixed literals per source position, as Blazor's diffing expects,
        /// and loop bodies reuse the same numbers on each pass. New elements need their own literal
        /// numbers, kept in code order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing renders before initialization has loaded the entries, or after it redirected
            // to login.
            if (guestInformation is null)
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "backend-content");
            builder.AddAttribute(2, CssScope);

            // Header
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "header-fixed");
            builder.AddAttribute(5, CssScope);
            builder.OpenElement(6, "label");
            builder.AddAttribute(7, CssScope);
            builder.AddContent(8, Localizer["Gaestemappe"].Value);
            builder.AddContent(9, " ");
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "data-tooltip", Localizer["HilfeGaestemappeTabelle"].Value);
            builder.AddAttribute(12, "data-tooltip-position", "bottom");
            builder.AddAttribute(13, CssScope);
            // Raw markup strings carry the scope attribute too, written directly into the text.
            builder.AddMarkupContent(14, "<span class=\"oi oi-info\" " + CssScope + "></span>");
            // These three close the tooltip span, the label and the header div, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(15, "\r\n\r\n        ");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "content-nofooter");
            builder.AddAttribute(18, CssScope);

            // Widgets
            if (widgets != null)
            {
                // Widgets, once loaded, are listed by Order. Double-clicking the name or using the
                // edit link opens the widget page.
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "content-container");
                builder.AddAttribute(21, CssScope);
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "content-list");
                builder.AddAttribute(24, CssScope);
                foreach (var item in widgets.OrderBy(x => x.Order))
                {
                    builder.OpenElement(25, "div");
                    builder.AddAttribute(26, "class", "d-flex");
                    builder.AddAttribute(27, CssScope);

                    builder.OpenElement(28, "label");
                    builder.AddAttribute(29, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditWidget(item)));
                    builder.AddAttribute(30, "style", "margin-top:0");
                    builder.AddAttribute(31, CssScope);
                    builder.AddContent(32, item.Name);
                    builder.AddContent(33, " ");
                    builder.OpenElement(34, "span");
                    builder.AddAttribute(35, "data-tooltip", Localizer["HilfeGaestemappeWidget"].Value);
                    builder.AddAttribute(36, "data-tooltip-position", "bottom");
                    builder.AddAttribute(37, CssScope);
                    builder.AddMarkupContent(38, "<span class=\"oi oi-info\" " + CssScope + "></span>");
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.AddMarkupContent(39, "\r\n                                ");

                    builder.OpenElement(40, "a");
                    builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditWidget(item)));
                    builder.AddAttribute(42, CssScope);
                    builder.AddContent(43, Localizer["Bearbeiten"].Value);
                    builder.CloseElement();

                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(44, "<hr " + CssScope + ">");
            }

            // New entry
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "content-container");
            builder.AddAttribute(47, CssScope);
            builder.OpenElement(48, "a");
            builder.AddAttribute(49, "class", "btn-new bold content-header");
            // The create link is a plain href handled by routing, with Guid.Empty as the id.
            builder.AddAttribute(50, "href", "/guestinformation/" + Guid.Empty.ToString());
            builder.AddAttribute(51, CssScope);
            builder.AddContent(52, Localizer["Neu"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(53, "\r\n\r\n            ");

            // Sortable list
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "content-container");
            builder.AddAttribute(56, CssScope);
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "content-list content-list-sortable");
            // Inline script handlers. Cancelling dragover lets the browser accept drops inside the
            // list, and setting transfer data gives each drag a payload. The C# drag state lives
            // in the fields instead.
            builder.AddAttribute(59, "ondragover", "event.preventDefault();");
            builder.AddAttribute(60, "ondragstart", "event.dataTransfer.setData('', event.target.id);");
            builder.AddAttribute(61, CssScope);
            foreach (var item in guestInformation.OrderBy(x => x.Order))
            {
                builder.OpenElement(62, "div");
                builder.AddAttribute(63, "class", "d-flex");
                // Dropping on a row passes that row's current Order, so the dragged entry is
                // inserted before it.
                builder.AddAttribute(64, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => HandleDrop(item.Order)));
                builder.AddAttribute(65, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = null; }));
                builder.AddAttribute(66, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = item.GuestInformationId; }));
                // Only the hovered row gets the marker; its ondragenter and ondragleave set and
                // clear DragOverId.
                builder.AddAttribute(67, "style", DragOverId == item.GuestInformationId ? DragOverStyle : "");
                builder.AddAttribute(68, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, () => { guestInformationDragDrop = item; }));
                builder.AddAttribute(69, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, () => { guestInformationDragDrop = null; }));
                builder.AddAttribute(70, "draggable", "true");
                builder.AddAttribute(71, CssScope);
                // Keying by the DTO keeps each row's element with its entry when the order
                // changes.
                builder.SetKey(item);

                builder.OpenElement(72, "label");
                // Double-clicking the name and the edit link both open the entry's detail page.
                builder.AddAttribute(73, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Edit(item)));
                builder.AddAttribute(74, CssScope);
                builder.AddContent(75, item.Name);
                builder.CloseElement();

                builder.AddMarkupContent(76, "\r\n                            ");

                builder.OpenElement(77, "a");
                builder.AddAttribute(78, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Edit(item)));
                builder.AddAttribute(79, CssScope);
                builder.AddContent(80, Localizer["Bearbeiten"].Value);
                builder.CloseElement();

                builder.AddMarkupContent(81, "\r\n                            ");

                builder.OpenElement(82, "a");
                builder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowDeleteDialog(item)));
                builder.AddAttribute(84, CssScope);
                builder.AddContent(85, Localizer["Loeschen"].Value);
                builder.CloseElement();

                builder.CloseElement();
            }

            // Drop zone at the end of the list
            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "d-flex");
            builder.AddAttribute(88, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => HandleDrop(-1)));
            builder.AddAttribute(89, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = null; }));
            builder.AddAttribute(90, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = Guid.Empty; }));
            builder.AddAttribute(91, "style", DragOverId == Guid.Empty ? DragOverStyle + " height:40px" : "height:40px");
            builder.AddAttribute(92, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, () => { guestInformationDragDrop = null; }));
            builder.AddAttribute(93, "draggable", "true");
            builder.AddAttribute(94, CssScope);
            builder.CloseElement();

            // These close the sortable list, its container, the content area and the outer div, so
            // the dialog below renders after them.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Delete dialog
            if (showDeleteDialog)
            {
                // The dialog is shown by an inline display:block rather than by script. It reads
                // guestInformationDelete, so ShowDeleteDialog must have run first.
                builder.OpenElement(95, "div");
                builder.AddAttribute(96, "class", "modal fade show");
                builder.AddAttribute(97, "id", "myModal");
                builder.AddAttribute(98, "style", " display: block;");
                builder.AddAttribute(99, CssScope);
                builder.OpenElement(100, "div");
                builder.AddAttribute(101, "class", "modal-dialog");
                builder.AddAttribute(102, CssScope);
                builder.OpenElement(103, "div");
                builder.AddAttribute(104, "class", "modal-content");
                builder.AddAttribute(105, CssScope);

                builder.OpenElement(106, "div");
                builder.AddAttribute(107, "class", "modal-header");
                builder.AddAttribute(108, CssScope);
                builder.OpenElement(109, "h4");
                builder.AddAttribute(110, "class", "modal-title");
                builder.AddAttribute(111, CssScope);
                builder.AddContent(112, Localizer["Loeschen"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(113, "\r\n                        ");
                builder.OpenElement(114, "button");
                builder.AddAttribute(115, "type", "button");
                builder.AddAttribute(116, "class", "close");
                builder.AddAttribute(117, "data-dismiss", "modal");
                // The × button and Cancel only hide the dialog; the stored entry stays until the
                // next ShowDeleteDialog.
                builder.AddAttribute(118, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.AddAttribute(119, CssScope);
                builder.AddContent(120, "×");
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(121, "\r\n                    ");

                builder.OpenElement(122, "div");
                builder.AddAttribute(123, "class", "modal-body");
                builder.AddAttribute(124, CssScope);
                builder.OpenElement(125, "label");
                builder.AddAttribute(126, CssScope);
                builder.AddContent(127, Localizer["LoeschenFrage"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(128, "\r\n                        <br " + CssScope + ">\r\n                        ");
                builder.OpenElement(129, "label");
                builder.AddAttribute(130, CssScope);
                builder.AddContent(131, Localizer["Text"].Value);
                builder.AddContent(132, ": ");
                builder.AddContent(133, guestInformationDelete.Name);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(134, "\r\n                    ");

                builder.OpenElement(135, "div");
                builder.AddAttribute(136, "class", "modal-footer");
                builder.AddAttribute(137, CssScope);
                builder.OpenElement(138, "button");
                builder.AddAttribute(139, "type", "button");
                builder.AddAttribute(140, "class", "btn btn-light");
                builder.AddAttribute(141, "data-dismiss", "modal");
                builder.AddAttribute(142, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.AddAttribute(143, CssScope);
                builder.AddContent(144, Localizer["Abbrechen"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(145, "\r\n                        ");
                builder.OpenElement(146, "button");
                builder.AddAttribute(147, "type", "button");
                builder.AddAttribute(148, "class", "btn btn-danger");
                builder.AddAttribute(149, "data-dismiss", "modal");
                // Confirm runs Delete, which closes the dialog once the request returns.
                builder.AddAttribute(150, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
                builder.AddAttribute(151, CssScope);
                builder.AddContent(152, Localizer["Loeschen"].Value);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // The backdrop is added as a sibling after the dialog and only while it is shown.
                builder.AddMarkupContent(153, "\r\n        <div class=\"modal-backdrop fade show\" " + CssScope + "></div>");
            }
        }
    }
}
