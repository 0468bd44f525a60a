/*
 * Blazor component that shows a payment container for a reservation's outstanding amount and, once
 * settings and reservation are present with Adyen active and a merchant id set, fetches payment
 * methods and passes them to JavaScript to set up the payment form. BuildRenderTree emits the
 * container only under that same condition, and the setup runs after a render. The initialized
 * flag limits setup to once per component instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GuestJourney.Shared.Interfaces;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.DTOs.Backend;
using System.Threading.Tasks;
using GuestJourney.Shared.Enums;

namespace GuestJourney.Client.Pages.Frontend.Guest.Pages
{
    public class InvoicePayment : ComponentBase
    {
        [Inject]
        public IReservationProxy ReservationProxy { get; set; }
        [Inject]
        public IAdyenProxy AdyenProxy { get; set; }
        [Inject]
        public IJSHelperProxy JSHelperProxy { get; set; }

        [Parameter]
        public GeneralSettingsDTO GeneralSettingsDTO { get; set; }
        [Parameter]
        public ReservationDTO ReservationDTO { get; set; }
        [Parameter]
        public string HotelId { get; set; }
        [Parameter]
        public Languages Language { get; set; }

        private string paymentMethods = "";
        private bool initialized;

        protected async override Task OnAfterRenderAsync(bool firstRender)
        {
            // Checked on every render, not only the first, so setup still happens if the
            // parameters arrive after the first render.
            if (!initialized && this.GeneralSettingsDTO != null && this.ReservationDTO != null && this.GeneralSettingsDTO.IsAdyenActive && this.GeneralSettingsDTO.AdyenMerchantId != null && GeneralSettingsDTO.AdyenMerchantId != "")
            {
                // Set before the awaits so that a render during the proxy calls cannot start a
                // second setup.
                initialized = true;
                // Defaults are German and EUR; only CHF and English change them.
                string language = "DE";
                string languagePaymentPage = "de-DE";
                string currency = "EUR";
                if (this.GeneralSettingsDTO.Currency == Currency.CHF)
                {
                    currency = "CHF";
                }
                if (this.Language == Languages.Englisch)
                {
                    language = "EN";
                    languagePaymentPage = "en-US";
                }
                bool TestAccount = false;
                // ToUpper makes the match case-insensitive, and a null Username gives false
                // through the null-conditional.
                if (this.GeneralSettingsDTO.Username?.ToUpper().Contains("TEST") == true || this.GeneralSettingsDTO.Username?.ToUpper().Contains("DEMO") == true || this.GeneralSettingsDTO.Username?.ToUpper().Contains("MESSEDEMO") == true)
                {
                    TestAccount = true;
                }
                this.paymentMethods = await this.AdyenProxy.GetPaymentMethods(this.ReservationDTO, this.HotelId, language, TestAccount);
                // Amount goes in minor units, e.g. 12.50 × 100 gives "1250"; Convert.ToInt32
                // rounds any fraction left over.
                await this.JSHelperProxy.InitializeAdyenAsync(TestAccount, this.paymentMethods, this.ReservationDTO.Id, this.GeneralSettingsDTO.HotelId, languagePaymentPage, (System.Convert.ToInt32(this.ReservationDTO.OutstandingAmount*100)).ToString(), currency);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "content-container-payment");
            builder.AddAttribute(2, "invoicePayment");
            if (this.GeneralSettingsDTO != null && this.ReservationDTO != null && this.GeneralSettingsDTO.IsAdyenActive && this.GeneralSettingsDTO.AdyenMerchantId != null && this.GeneralSettingsDTO.AdyenMerchantId != "")
            {
                // Added under the same condition as in OnAfterRenderAsync.
                builder.AddMarkupContent(3, "<div id=\"component-container\" invoicePayment></div>");
            }
            builder.CloseElement();
        }
    }
}
