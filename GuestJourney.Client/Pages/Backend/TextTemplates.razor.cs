/*
 * Shows a logged-in user's text templates as a list with edit and delete actions, plus a
 * confirmation modal for deletion. On initialization the component fetches the current user. It
 * then either redirects to the login route or loads the templates for that user's Id, and nothing
 * is rendered until the list is loaded. Edit navigates to a per-template route, while
 * ShowDeleteDialog stores the chosen row in textTemplateDelete and sets showDeleteDialog, which
 * makes BuildRenderTree emit the modal. Delete, Close and ShowDeleteDialog run as event callbacks
 * bound to this component, so each click is followed by a re-render showing the changed fields.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
using System.Collections.Generic;
using GuestJourney.Shared.Interfaces;
using GuestJourney.Shared.DTOs.Backend;
using Microsoft.Extensions.Localization;
using GuestJourney.Client.Resources;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Client.Shared;
using GuestJourney.Shared.Enums;

namespace GuestJourney.Client.Pages.Backend
{
    /// <summary>
    /// Routed at /texttemplates and wrapped in MainLayoutLoggedIn; all of its markup comes from
    /// BuildRenderTree below.
    /// </summary>
    [Layout(typeof(MainLayoutLoggedIn)), Route("/texttemplates")]
    public class TextTemplates : ComponentBase
    {
        [Inject]
        ITextTemplatesProxy TextTemplatesProxy { get; set; }

        [Inject]
        IAccountProxy           AccountProxy            { get; set; }

        [Inject]
        NavigationManager          navigationManager       { get; set; }

        [Inject]
        IStringLocalizer<App>   Localizer               { get; set; }


        /// <summary>
        /// Null until OnInitializedAsync has loaded data, and BuildRenderTree treats null as render
        /// nothing; after a successful delete, Delete replaces the whole sequence with a fresh
        /// fetch.
        /// </summary>
        public IEnumerable<TextTemplatesDTO> textTemplates          { get; set; }
        /// <summary>
        /// Row chosen for deletion: set by ShowDeleteDialog before the modal shows, then read by
        /// Delete for its id and by the modal body for its name; neither Close nor Delete clears
        /// it.
        /// </summary>
        public TextTemplatesDTO              textTemplateDelete     { get; set; }


        /// <summary>
        /// Only switch deciding whether the modal and its backdrop are rendered.
        /// </summary>
        bool            showDeleteDialog        = false;

        /// <summary>
        /// Kept from initialization so Delete can reload the list for the same user Id.
        /// </summary>
        CurrentUserDTO  account                 { get; set; }


        protected override async Task OnInitializedAsync()
        {
            account = await AccountProxy.CurrentUser();

            // A null user and an unauthenticated user both redirect, and forceLoad false keeps the
            // navigation client-side; textTemplates stays null, so this page renders nothing
            // meanwhile.
            if (account == null || account.IsAuthenticated == false)
                navigationManager.NavigateTo("/login/false", false);
            else
            {
                // Templates are requested for Languages.Englisch together with the current user's
                // Id, the same arguments Delete uses to reload.
                textTemplates = await TextTemplatesProxy.GetItems(Languages.Englisch, account.Id);
            }
        }


        /// <summary>
        /// Shared by the double-click on a name and the edit link of the same row; the route is the
        /// list route followed by the template's id.
        /// </summary>
        void Edit(TextTemplatesDTO _textTemplate)
        {
            navigationManager.NavigateTo("/texttemplates/" + _textTemplate.TextTemplateId.ToString(), false);
        }


        /// <summary>
        /// Only records the row and raises the flag; nothing is deleted until Delete runs from the
        /// modal's confirm button.
        /// </summary>
        void ShowDeleteDialog(TextTemplatesDTO _textTemplate)
        {
            textTemplateDelete             = _textTemplate;
            showDeleteDialog               = true;
        }

        void Close()
        {
            showDeleteDialog = false;
        }

        async Task Delete()
        {
            // The list is reloaded only when DeleteItem reports success; on false the old list
            // stays, and the dialog closes either way.
            if (await TextTemplatesProxy.DeleteItem(textTemplateDelete.TextTemplateId))
            {
                textTemplates = await TextTemplatesProxy.GetItems(Languages.Englisch, account.Id);
            }

            showDeleteDialog = false;
        }


        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any element is opened yields an empty render, covering both the
            // loading phase and the redirect case.
            if (textTemplates == null)
                return;

            // Sequence numbers are fixed literals per source position so the renderer's diff can
            // match elements between renders; they must stay constant and increasing within this
            // method, so a new element needs its own new numbers.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "backend-content");
            // Every element also gets a valueless attribute named textTemplates, and the raw
            // markup strings below carry the same attribute, so a CSS selector keyed on it matches
            // both kinds.
            builder.AddAttribute(2, "textTemplates");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "header-fixed");
            builder.AddAttribute(5, "textTemplates");
            builder.OpenElement(6, "label");
            builder.AddAttribute(7, "textTemplates");
            builder.AddContent(8, Localizer["Textvorlage"].Value);
            builder.AddContent(9, " ");
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "data-tooltip", Localizer["HilfeAutoNachrichtTabelle"].Value);
            builder.AddAttribute(12, "data-tooltip-position", "bottom");
            builder.AddAttribute(13, "textTemplates");
            builder.AddMarkupContent(14, "<span class=\"oi oi-info\" textTemplates></span>");
            // These three closes end the tooltip span, the label and the header-fixed div, in that
            // order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(15, "\r\n\r\n        ");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "content-nofooter");
            builder.AddAttribute(18, "textTemplates");

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "content-container");
            builder.AddAttribute(21, "textTemplates");
            builder.OpenElement(22, "a");
            builder.AddAttribute(23, "class", "btn-new bold content-header");
            // The New link uses Edit's route shape with Guid.Empty as the id, as a plain href
            // rather than an event callback.
            builder.AddAttribute(24, "href", "/texttemplates/" + Guid.Empty.ToString());
            builder.AddAttribute(25, "textTemplates");
            builder.AddContent(26, Localizer["Neu"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(27, "\r\n\r\n            ");

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "content-container");
            builder.AddAttribute(30, "textTemplates");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "content-list");
            builder.AddAttribute(33, "textTemplates");

            // Sequence numbers 34 to 50 repeat for every row, and no key is set, so the diff
            // matches rows by their position in the list.
            foreach (TextTemplatesDTO item in textTemplates)
            {
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "d-flex");
                builder.AddAttribute(36, "textTemplates");

                builder.OpenElement(37, "label");
                // Each lambda captures its own loop item because foreach variables are
                // per-iteration, so clicking any row acts on that row.
                builder.AddAttribute(38, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Edit(item)));
                builder.AddAttribute(39, "textTemplates");
                builder.AddContent(40, item.Name);
                builder.CloseElement();

                builder.AddMarkupContent(41, "\r\n                            ");

                builder.OpenElement(42, "a");
                builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Edit(item)));
                builder.AddAttribute(44, "textTemplates");
                builder.AddContent(45, Localizer["Bearbeiten"].Value);
                builder.CloseElement();

                builder.AddMarkupContent(46, "\r\n                            ");

                builder.OpenElement(47, "a");
                builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowDeleteDialog(item)));
                builder.AddAttribute(49, "textTemplates");
                builder.AddContent(50, Localizer["Loeschen"].Value);
                builder.CloseElement();

                builder.CloseElement();
            }

            // Closes content-list, the second content-container, content-nofooter and
            // backend-content, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (showDeleteDialog)
            {
                builder.OpenElement(51, "div");
                builder.AddAttribute(52, "class", "modal fade show");
                builder.AddAttribute(53, "id", "myModal");
                // Inline display: block makes the modal visible whenever this branch renders, so
                // its visibility follows showDeleteDialog alone.
                builder.AddAttribute(54, "style", " display: block;");
                builder.AddAttribute(55, "textTemplates");

                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "modal-dialog");
                builder.AddAttribute(58, "textTemplates");

                builder.OpenElement(59, "div");
                builder.AddAttribute(60, "class", "modal-content");
                builder.AddAttribute(61, "textTemplates");

                builder.OpenElement(62, "div");
                builder.AddAttribute(63, "class", "modal-header");
                builder.AddAttribute(64, "textTemplates");
                builder.OpenElement(65, "h4");
                builder.AddAttribute(66, "class", "modal-title");
                builder.AddAttribute(67, "textTemplates");
                builder.AddContent(68, Localizer["Loeschen"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(69, "\r\n                        ");
                builder.OpenElement(70, "button");
                builder.AddAttribute(71, "type", "button");
                builder.AddAttribute(72, "class", "close");
                builder.AddAttribute(73, "data-dismiss", "modal");
                // The × button and the cancel button both call Close, which only hides the dialog
                // and leaves the list untouched.
                builder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.AddAttribute(75, "textTemplates");
                builder.AddContent(76, "×");
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(77, "\r\n                    ");

                builder.OpenElement(78, "div");
                builder.AddAttribute(79, "class", "modal-body");
                builder.AddAttribute(80, "textTemplates");
                builder.OpenElement(81, "label");
                builder.AddAttribute(82, "textTemplates");
                builder.AddContent(83, Localizer["LoeschenFrage"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(84, "\r\n                        <br textTemplates>\r\n                        ");
                builder.OpenElement(85, "label");
                builder.AddAttribute(86, "textTemplates");
                builder.AddContent(87, Localizer["Text"].Value);
                builder.AddContent(88, ": ");
                // showDeleteDialog becomes true only in ShowDeleteDialog, which sets
                // textTemplateDelete first, so this row is non-null here.
                builder.AddContent(89, textTemplateDelete.Name);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(90, "\r\n                    ");

                builder.OpenElement(91, "div");
                builder.AddAttribute(92, "class", "modal-footer");
                builder.AddAttribute(93, "textTemplates");
                builder.OpenElement(94, "button");
                builder.AddAttribute(95, "type", "button");
                builder.AddAttribute(96, "class", "btn btn-light");
                builder.AddAttribute(97, "data-dismiss", "modal");
                builder.AddAttribute(98, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.AddAttribute(99, "textTemplates");
                builder.AddContent(100, Localizer["Abbrechen"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(101, "\r\n                        ");
                builder.OpenElement(102, "button");
                builder.AddAttribute(103, "type", "button");
                builder.AddAttribute(104, "class", "btn btn-danger");
                builder.AddAttribute(105, "data-dismiss", "modal");
                // Delete is async; the callback awaits it before re-rendering, so the modal stays
                // visible until the delete and any reload finish.
                builder.AddAttribute(106, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
                builder.AddAttribute(107, "textTemplates");
                builder.AddContent(108, Localizer["Loeschen"].Value);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // The backdrop is a sibling placed after the modal, not inside it, and is emitted
                // only in this branch, so closing the dialog removes both.
                builder.AddMarkupContent(109, "\r\n        <div class=\"modal-backdrop fade show\" textTemplates></div>");
            }
        }
    }
}
