/*
 * Switches a reservation's invoice flow between three child steps and a payment result screen,
 * showing one at a time. ShowOverview, ShowAddress and ShowPayment pick the child in that
 * priority, and showPaymentFinish shows the result only when all three are false. OnParametersSet
 * chooses the starting state, and the Switch methods, passed to the children as callbacks, move
 * between steps. Going back to the overview navigates to the reservation's payment route.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;

namespace GuestJourney.Client.Pages.Frontend.Guest.Pages
{
    public class Invoice : ComponentBase
    {
        [Parameter]
        public ReservationDTO ReservationDTO { get; set; }

        [Parameter]
        public GeneralSettingsDTO GeneralSettingsDTO { get; set; }

        [Parameter]
        public List<GuestGuidesDTO> GuestGuides { get; set; }

        [Parameter]
        public string HotelId { get; set; }

        [Parameter]
        public Languages Language { get; set; }

        [Parameter]
        public LicenseDTO LicenseDTO { get; set; }

        [Parameter]
        public bool isPreview { get; set; }

        [Parameter]
        public bool showPaymentFinish { get; set; }

        /// <summary>
        /// Result code of a payment, held as text. The result screen compares it against fixed
        /// numeric and named values.
        /// </summary>
        [Parameter]
        public string PaymentResponseType { get; set; }

        public bool ShowOverview { get; set; } = true;

        public bool ShowAddress { get; set; }

        public bool ShowPayment { get; set; }

        [Inject] IStringLocalizer<App> Localizer { get; set; }

        [Inject] NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Runs on every parameter update, so a parent re-render overwrites any step the Switch
        /// methods chose. With showPaymentFinish set and a non-empty PaymentResponseType, all three
        /// step flags become false and the result screen renders. Otherwise the overview shows and
        /// showPaymentFinish is cleared, so the result screen cannot appear.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (showPaymentFinish && PaymentResponseType != null && PaymentResponseType != "")
            {
                ShowOverview = false;
                ShowAddress = false;
                ShowPayment = false;
            }
            else
            {
                ShowOverview = true;
                ShowAddress = false;
                ShowPayment = false;
                showPaymentFinish = false;
            }
        }

        /// <summary>
        /// Called by InvoiceOverview. It adopts the reservation the child passes, so the address
        /// step edits that instance.
        /// </summary>
        private void SwitchToInvoiceAddress(ReservationDTO reservationDTO)
        {
            ReservationDTO = reservationDTO;

            ShowOverview = false;
            ShowPayment = false;
            ShowAddress = true;
        }

        /// <summary>
        /// Called by InvoiceOverview or InvoiceAddress. The payment step then receives the
        /// component's current ReservationDTO.
        /// </summary>
        private void SwitchToPayment(ReservationDTO reservationDTO)
        {
            ShowOverview = false;
            ShowAddress = false;
            ShowPayment = true;
        }
        /// <summary>
        /// Sets the flags, then navigates to /Home/{HotelId}/{reservation Id}/Payment/true.
        /// reservationDTO must be non-null because its Id is read.
        /// </summary>
        private void SwitchToOverview(ReservationDTO reservationDTO)
        {
            ShowOverview = true;
            ShowAddress = false;

            navigationManager.NavigateTo($"/Home/{HotelId}/{reservationDTO.Id}/Payment/true");
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The flags are checked in this order, so when several are true only the first
            // matching child renders.
            if (ShowOverview)
            {
                __builder.OpenComponent<InvoiceOverview>(0);
                __builder.AddAttribute(1, "Language", Language);
                __builder.AddAttribute(2, "isPreview", isPreview);
                __builder.AddAttribute(3, "GuestGuides", GuestGuides);
                __builder.AddAttribute(4, "ReservationDTO", ReservationDTO);
                __builder.AddAttribute(5, "SwitchToInvoiceAddress", EventCallback.Factory.Create<ReservationDTO>(this, SwitchToInvoiceAddress));
                __builder.AddAttribute(6, "SwitchToPayment", EventCallback.Factory.Create<ReservationDTO>(this, SwitchToPayment));
                __builder.AddAttribute(7, "GeneralSettingsDTO", GeneralSettingsDTO);
                __builder.AddAttribute(8, "LicenseDTO", LicenseDTO);
                __builder.CloseComponent();
            }
            else if (ShowAddress)
            {
                __builder.OpenComponent<InvoiceAddress>(9);
                __builder.AddAttribute(10, "ReservationDTO", ReservationDTO);
                __builder.AddAttribute(11, "SwitchToPayment", EventCallback.Factory.Create<ReservationDTO>(this, SwitchToPayment));
                __builder.AddAttribute(12, "GeneralSettingsDTO", GeneralSettingsDTO);
                __builder.AddAttribute(13, "LicenseDTO", LicenseDTO);
                __builder.AddAttribute(14, "SwitchToOverview", EventCallback.Factory.Create<ReservationDTO>(this, SwitchToOverview));
                __builder.AddAttribute(15, "Language", Language);
                __builder.CloseComponent();
            }
            else if (ShowPayment)
            {
                __builder.OpenComponent<InvoicePayment>(16);
                __builder.AddAttribute(17, "GeneralSettingsDTO", GeneralSettingsDTO);
                __builder.AddAttribute(18, "HotelId", HotelId);
                __builder.AddAttribute(19, "Language", Language);
                __builder.AddAttribute(20, "ReservationDTO", ReservationDTO);
                __builder.CloseComponent();
            }
            else if (showPaymentFinish)
            {
                __builder.OpenElement(21, "div");
                __builder.AddAttribute(22, "class", "index-container");
                __builder.AddAttribute(23, "invoice");
                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "invoice");
                // '13', or 'SUCCESS' in any letter case, shows the success text. The ?. lets a
                // null code fall through to the error text.
                if (PaymentResponseType == "13" || PaymentResponseType?.ToUpper() == "SUCCESS")
                {
                    __builder.OpenElement(26, "label");
                    __builder.AddAttribute(27, "invoice");
                    __builder.AddContent(28, Localizer["ZahlungErfolgreich"]);
                    __builder.CloseElement();
                }
                else if (PaymentResponseType == "1" || PaymentResponseType?.ToUpper() == "AUTHENTICATIONFINISHED"
                    || PaymentResponseType == "2" || PaymentResponseType?.ToUpper() == "AUTHORISED"
                    || PaymentResponseType == "7" || PaymentResponseType?.ToUpper() == "PENDING"
                    || PaymentResponseType == "9" || PaymentResponseType?.ToUpper() == "RECEIVED")
                {
                    __builder.AddMarkupContent(29, "<label invoice>Zahlung authorisiert</label>");
                }
                else
                {
                    __builder.OpenElement(30, "label");
                    __builder.AddAttribute(31, "invoice");
                    __builder.AddContent(32, Localizer["ZahlungFehler"]);
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.AddMarkupContent(33, "\r\n\r\n        ");
                __builder.OpenElement(34, "div");
                __builder.AddAttribute(35, "invoice");
                __builder.OpenElement(36, "button");
                __builder.AddAttribute(37, "type", "button");
                // The back button reuses SwitchToOverview, which navigates to the payment route
                // for the current reservation.
                __builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { SwitchToOverview(ReservationDTO); }));
                __builder.AddAttribute(39, "invoice");
                __builder.AddMarkupContent(40, "Zurück zur Übersicht");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
    }

}
