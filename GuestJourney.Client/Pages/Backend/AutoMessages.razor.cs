/*
 * Renders the page where a logged-in user lists their automatic messages, opens one for editing
 * and deletes one after confirming. OnInitializedAsync loads the current account and either
 * redirects to the login route or fetches the user's messages and text templates in German.
 * BuildRenderTree draws the page from that state. The list, the edit links and the new link appear
 * only when at least one text template exists; otherwise a notice is shown instead. The field
 * autoMessagesDelete and the flag showDeleteDialog tie ShowDeleteDialog, Close and Delete to the
 * modal drawn at the end of the render.
 */
using GuestJourney.Shared.Interfaces;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Client.Shared;


namespace GuestJourney.Client.Pages.Backend
{
    [Layout(typeof(MainLayoutLoggedIn))]
    [Route("/automessages")]
    public class AutoMessages : ComponentBase
    {
        /// <summary>
        /// Added as a valueless attribute to every element. The literal markup strings below also
        /// contain a bare autoMessages attribute, so renaming this constant means changing those
        /// strings too.
        /// </summary>
        private const string ScopeAttribute = "autoMessages";

        /// <summary>
        /// Blazor sets the injected properties before OnInitializedAsync runs; the default!
        /// initialisers only silence nullability warnings.
        /// </summary>
        [Inject] IStringLocalizer<GuestJourney.Client.Resources.App> Localizer { get; set; } = default!;
        [Inject] IAutoMessagesProxy AutoMessagesProxy { get; set; } = default!;
        [Inject] ITextTemplatesProxy TextTemplatesProxy { get; set; } = default!;
        [Inject] IAccountProxy AccountProxy { get; set; } = default!;
        [Inject] NavigationManager navigationManager { get; set; } = default!;

        /// <summary>
        /// Stays null until loading finishes, or for good after a redirect. BuildRenderTree renders
        /// nothing while it is null.
        /// </summary>
        public IEnumerable<AutoMessagesDTO> autoMessages { get; set; } = default!;
        /// <summary>
        /// Used only to decide whether the list and the new link are shown, not to render any
        /// template.
        /// </summary>
        public IEnumerable<TextTemplatesDTO> textTemplates { get; set; } = default!;

        private bool showDeleteDialog = false;

        /// <summary>
        /// ShowDeleteDialog must set this before showDeleteDialog becomes true, because the dialog
        /// body reads its Name.
        /// </summary>
        public AutoMessagesDTO autoMessagesDelete { get; set; } = default!;

        /// <summary>
        /// Its Id scopes both the first load and the reload after a delete.
        /// </summary>
        private CurrentUserDTO account { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            account = await AccountProxy.CurrentUser();

            // The null check comes first, so IsAuthenticated is never read on a null account.
            if (account == null || !account.IsAuthenticated)
            {
                // No data is loaded on this branch, so autoMessages stays null and the page
                // renders empty until navigation happens.
                navigationManager.NavigateTo($"/login/false");
            }
            else
            {
                // Both requests are awaited one after the other and always ask for German.
                autoMessages = await AutoMessagesProxy.GetItems(Languages.Deutsch, account.Id);
                textTemplates = await TextTemplatesProxy.GetItems(Languages.Deutsch, account.Id);
            }
        }

        /// <summary>
        /// Called both by a double-click on a row's name and by its edit link.
        /// </summary>
        private void Edit(AutoMessagesDTO _autoMessages)
        {
            navigationManager.NavigateTo($"/automessages/{_autoMessages.AutoMessageId}");
        }

        /// <summary>
        /// Blazor re-renders after this event handler returns, and that render picks up the flag
        /// and shows the modal for this item.
        /// </summary>
        private void ShowDeleteDialog(AutoMessagesDTO _autoMessages)
        {
            autoMessagesDelete = _autoMessages;
            showDeleteDialog = true;
        }

        /// <summary>
        /// Hides the modal but keeps autoMessagesDelete, which the next ShowDeleteDialog
        /// overwrites.
        /// </summary>
        private void Close()
        {
            showDeleteDialog = false;
        }

        /// <summary>
        /// The list is fetched again only when the proxy reports success. On false the old list
        /// stays, yet the dialog still closes. Blazor re-renders once the returned task completes.
        /// </summary>
        private async Task Delete()
        {
            if (await AutoMessagesProxy.DeleteItem(autoMessagesDelete.AutoMessageId))
            {
                autoMessages = await AutoMessagesProxy.GetItems(Languages.Deutsch, account.Id);
            }
            showDeleteDialog = false;
        }

        /// <summary>
        /// Hand-written render tree. Each sequence number is a fixed constant tied to its position
        /// in the code, as Blazor's diffing expects. Inside the loop, numbers 33–49 repeat for
        /// every row.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Also covers the redirect case, since the list is never loaded there.
            if (autoMessages == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "backend-content");
            // This overload adds the attribute with no value, so it renders as a bare attribute
            // name.
            builder.AddAttribute(2, ScopeAttribute);

            // page header with title and help tooltip
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "header-fixed");
            builder.AddAttribute(5, ScopeAttribute);
            builder.OpenElement(6, "label");
            builder.AddAttribute(7, ScopeAttribute);
            builder.AddContent(8, Localizer["AutomatischeNachricht"].ToString());
            builder.AddContent(9, " ");
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "data-tooltip", Localizer["HilfeChatNachrichtTabelle"].ToString());
            builder.AddAttribute(12, "data-tooltip-position", "bottom");
            builder.AddAttribute(13, ScopeAttribute);
            builder.AddMarkupContent(14, "<span class=\"oi oi-info\" autoMessages></span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Whitespace-only markup kept between elements; it has no effect on behaviour.
            builder.AddMarkupContent(15, "\r\n\r\n        ");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "content-nofooter");
            builder.AddAttribute(18, ScopeAttribute);

            // Count() enumerates the sequence; any value above zero means at least one template
            // exists. If templates exist but autoMessages is empty, only the new link and an empty
            // list container render.
            if (textTemplates != null && textTemplates.Count() > 0)
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "content-container");
                builder.AddAttribute(21, ScopeAttribute);
                builder.OpenElement(22, "a");
                builder.AddAttribute(23, "class", "btn-new bold content-header");
                // Links to the same detail route that Edit uses, with Guid.Empty in place of an
                // existing message id.
                builder.AddAttribute(24, "href", $"/automessages/{Guid.Empty}");
                builder.AddAttribute(25, ScopeAttribute);
                builder.AddContent(26, Localizer["Neu"].ToString());
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "content-container");
                builder.AddAttribute(29, ScopeAttribute);
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "content-list");
                builder.AddAttribute(32, ScopeAttribute);

                // Each iteration gets a fresh item variable, so the lambdas below bind to their
                // own row and not to the last one.
                foreach (var item in autoMessages)
                {
                    builder.OpenElement(33, "div");
                    builder.AddAttribute(34, "class", "d-flex");
                    builder.AddAttribute(35, ScopeAttribute);

                    builder.OpenElement(36, "label");
                    // A double-click on the name opens the editor, the same as the edit link does.
                    builder.AddAttribute(37, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Edit(item)));
                    builder.AddAttribute(38, ScopeAttribute);
                    builder.AddContent(39, item.Name);
                    builder.CloseElement();
                    builder.AddMarkupContent(40, "\r\n                                ");

                    builder.OpenElement(41, "a");
                    builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Edit(item)));
                    builder.AddAttribute(43, ScopeAttribute);
                    builder.AddContent(44, Localizer["Bearbeiten"].ToString());
                    builder.CloseElement();
                    builder.AddMarkupContent(45, "\r\n                                ");

                    builder.OpenElement(46, "a");
                    // Opens the confirmation instead of deleting right away; the delete itself
                    // happens only in Delete.
                    builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowDeleteDialog(item)));
                    builder.AddAttribute(48, ScopeAttribute);
                    builder.AddContent(49, Localizer["Loeschen"].ToString());
                    builder.CloseElement();

                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "content-container");
                builder.AddAttribute(52, ScopeAttribute);
                builder.OpenElement(53, "label");
                builder.AddAttribute(54, ScopeAttribute);
                builder.AddContent(55, Localizer["AutomatischeNachrichtTextvorlageFehlt"].ToString());
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the content-nofooter and backend-content divs opened above, so both branches
            // end inside the same outer structure.
            builder.CloseElement();
            builder.CloseElement();

            // The modal's visibility comes from this flag on each render, with the show class and
            // an inline display block, so it appears only while showDeleteDialog is true.
            if (showDeleteDialog)
            {
                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "modal fade show");
                builder.AddAttribute(58, "id", "myModal");
                builder.AddAttribute(59, "style", " display: block;");
                builder.AddAttribute(60, ScopeAttribute);
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "modal-dialog");
                builder.AddAttribute(63, ScopeAttribute);
                builder.OpenElement(64, "div");
                builder.AddAttribute(65, "class", "modal-content");
                builder.AddAttribute(66, ScopeAttribute);

                // dialog header
                builder.OpenElement(67, "div");
                builder.AddAttribute(68, "class", "modal-header");
                builder.AddAttribute(69, ScopeAttribute);
                builder.OpenElement(70, "h4");
                builder.AddAttribute(71, "class", "modal-title");
                builder.AddAttribute(72, ScopeAttribute);
                builder.AddContent(73, Localizer["Loeschen"].ToString());
                builder.CloseElement();
                builder.AddMarkupContent(74, "\r\n                        ");
                builder.OpenElement(75, "button");
                builder.AddAttribute(76, "type", "button");
                builder.AddAttribute(77, "class", "close");
                builder.AddAttribute(78, "data-dismiss", "modal");
                // Both this close button and the cancel button call Close, which only clears the
                // flag.
                builder.AddAttribute(79, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.AddAttribute(80, ScopeAttribute);
                builder.AddContent(81, "×");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(82, "\r\n                    ");

                // dialog body
                builder.OpenElement(83, "div");
                builder.AddAttribute(84, "class", "modal-body");
                builder.AddAttribute(85, ScopeAttribute);
                builder.OpenElement(86, "label");
                builder.AddAttribute(87, ScopeAttribute);
                builder.AddContent(88, Localizer["LoeschenFrage"].ToString());
                builder.CloseElement();
                builder.AddMarkupContent(89, "\r\n                        <br autoMessages>\r\n                        ");
                builder.OpenElement(90, "label");
                builder.AddAttribute(91, ScopeAttribute);
                builder.AddContent(92, Localizer["Text"].ToString());
                builder.AddContent(93, ": ");
                // Shows the name of the item chosen in ShowDeleteDialog, so the user confirms the
                // right entry.
                builder.AddContent(94, autoMessagesDelete.Name);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(95, "\r\n                    ");

                // dialog footer
                builder.OpenElement(96, "div");
                builder.AddAttribute(97, "class", "modal-footer");
                builder.AddAttribute(98, ScopeAttribute);
                builder.OpenElement(99, "button");
                builder.AddAttribute(100, "type", "button");
                builder.AddAttribute(101, "class", "btn btn-light");
                builder.AddAttribute(102, "data-dismiss", "modal");
                builder.AddAttribute(103, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.AddAttribute(104, ScopeAttribute);
                builder.AddContent(105, Localizer["Abbrechen"].ToString());
                builder.CloseElement();
                builder.AddMarkupContent(106, "\r\n                        ");
                builder.OpenElement(107, "button");
                builder.AddAttribute(108, "type", "button");
                builder.AddAttribute(109, "class", "btn btn-danger");
                builder.AddAttribute(110, "data-dismiss", "modal");
                // Runs the delete for autoMessagesDelete; the dialog closes afterwards whether or
                // not the delete succeeded.
                builder.AddAttribute(111, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
                builder.AddAttribute(112, ScopeAttribute);
                builder.AddContent(113, Localizer["Loeschen"].ToString());
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                // The backdrop is raw markup placed after the modal and is emitted only while the
                // dialog is shown.
                builder.AddMarkupContent(114, "\r\n        <div class=\"modal-backdrop fade show\" autoMessages></div>");
            }
        }

    }
}
