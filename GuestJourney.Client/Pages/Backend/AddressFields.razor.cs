/*
 * Shows the current account's address fields as a drag-and-drop list and saves the new order
 * through the address-fields proxy. OnInitializedAsync checks the signed-in user and redirects to
 * login if there is none; otherwise it loads the list. Dragging a row stores it in
 * addressFieldDragDrop, and entering a row or the end zone sets DragOverId, which the next render
 * turns into a red marker. Dropping calls HandleDrop with the target row's Sorting, or -1 for the
 * end zone. HandleDrop renumbers every item and PUTs each one. The Edit label navigates to a
 * separate edit route.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Client.Shared;
using GuestJourney.Shared.DTOs.Backend;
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
    [Layout(typeof(MainLayoutLoggedIn))]
    [Route("/addressfields")]

    public class AddressFields : ComponentBase
    {
        /// <summary>
        /// Valueless attribute added to every element so that selectors scoped to this page match.
        /// The info icon's inline markup carries it too.
        /// </summary>
        private const string ScopeAttribute = "addressFields";
        /// <summary>
        /// Red top border on the hovered drop target, showing that the dragged item will land above
        /// it.
        /// </summary>
        private const string DropMarkerStyle = "border-style: solid none none none; border-color:red;";

        [Inject]
        private IAddressFieldsProxy AddressFieldsProxy { get; set; }

        [Inject]
        private IAccountProxy AccountProxy { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        IStringLocalizer<App> Localizer { get; set; }

        /// <summary>
        /// Stays null after a login redirect, so BuildRenderTree draws only the header.
        /// </summary>
        public IEnumerable<AddressFieldsDTO> addressFields { get; set; }

        /// <summary>
        /// Holds the hovered row's AddressFieldId, Guid.Empty for the end drop zone, or null when
        /// nothing is hovered.
        /// </summary>
        Guid? DragOverId = null;

        private GuestJourney.Shared.DTOs.User.CurrentUserDTO account { get; set; }

        protected override async Task OnInitializedAsync()
        {
            account = await AccountProxy.CurrentUser();
            if(account == null || account.IsAuthenticated == false)
            {
                navigationManager.NavigateTo("/login/false");
                return;
            }

            // Loaded for the signed-in account's Id with the Deutsch language value.
            addressFields = await AddressFieldsProxy.GetItems(GuestJourney.Shared.Enums.Languages.Deutsch, account.Id);
        }

        /// <summary>
        /// The row being dragged. It is set on dragstart and cleared on dragend or after a drop; a
        /// drop with nothing held does nothing.
        /// </summary>
        public AddressFieldsDTO addressFieldDragDrop { get; set; }

        /// <summary>
        /// Example: A=0, B=1, C=2, D=3 and D is dropped on B (sorting 1). B, C and D shift to 2, 3
        /// and 4, then D is set to 1, so the order is A1? No: A0, D1, B2, C3, which is renumbered 0
        /// to 3.
        /// </summary>
        private async Task HandleDrop(int sorting)
        {
            if (addressFieldDragDrop == null)
                return;

            if (sorting == -1)
                sorting = addressFields.OrderBy(x => x.Sorting).Last().Sorting + 1;

            // Opens a gap at the target position. The dragged item also shifts here if it sits at
            // or after the target, but the next line overwrites its value.
            addressFields.Where(x => x.Sorting >= sorting).ToList().ForEach(x => x.Sorting += 1);
            addressFieldDragDrop.Sorting = sorting;

            int i = 0;
            // Renumbering from 0 closes the hole the dragged item left, so values stay contiguous.
            // Every item is saved one at a time, even unchanged ones.
            foreach (var addressField in addressFields.OrderBy(x => x.Sorting).ToList())
            {
                addressField.Sorting = i++;
                await AddressFieldsProxy.PutItem(addressField.Id, addressField);
            }

            // Clearing the hover id removes the drop marker on the next render.
            DragOverId = null;
            addressFieldDragDrop = null;
        }

        void Edit()
        {
            navigationManager.NavigateTo($"/addressfields/true");
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per call site rather than counted at runtime, which lets
            // Blazor's diff match frames between renders.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "backend-content");
            builder.AddAttribute(2, ScopeAttribute);

            RenderHeader(builder);

            if (addressFields != null)
                RenderContent(builder);

            builder.CloseElement();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "header-fixed");
            builder.AddAttribute(5, ScopeAttribute);

            builder.OpenElement(6, "label");
            builder.AddAttribute(7, ScopeAttribute);
            builder.AddContent(8, Localizer["Adressfelder"]);
            builder.AddContent(9, " ");

            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "data-tooltip", Localizer["HilfeAdressfelder"]);
            builder.AddAttribute(12, "data-tooltip-position", "bottom");
            builder.AddAttribute(13, ScopeAttribute);
            builder.AddMarkupContent(14, "<span class=\"oi oi-info\" addressFields></span>");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "content-nofooter");
            builder.AddAttribute(17, ScopeAttribute);

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "content-container");
            builder.AddAttribute(20, ScopeAttribute);
            builder.OpenElement(21, "label");
            builder.AddAttribute(22, "class", "btn-new bold content-header");
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Edit));
            builder.AddAttribute(24, ScopeAttribute);
            builder.AddContent(25, Localizer["Bearbeiten"]);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(26, "\r\n\r\n            ");

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "content-container");
            builder.AddAttribute(29, ScopeAttribute);

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "content-list content-list-sortable");
            // Cancelling dragover on the container is what lets the browser deliver drop events to
            // the rows inside it.
            builder.AddAttribute(32, "ondragover", "event.preventDefault();");
            builder.AddAttribute(33, "ondragstart", "event.dataTransfer.setData('', event.target.id);");
            builder.AddAttribute(34, ScopeAttribute);

            // Rows are drawn in Sorting order on every render, so the renumbering done by
            // HandleDrop shows up as the new order.
            foreach (var item in addressFields.OrderBy(x => x.Sorting))
                RenderItem(builder, item);

            RenderEndDropZone(builder);

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderItem(RenderTreeBuilder builder, AddressFieldsDTO item)
        {
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "d-flex");
            // The lambda reads item.Sorting when the drop happens, so the dragged item takes this
            // row's position and this row moves below it.
            builder.AddAttribute(37, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => HandleDrop(item.Sorting)));
            builder.AddAttribute(38, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = null; }));
            builder.AddAttribute(39, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = item.AddressFieldId; }));
            builder.AddAttribute(40, "style", DragOverId == item.AddressFieldId ? DropMarkerStyle : "");
            builder.AddAttribute(41, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, () => { addressFieldDragDrop = item; }));
            builder.AddAttribute(42, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, () => { addressFieldDragDrop = null; }));
            builder.AddAttribute(43, "draggable", "true");
            builder.AddAttribute(44, ScopeAttribute);
            // Rows share the same sequence numbers inside the loop, so keying by the DTO object
            // lets the diff move existing elements when the order changes.
            builder.SetKey(item);

            builder.OpenElement(45, "label");
            builder.AddAttribute(46, ScopeAttribute);
            builder.AddContent(47, item.FieldName);
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderEndDropZone(RenderTreeBuilder builder)
        {
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "d-flex");
            builder.AddAttribute(50, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => HandleDrop(-1)));
            builder.AddAttribute(51, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = null; }));
            builder.AddAttribute(52, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = Guid.Empty; }));
            // The fixed height gives the otherwise empty end zone an area to drop onto below the
            // last row.
            builder.AddAttribute(53, "style", DragOverId == Guid.Empty ? DropMarkerStyle + " height:40px" : "height:40px");
            builder.AddAttribute(54, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, () => { addressFieldDragDrop = null; }));
            builder.AddAttribute(55, "draggable", "true");
            builder.AddAttribute(56, ScopeAttribute);
            builder.CloseElement();
        }
    }
}
