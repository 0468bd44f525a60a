/*
 * Renders a one-field form for a username and, on a valid submit, asks IAccountProxy to delete the
 * account with that username, then shows a localized status line. The input writes straight into
 * currentUser, which is also the form model, so the typed username is what DeleteAccount receives.
 * Submit sets message and error, and the render reads both. A non-empty message adds a label whose
 * class depends on error. EditForm calls Submit only after DataAnnotationsValidator finds no
 * errors.
 */
using GuestJourney.Client.Shared;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Backend.Master
{
    [Layout(typeof(MainLayoutMaster)),
    Route("/master/account/delete")]
    public class Delete : ComponentBase
    {
        [Inject] private IStringLocalizer<Resources.App> Localizer { get; set; }
        [Inject] private IAccountProxy AccountProxy { get; set; }

        /// <summary>
        /// Starts as an empty DTO so EditForm has a non-null Model on first render; only Username
        /// is read or written here.
        /// </summary>
        public GuestJourney.Shared.DTOs.User.CurrentUserDTO currentUser { get; set; } = new GuestJourney.Shared.DTOs.User.CurrentUserDTO();
        /// <summary>
        /// The empty string means no status is shown; the render compares against "" and not
        /// against null.
        /// </summary>
        private string message = "";
        /// <summary>
        /// Chooses the label colour class; it matters only once message is non-empty.
        /// </summary>
        private bool error = false;

        /// <summary>
        /// A false result from DeleteAccount selects the error text and red class, and a true
        /// result selects the success text and green class. The callback is created with this
        /// component as receiver, so Blazor re-renders after the task finishes and the new message
        /// appears. A later submit overwrites the previous message.
        /// </summary>
        private async Task Submit()
        {
            if (!await AccountProxy.DeleteAccount(currentUser.Username))
            {
                message = Localizer["AccountGeloeschtFehler"];
                error = true;
            }
            else
            {
                message = Localizer["AccountGeloescht"];
                error = false;
            }
        }

        /// <summary>
        /// The first argument of each builder call is a sequence number tied to its source
        /// position, and the diff uses it to match frames between renders. Keep each one fixed and
        /// unique when editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<EditForm>(0);
            __builder.AddAttribute(1, "Model", currentUser);
            __builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            // The EditContext passed in is not used; the body reads component fields directly.
            __builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => __builder2 =>
            {
                __builder2.OpenComponent<DataAnnotationsValidator>(4);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(5, "\r\n    ");
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "container-master");
                __builder2.AddAttribute(8, "delete");
                __builder2.OpenElement(9, "div");
                __builder2.AddAttribute(10, "delete");
                __builder2.OpenElement(11, "div");
                __builder2.AddAttribute(12, "delete");
                __builder2.OpenElement(13, "label");
                __builder2.AddAttribute(14, "delete");
                __builder2.AddContent(15, Localizer["AccountLoeschen"]);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(16, "\r\n            ");
                __builder2.OpenElement(17, "div");
                __builder2.AddAttribute(18, "class", "container-master-delete");
                __builder2.AddAttribute(19, "delete");
                __builder2.OpenElement(20, "div");
                __builder2.AddAttribute(21, "class", "d-flex");
                __builder2.AddAttribute(22, "delete");
                __builder2.OpenElement(23, "label");
                __builder2.AddAttribute(24, "delete");
                __builder2.AddContent(25, Localizer["Benutzername"]);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(26, "\r\n                    ");
                __builder2.OpenComponent<InputText>(27);
                __builder2.AddAttribute(28, "style", "width:100%");
                // Value, ValueChanged and ValueExpression together make the two-way binding.
                // Typing writes into currentUser.Username, and the expression tells validation
                // which field this input belongs to.
                __builder2.AddAttribute(29, "Value", currentUser.Username);
                __builder2.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { currentUser.Username = value; }));
                __builder2.AddAttribute(31, "ValueExpression", (Expression<Func<string>>)(() => currentUser.Username));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(32, "\r\n                ");
                __builder2.OpenElement(33, "div");
                __builder2.AddAttribute(34, "delete");
                __builder2.OpenElement(35, "button");
                // No click handler is attached; a submit button makes the form validate and then
                // call Submit.
                __builder2.AddAttribute(36, "type", "submit");
                __builder2.AddAttribute(37, "value", "Suchen");
                __builder2.AddAttribute(38, "class", "btn btn-default btn-delete");
                __builder2.AddAttribute(39, "delete");
                __builder2.AddContent(40, Localizer["Loeschen"]);
                __builder2.CloseElement();
                __builder2.CloseElement();
                // Appears only after Submit has set a message.
                if (message != "")
                {
                    __builder2.OpenElement(41, "div");
                    __builder2.AddAttribute(42, "delete");
                    __builder2.OpenElement(43, "label");
                    __builder2.AddAttribute(44, "class", error ? "text-danger" : "text-success");
                    __builder2.AddAttribute(45, "delete");
                    __builder2.AddContent(46, message);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }
    }
}
