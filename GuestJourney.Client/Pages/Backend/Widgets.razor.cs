/*
 * Lists the signed-in user's widgets, leaving out the InformationGuest type, and lets the user
 * reorder them by drag and drop or open one for editing. OnInitializedAsync checks authentication
 * first and redirects to the login route when there is no authenticated user; otherwise it loads
 * the Deutsch-language list. Row drag handlers record the dragged widget in widgetDragDrop and the
 * hovered target in DragOverId, and the render draws a red top border on that target. A drop calls
 * HandleDrop, which shifts, renumbers and saves every widget.
 */
using GuestJourney.Client.Shared;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Backend
{
    [Layout(typeof(MainLayoutLoggedIn)),
    Route("/widgets")]
    public class Widgets : ComponentBase
    {
        [Inject] private IStringLocalizer<Resources.App> Localizer { get; set; }
        [Inject] private IWidgetsProxy WidgetsProxy { get; set; }
        [Inject] private IAccountProxy AccountProxy { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Null until loading finishes, which keeps the render empty. It holds a deferred Where
        /// over the loaded result, so each enumeration re-applies the filter.
        /// </summary>
        public IEnumerable<WidgetsDTO> widgets { get; set; }

        /// <summary>
        /// Set by a row's ondragstart and cleared on dragend or at the end of HandleDrop; while it
        /// is null, HandleDrop does nothing.
        /// </summary>
        public WidgetsDTO widgetDragDrop { get; set; }

        private GuestJourney.Shared.DTOs.User.CurrentUserDTO account { get; set; }

        protected override async Task OnInitializedAsync()
        {
            account = await AccountProxy.CurrentUser();
            if (account == null || !account.IsAuthenticated)
            {
                // Leaves widgets null, so this page renders nothing before navigating away.
                navigationManager.NavigateTo("/login/false", false);
            }
            else
            {
                widgets = await WidgetsProxy.GetItems(Languages.Deutsch, account.Id);
                widgets = widgets.Where(x => x.WidgetType != WidgetType.InformationGuest);
            }
        }

        /// <summary>
        /// Routes by WidgetId, whereas saving in HandleDrop uses Id.
        /// </summary>
        private void Edit (WidgetsDTO _widgets)
        {
            navigationManager.NavigateTo($"/widgets/{_widgets.WidgetId}", false);
        }

        /// <summary>
        /// Inserts the dragged widget before the drop target, then renumbers all widgets from 0 in
        /// Order and saves each one. Example: orders A0 B1 C2; dragging A onto C gives sorting 2,
        /// so C becomes 3 and A becomes 2. Sorted that is B1 A2 C3, renumbered and saved as B0 A1
        /// C2.
        /// </summary>
        private async Task HandleDrop(int sorting)
        {
            if (widgetDragDrop == null)
            {
                return;
            }
            // -1 comes from the trailing drop zone and means one past the highest current Order,
            // which appends the widget at the end.
            if (sorting == -1)
            {
                sorting = this.widgets.OrderBy(x => x.Order).Last().Order + 1;
            }
            // The dragged widget may be shifted here too, but its Order is overwritten on the next
            // line.
            this.widgets.Where(x => x.Order >= sorting).ToList().ForEach(x => x.Order++);
            widgetDragDrop.Order = sorting;
            var i = 0;
            // ToList fixes the sequence before the loop rewrites Order. Every widget gets its own
            // PutItem call, even those whose position did not change.
            foreach (var widget in this.widgets.OrderBy(x => x.Order).ToList())
            {
                widget.Order = i++;
                await WidgetsProxy.PutItem(widget.Id, widget);
            }

            // Clearing these after the saves removes the highlight and the drag state for the next
            // render.
            DragOverId = null;
            widgetDragDrop = null;
        }

        /// <summary>
        /// Holds the hovered drop target: a row's WidgetId, Guid.Empty for the trailing zone, or
        /// null for none.
        /// </summary>
        private System.Guid? DragOverId = null;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (widgets == null)
            {
                return;
            }

            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "backend-content");
            __builder.AddAttribute(2, "widgets");
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "header-fixed");
            __builder.AddAttribute(5, "widgets");
            __builder.OpenElement(6, "label");
            __builder.AddAttribute(7, "widgets");
            __builder.AddContent(8, Localizer["Widget"]);
            __builder.AddContent(9, " ");
            __builder.OpenElement(10, "span");
            __builder.AddAttribute(11, "data-tooltip", Localizer["HilfeWidget"]);
            __builder.AddAttribute(12, "data-tooltip-position", "bottom");
            __builder.AddAttribute(13, "widgets");
            __builder.AddMarkupContent(14, "<span class=\"oi oi-info\" widgets></span>");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(15, "\r\n\r\n        ");
            __builder.OpenElement(16, "div");
            __builder.AddAttribute(17, "class", "content-nofooter");
            __builder.AddAttribute(18, "widgets");
            __builder.OpenElement(19, "div");
            __builder.AddAttribute(20, "class", "content-container");
            __builder.AddAttribute(21, "widgets");
            __builder.OpenElement(22, "div");
            __builder.AddAttribute(23, "class", "content-list content-list-sortable");
            // Cancelling dragover is what lets the browser accept a drop on the rows inside.
            __builder.AddAttribute(24, "ondragover", "event.preventDefault();");
            __builder.AddAttribute(25, "ondragstart", "event.dataTransfer.setData('', event.target.id);");
            __builder.AddAttribute(26, "widgets");

            foreach (var item in widgets.OrderBy(x => x.Order))
            {
                __builder.OpenElement(27, "div");
                __builder.AddAttribute(28, "class", "d-flex");
                // Passes the target row's Order captured at this render, so the drop lands at that
                // row's current position.
                __builder.AddAttribute(29, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => HandleDrop(item.Order)));
                __builder.AddAttribute(30, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = null; }));
                __builder.AddAttribute(31, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = item.WidgetId; }));
                // The red top border marks where the dragged widget will be inserted.
                __builder.AddAttribute(32, "style", DragOverId == item.WidgetId ? "border-style: solid none none none; border-color:red;" : "");
                __builder.AddAttribute(33, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, () => { widgetDragDrop = item; }));
                __builder.AddAttribute(34, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, () => { widgetDragDrop = null; }));
                __builder.AddAttribute(35, "draggable", "true");
                __builder.AddAttribute(36, "widgets");
                // Keying rows by the widget object lets the diff move existing rows when the order
                // changes, instead of rewriting them in place.
                __builder.SetKey(item);
                __builder.OpenElement(37, "label");
                __builder.AddAttribute(38, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Edit(item)));
                __builder.AddAttribute(39, "widgets");
                __builder.AddContent(40, item.IsVisible ? item.Name + " (" + Localizer["Sichtbar"] + ")" : item.Name);
                __builder.CloseElement();
                __builder.AddMarkupContent(41, "\r\n                            ");
                __builder.OpenElement(42, "a");
                __builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Edit(item)));
                __builder.AddAttribute(44, "widgets");
                __builder.AddContent(45, Localizer["Bearbeiten"]);
                __builder.CloseElement();
                __builder.CloseElement();
            }

            // A 40px zone after the last row; a drop here calls HandleDrop(-1) to append.
            // Guid.Empty marks it in DragOverId so its highlight is separate from every row.
            __builder.OpenElement(46, "div");
            __builder.AddAttribute(47, "class", "d-flex");
            __builder.AddAttribute(48, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => HandleDrop(-1)));
            __builder.AddAttribute(49, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = null; }));
            __builder.AddAttribute(50, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, () => { DragOverId = System.Guid.Empty; }));
            __builder.AddAttribute(51, "style", DragOverId == System.Guid.Empty ? "border-style: solid none none none; border-color:red; height:40px" : "height:40px");
            __builder.AddAttribute(52, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, () => { widgetDragDrop = null; }));
            __builder.AddAttribute(53, "draggable", "true");
            __builder.AddAttribute(54, "widgets");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
