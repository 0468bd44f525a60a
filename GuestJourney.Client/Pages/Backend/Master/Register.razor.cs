/*
 * Renders a registration form for a new account and submits it through the account proxy. The
 * route's bool decides whether the account is a master account: it is copied into the DTO just
 * before sending and shown in the heading. The EditForm runs DataAnnotations validation and calls
 * Submit only for a valid model. Submit stores a localized success or failure text, which the next
 * render shows in green or red. AddTextRow builds each labelled input in its own sequence region.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Client.Shared;
using GuestJourney.Shared.DTOs.User;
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
    [Route("/master/account/new/{isMasterLogin:bool}")]
    [Layout(typeof(MainLayoutMaster))]
    public class Register : ComponentBase
    {
        [Inject] IAccountProxy AccountProxy { get; set; }
        [Inject] IStringLocalizer<App> Localizer { get; set; }
        /// <summary>
        /// Created up front so the EditForm has a model on its first render. The same instance
        /// keeps the entered values across repeated submits.
        /// </summary>
        public RegisterDTO register { get; set; } = new RegisterDTO();
        /// <summary>
        /// An empty message means nothing has been submitted yet, and the result line is hidden
        /// while it stays empty.
        /// </summary>
        private string message = "";
        private bool error = false;
        [Parameter()]
        public bool isMasterLogin { get; set; }
        private async Task Submit()
        {
            // The master flag comes from the route, not from the form, so the same form creates
            // either kind of account.
            register.IsMasterUser = isMasterLogin;
            var success = await AccountProxy.Register(register);
            if (!success)
            {
                // The LocalizedString converts to its string value when assigned.
                message = Localizer["AccountAnlegenFehler"];
                error = true;
            }
            else
            {
                message = Localizer["AccountAnlegen"];
                error = false;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", register);
            // OnValidSubmit calls Submit only after DataAnnotationsValidator reports no errors, so
            // invalid input never reaches AccountProxy.Register.
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
            builder.CloseComponent();
        }

        void RenderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "container-master");
            builder.AddAttribute(3, "register");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "register");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "register");
            builder.OpenElement(8, "label");
            builder.AddAttribute(9, "register");
            // The "*#*" placeholder in the resource text is replaced by "Master-" or removed. For
            // example, "New *#*Account" becomes "New Master-Account" when isMasterLogin is true.
            builder.AddContent(10, Localizer["NeuerAccount"].Value.Replace("*#*", isMasterLogin ? "Master-" : ""));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "container-master-register");
            builder.AddAttribute(13, "register");
            // A null inputType leaves out the type attribute, so InputText renders its default
            // text input; the two password rows pass "password".
            AddTextRow(builder, 14, Localizer["Benutzername"].Value, null, register.UserName, value => register.UserName = value, () => register.UserName);
            AddTextRow(builder, 15, Localizer["Email"].Value, null, register.Email, value => register.Email = value, () => register.Email);
            AddTextRow(builder, 16, Localizer["Passwort"].Value, "password", register.Password, value => register.Password = value, () => register.Password);
            AddTextRow(builder, 17, Localizer["PasswortBestaetigen"].Value, "password", register.PasswordConfirm, value => register.PasswordConfirm = value, () => register.PasswordConfirm);

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "register");
            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "submit");
            builder.AddAttribute(22, "value", "Anmelden");
            builder.AddAttribute(23, "class", "btn btn-default btn-register");
            builder.AddAttribute(24, "register");
            builder.AddContent(25, Localizer["Registrieren"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // Comparing against "" keeps the result line hidden until Submit has set a message.
            if (message != "")
            {
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "register");
                builder.OpenElement(28, "label");
                builder.AddAttribute(29, "class", error ? "text-danger" : "text-success");
                builder.AddAttribute(30, "register");
                builder.AddContent(31, message);
                builder.CloseElement();
                builder.CloseElement();
            }

            // These three calls close the elements opened with sequences 11, 4 and 1.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        void AddTextRow(RenderTreeBuilder builder, int sequence, string label, string inputType, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            // The region restarts sequence numbering at 0, so the four calls with outer numbers 14
            // to 17 can share the same inner numbers.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex");
            builder.AddAttribute(2, "register");
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "register");
            builder.AddContent(5, label);
            builder.CloseElement();
            builder.OpenComponent<InputText>(6);
            // Skipping sequence 7 when there is no type is allowed, because the remaining numbers
            // stay fixed at each call site.
            if (inputType != null)
            {
                builder.AddAttribute(7, "type", inputType);
            }
            builder.AddAttribute(8, "Value", value);
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            // InputText needs ValueExpression to tie the value to a field for validation messages,
            // and it throws if the expression is missing.
            builder.AddAttribute(10, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
