/*
 * Shows the signed-in user's house information entries as a sortable list, with a link to create a
 * new entry, an edit action and a delete action that needs confirmation in a modal.
 * OnInitializedAsync loads the current user; an unauthenticated user is sent to the login route,
 * and the list stays null, so BuildRenderTree renders nothing. Dragging a row onto another row, or
 * onto the empty zone after the last row, calls HandleDrop, which renumbers the Order of every
 * entry and saves each one through the proxy. A delete click sets houseInformationDelete and
 * showDeleteDialog, and the next render then draws the modal.
 */
namespace GuestJourney.Client.Pages.Backend
{
    using global::GuestJourney.Client.Shared;
    using global::GuestJourney.Shared.DTOs.Backend;
    using global::GuestJourney.Shared.DTOs.User;
    using global::GuestJourney.Shared.Enums;
    using global::GuestJourney.Shared.Interfaces;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    [Layout(typeof(MainLayoutLoggedIn))]
    [Route("/houseinformation")]
    public class HouseInformation : ComponentBase
	{
        /// <summary>
        /// Controls whether BuildRenderTree draws the modal. ShowDeleteDialog sets it, and both
        /// Close and Delete clear it.
        /// </summary>
        private bool showDeleteDialog = false;
        /// <summary>
        /// HouseInformationId of the row the pointer has entered during a drag, which draws a red
        /// top border there. Guid.Empty stands for the trailing drop zone, and null means no
        /// highlight.
        /// </summary>
        private Guid? DragOverId;
        [Inject]
        private IStringLocalizer<Resources.App> Localizer { get; set; }
        [Inject]
        private IHouseInformationProxy HouseInformationProxy { get; set; }
        [Inject]
        private IAccountProxy AccountProxy { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Null until OnInitializedAsync has loaded it. HandleDrop changes the Order of these same
        /// DTO instances in place.
        /// </summary>
        public IEnumerable<HouseInformationDTO> houseInformation { get; set; }
        /// <summary>
        /// Must be set before showDeleteDialog becomes true, because the modal reads its Name.
        /// </summary>
        public HouseInformationDTO houseInformationDelete { get; set; }
        /// <summary>
        /// The row being dragged. Row ondragstart sets it, and ondragend or the end of HandleDrop
        /// clears it. HandleDrop does nothing while it is null.
        /// </summary>
        public HouseInformationDTO houseInformationDragDrop { get; set; }
        private CurrentUserDTO account { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // The list is loaded only after an authenticated user is confirmed. A null result is
            // treated the same as not authenticated.
            account = await AccountProxy.CurrentUser();

            if (account == null || account.IsAuthenticated == false)
            {
                navigationManager.NavigateTo("/login/false", false);
            }
            else
            {
                // The language is always Deutsch here. The list is scoped to the current account's
                // Id.
                houseInformation = await HouseInformationProxy.GetItems(Languages.Deutsch, account.Id);
            }
        }

        private void Edit(HouseInformationDTO _houseInformation)
        {
            // The same route with Guid.Empty as the id is what the "new" link uses.
            navigationManager.NavigateTo("/houseinformation/" + _houseInformation.HouseInformationId, false);
        }

        private void ShowDeleteDialog(HouseInformationDTO _houseInformation)
        {
            houseInformationDelete = _houseInformation;
            showDeleteDialog = true;
        }

        private void Close()
        {
            showDeleteDialog = false;
        }

        private async Task Delete()
        {
            // The list is reloaded only when the proxy reports success. The dialog closes either
            // way, so a failed delete just leaves the list unchanged.
            if (await HouseInformationProxy.DeleteItem(houseInformationDelete.HouseInformationId))
            {
                houseInformation = await HouseInformationProxy.GetItems(Languages.Deutsch, account.Id);
            }

            showDeleteDialog = false;
        }

        /// <summary>
        /// sorting is the Order of the row dropped on, or -1 for the trailing zone. Example: A0 B1
        /// C2 D3, D dropped on B gives sorting 1. B, C and D are raised to 2, 3 and 4, then D is
        /// set to 1. Sorting gives A0 D1 B2 C3, and the renumbering keeps those values.
        /// </summary>
        private async Task HandleDrop(int sorting)
        {
            if (houseInformationDragDrop == null)
            {
                return;
            }

            if (sorting == -1)
            {
                // Drop on the trailing zone: one past the highest Order, so the dragged entry
                // sorts last. For A0 B1 C2 that gives 3.
                sorting = houseInformation.OrderBy(x => x.Order).Last().Order + 1;
            }

            // Opens a gap at the target position by shifting it and everything after it down by
            // one. The dragged item may be shifted too, but the next line overwrites its value.
            houseInformation.Where(x => x.Order >= sorting).ToList().ForEach(x => x.Order = x.Order + 1);
            houseInformationDragDrop.Order = sorting;

            // Renumbers all entries to 0, 1, 2 and so on in their new order, which closes the gap
            // the item left behind. Every entry is saved with one awaited PutItem after another,
            // including entries whose Order did not change.
            var i = 0;
            foreach (var x in houseInformation.OrderBy(x => x.Order).ToList())
            {
                x.Order = i++;
                await HouseInformationProxy.PutItem(x.Id, x);
            }

            // Clears the highlight and the drag state, so a later drop without a new dragstart is
            // ignored.
            DragOverId = null;
            houseInformationDragDrop = null;
        }

        /// <summary>
        /// Builds the markup by hand. Sequence numbers are fixed per source position so the diff
        /// can match frames between renders. Each element carries a valueless houseInformation
        /// attribute.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders nothing until the list is loaded, which covers the redirect case too.
            if (houseInformation == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "backend-content");
            builder.AddAttribute(2, "houseInformation");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "header-fixed");
            builder.AddAttribute(5, "houseInformation");
            builder.OpenElement(6, "label");
            builder.AddAttribute(7, "houseInformation");
            builder.AddContent(8, Localizer["Hausinformationen"].Value);
            builder.AddContent(9, " ");
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "data-tooltip", Localizer["HilfeHotel"].Value);
            builder.AddAttribute(12, "data-tooltip-position", "bottom");
            builder.AddAttribute(13, "houseInformation");
            builder.AddMarkupContent(14, "<span class=\"oi oi-info\" houseInformation></span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(15, "\r\n\r\n        ");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "content-nofooter");
            builder.AddAttribute(18, "houseInformation");

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "content-container");
            builder.AddAttribute(21, "houseInformation");
            builder.OpenElement(22, "a");
            builder.AddAttribute(23, "class", "btn-new bold content-header");
            // Guid.Empty as the id opens the edit page for a new entry.
            builder.AddAttribute(24, "href", "/houseinformation/" + Guid.Empty);
            builder.AddAttribute(25, "houseInformation");
            builder.AddContent(26, Localizer["Neu"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(27, "\r\n\r\n            ");

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "content-container");
            builder.AddAttribute(30, "houseInformation");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "content-list content-list-sortable");
            // These are plain JavaScript attribute strings, not Blazor callbacks. Preventing the
            // default on dragover is what lets the rows accept a drop. Setting drag data on
            // dragstart starts the drag in browsers that require data.
            builder.AddAttribute(33, "ondragover", "event.preventDefault();");
            builder.AddAttribute(34, "ondragstart", "event.dataTransfer.setData('', event.target.id);");
            builder.AddAttribute(35, "houseInformation");

            // Rows are drawn in Order, so a reorder shows up on the next render.
            foreach (var item in houseInformation.OrderBy(x => x.Order))
            {
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "d-flex");
                // Reads item.Order when the drop happens, so it passes this row's current position
                // as the target.
                builder.AddAttribute(38, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => HandleDrop(item.Order)));
                builder.AddAttribute(39, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = null; }));
                builder.AddAttribute(40, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = item.HouseInformationId; }));
                // Only the row whose id matches DragOverId gets the border.
                builder.AddAttribute(41, "style", DragOverId == item.HouseInformationId ? "border-style: solid none none none; border-color:red;" : "");
                builder.AddAttribute(42, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, () => { houseInformationDragDrop = item; }));
                builder.AddAttribute(43, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, () => { houseInformationDragDrop = null; }));
                builder.AddAttribute(44, "draggable", "true");
                builder.AddAttribute(45, "houseInformation");
                // All rows reuse the same sequence numbers inside the loop. Keying by the item
                // lets the diff follow each entry when the order changes, instead of matching rows
                // by position.
                builder.SetKey(item);

                builder.OpenElement(46, "label");
                // Double-clicking the name edits, the same as the link below.
                builder.AddAttribute(47, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Edit(item); }));
                builder.AddAttribute(48, "houseInformation");
                builder.AddContent(49, item.Name);
                builder.CloseElement();
                builder.AddMarkupContent(50, "\r\n                            ");

                builder.OpenElement(51, "a");
                builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Edit(item); }));
                builder.AddAttribute(53, "houseInformation");
                builder.AddContent(54, Localizer["Bearbeiten"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(55, "\r\n                            ");

                builder.OpenElement(56, "a");
                builder.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ShowDeleteDialog(item); }));
                builder.AddAttribute(58, "houseInformation");
                builder.AddContent(59, Localizer["Loeschen"].Value);
                builder.CloseElement();

                builder.CloseElement();
            }

            // Trailing drop zone after the last row. Dropping here moves the dragged entry to the
            // end through HandleDrop(-1). It has no ondragstart of its own, so dragging the zone
            // itself leaves houseInformationDragDrop null and a drop has no effect.
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "d-flex");
            builder.AddAttribute(62, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => HandleDrop(-1)));
            builder.AddAttribute(63, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = null; }));
            builder.AddAttribute(64, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = Guid.Empty; }));
            builder.AddAttribute(65, "style", DragOverId == Guid.Empty ? "border-style: solid none none none; border-color:red; height:40px" : "height:40px");
            builder.AddAttribute(66, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, () => { houseInformationDragDrop = null; }));
            builder.AddAttribute(67, "draggable", "true");
            builder.AddAttribute(68, "houseInformation");
            builder.CloseElement();

            // Closes, in order, the list, its container, content-nofooter and backend-content.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The modal is shown by rendering it with display: block, along with its own backdrop
            // markup. Closing it simply means clearing the flag so it is not rendered.
            if (showDeleteDialog)
            {
                builder.OpenElement(69, "div");
                builder.AddAttribute(70, "class", "modal fade show");
                builder.AddAttribute(71, "id", "myModal");
                builder.AddAttribute(72, "style", " display: block;");
                builder.AddAttribute(73, "houseInformation");
                builder.OpenElement(74, "div");
                builder.AddAttribute(75, "class", "modal-dialog");
                builder.AddAttribute(76, "houseInformation");
                builder.OpenElement(77, "div");
                builder.AddAttribute(78, "class", "modal-content");
                builder.AddAttribute(79, "houseInformation");

                builder.OpenElement(80, "div");
                builder.AddAttribute(81, "class", "modal-header");
                builder.AddAttribute(82, "houseInformation");
                builder.OpenElement(83, "h4");
                builder.AddAttribute(84, "class", "modal-title");
                builder.AddAttribute(85, "houseInformation");
                builder.AddContent(86, Localizer["Loeschen"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(87, "\r\n                        ");
                builder.OpenElement(88, "button");
                builder.AddAttribute(89, "type", "button");
                builder.AddAttribute(90, "class", "close");
                builder.AddAttribute(91, "data-dismiss", "modal");
                // The × button and Cancel both call Close, which hides the dialog without deleting
                // anything.
                builder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.AddAttribute(93, "houseInformation");
                builder.AddContent(94, "×");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(95, "\r\n                    ");

                builder.OpenElement(96, "div");
                builder.AddAttribute(97, "class", "modal-body");
                builder.AddAttribute(98, "houseInformation");
                builder.OpenElement(99, "label");
                builder.AddAttribute(100, "houseInformation");
                builder.AddContent(101, Localizer["LoeschenFrage"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(102, "\r\n                        <br houseInformation>\r\n                        ");
                builder.OpenElement(103, "label");
                builder.AddAttribute(104, "houseInformation");
                builder.AddContent(105, Localizer["Text"].Value);
                builder.AddContent(106, ": ");
                // Names the entry chosen in ShowDeleteDialog so the user can confirm it.
                builder.AddContent(107, houseInformationDelete.Name);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(108, "\r\n                    ");

                builder.OpenElement(109, "div");
                builder.AddAttribute(110, "class", "modal-footer");
                builder.AddAttribute(111, "houseInformation");
                builder.OpenElement(112, "button");
                builder.AddAttribute(113, "type", "button");
                builder.AddAttribute(114, "class", "btn btn-light");
                builder.AddAttribute(115, "data-dismiss", "modal");
                builder.AddAttribute(116, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.AddAttribute(117, "houseInformation");
                builder.AddContent(118, Localizer["Abbrechen"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(119, "\r\n                        ");
                builder.OpenElement(120, "button");
                builder.AddAttribute(121, "type", "button");
                builder.AddAttribute(122, "class", "btn btn-danger");
                builder.AddAttribute(123, "data-dismiss", "modal");
                // Confirm button. Delete removes houseInformationDelete, reloads the list and
                // hides the dialog.
                builder.AddAttribute(124, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
                builder.AddAttribute(125, "houseInformation");
                builder.AddContent(126, Localizer["Loeschen"].Value);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                // The backdrop is a sibling after the dialog, not inside it.
                builder.AddMarkupContent(127, "\r\n        <div class=\"modal-backdrop fade show\" houseInformation></div>");
            }
        }
    }
}
