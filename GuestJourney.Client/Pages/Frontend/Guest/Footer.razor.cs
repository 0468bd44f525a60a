/*
 * Renders the guest app's bottom navigation bar with up to five step buttons: guest data, house
 * and room, home, invoice and guest folder. Before each render, OnParametersSet counts how many
 * buttons will be visible and picks a matching CSS layout class. BuildRenderTree then emits one
 * clickable block per visible step, using the same hide conditions as that count. Clicks do not
 * change any state here; each forwards its step to the parent through ChangeStep, and the parent
 * must pass the new Step back in for the highlight to move.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Frontend.Guest
{
    public class Footer : ComponentBase
    {
        /// <summary>
        /// Supplies the button label texts, looked up by resource key in the current UI culture.
        /// </summary>
        [Inject] IStringLocalizer<App> Localizer { get; set; }

        /// <summary>
        /// Current step, set by the parent. The matching button gets footer-step-active, and its
        /// text label is left out.
        /// </summary>
        [Parameter] public GuestAppStep Step { get; set; }
        [Parameter] public LicenseDTO LicenseDTO { get; set; }
        /// <summary>
        /// Receives the step of whichever button was clicked. The footer never updates Step itself.
        /// </summary>
        [Parameter] public EventCallback<GuestAppStep> ChangeStep { get; set; }
        /// <summary>
        /// Hides the invoice button even when the settings allow it; it is combined with
        /// GeneralSettingsDTO.HideInvoiceButton by OR.
        /// </summary>
        [Parameter] public bool HideInvoice { get; set; }
        /// <summary>
        /// Must be non-null. Both OnParametersSet and BuildRenderTree read its flags without a null
        /// check.
        /// </summary>
        [Parameter] public GeneralSettingsDTO GeneralSettingsDTO { get; set; }

        /// <summary>
        /// Holds the layout class for the visible button count. It starts at the five-button value
        /// until the first OnParametersSet runs.
        /// </summary>
        private string footerCssClass = "footer-container5";

        /// <summary>
        /// Starts from five buttons and subtracts one for each hidden one. Home is never
        /// subtracted, so the result stays between 1 and 5.
        /// </summary>
        protected override void OnParametersSet()
        {
            int divider = 5;

            // Example: with the guest data and invoice buttons hidden, divider ends at 3 and the
            // class becomes footer-container3.
            if (GeneralSettingsDTO.HideGuestDataButton) divider--;
            if (GeneralSettingsDTO.HideGuestInformationButton) divider--;
            if (GeneralSettingsDTO.HideHotelInformationButton) divider--;
            // This must match the render condition for the invoice button, or the layout class
            // would count a button that is not drawn.
            if (GeneralSettingsDTO.HideInvoiceButton || HideInvoice) divider--;

            footerCssClass = "footer-container" + divider;
        }


        /// <summary>
        /// Awaits the parent's handler, so any async work the parent does on a step change finishes
        /// before the click event completes.
        /// </summary>
        private async Task OnStepChanged(GuestAppStep step)
        {
            await ChangeStep.InvokeAsync(step);
        }

        /// <summary>
        /// Sequence numbers are fixed per source position rather than counted at run time, so
        /// Blazor's diff still matches elements correctly when optional buttons are skipped.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "footer-container font-medium font-size9 " + footerCssClass);
            builder.AddAttribute(2, "footer");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "text-center");
            builder.AddAttribute(5, "footer");

            // Every optional button has the same shape: an outer clickable div, a circle that is
            // highlighted when its step is active, a fixed icon, and a label shown only when the
            // step is not active.
            if (!GeneralSettingsDTO.HideGuestDataButton)
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStepChanged(GuestAppStep.GuestData)));
                builder.AddAttribute(8, "footer");
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "rounded-circle " + (Step == GuestAppStep.GuestData ? "footer-step-active" : ""));
                builder.AddAttribute(11, "footer");
                builder.AddMarkupContent(12, "<div class=\"rounded-circle\" footer><span class=\"icon-footer icon-guestdata\" footer></span></div>");
                builder.CloseElement();
                // The active step shows only its highlighted icon, without text.
                if (Step != GuestAppStep.GuestData)
                {
                    builder.OpenElement(13, "label");
                    builder.AddAttribute(14, "footer");
                    builder.AddContent(15, Localizer["Gaestedaten"]);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            if (!GeneralSettingsDTO.HideHotelInformationButton)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStepChanged(GuestAppStep.Rooms)));
                builder.AddAttribute(18, "footer");
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "rounded-circle " + (Step == GuestAppStep.Rooms ? "footer-step-active" : ""));
                builder.AddAttribute(21, "footer");
                builder.AddMarkupContent(22, "<div class=\"rounded-circle\" footer><span class=\"icon-footer icon-room\" footer></span></div>");
                builder.CloseElement();
                if (Step != GuestAppStep.Rooms)
                {
                    builder.OpenElement(23, "label");
                    builder.AddAttribute(24, "footer");
                    builder.AddContent(25, Localizer["HausZimmer"]);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            // Home is rendered unconditionally, so the footer always has at least one button.
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStepChanged(GuestAppStep.Home)));
            builder.AddAttribute(28, "footer");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "rounded-circle " + (Step == GuestAppStep.Home ? "footer-step-active" : ""));
            builder.AddAttribute(31, "footer");
            builder.AddMarkupContent(32, "<div class=\"rounded-circle\" footer><span class=\"icon-footer icon-home\" footer></span></div>");
            builder.CloseElement();
            if (Step != GuestAppStep.Home)
            {
                builder.OpenElement(33, "label");
                builder.AddAttribute(34, "footer");
                builder.AddContent(35, Localizer["Home"]);
                builder.CloseElement();
            }
            builder.CloseElement();

            // Both flags must be false for the invoice button to appear.
            if (!HideInvoice && !GeneralSettingsDTO.HideInvoiceButton)
            {
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStepChanged(GuestAppStep.Invoice)));
                builder.AddAttribute(38, "footer");
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "rounded-circle " + (Step == GuestAppStep.Invoice ? "footer-step-active" : ""));
                builder.AddAttribute(41, "footer");
                builder.AddMarkupContent(42, "<div class=\"rounded-circle\" footer><span class=\"icon-footer icon-invoice\" footer></span></div>");
                builder.CloseElement();
                if (Step != GuestAppStep.Invoice)
                {
                    builder.OpenElement(43, "label");
                    builder.AddAttribute(44, "footer");
                    builder.AddContent(45, Localizer["Rechnung"]);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            // The guest folder button is rendered last, after invoice, although the count in
            // OnParametersSet checks it second. Only the total matters for the class.
            if (!GeneralSettingsDTO.HideGuestInformationButton)
            {
                builder.OpenElement(46, "div");
                builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStepChanged(GuestAppStep.GuestInformation)));
                builder.AddAttribute(48, "footer");
                builder.OpenElement(49, "div");
                builder.AddAttribute(50, "class", "rounded-circle " + (Step == GuestAppStep.GuestInformation ? "footer-step-active" : ""));
                builder.AddAttribute(51, "footer");
                builder.AddMarkupContent(52, "<div class=\"rounded-circle\" footer><span class=\"icon-footer icon-guestinformation\" footer></span></div>");
                builder.CloseElement();
                if (Step != GuestAppStep.GuestInformation)
                {
                    builder.OpenElement(53, "label");
                    builder.AddAttribute(54, "footer");
                    builder.AddContent(55, Localizer["Gaestemappe"]);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.CloseElement();
            // An empty trailing div sits after the button row inside the outer container.
            builder.AddMarkupContent(56, "\r\n    <div footer></div>");
            builder.CloseElement();
        }
    }
}
