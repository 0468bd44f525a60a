/*
 * Renders an invoice page as a component whose markup is built by hand in BuildRenderTree: a
 * header with the reservation's outstanding amount, a Guide widget, the open services split into
 * invoice 1 and invoice 2, action buttons, and the settled services and payments. OnInitialized
 * decides once whether the online payment button is offered. OnParametersSetAsync then builds the
 * recipient names and the three service lists that the render methods read. The split button sets
 * IsEditingServices, after which the open services are drawn with two account checkboxes per row
 * that write straight into the reservation's ServiceDTO objects. The remaining buttons either save
 * the reservation through IReservationProxy or hand it to the parent through the SwitchTo
 * callbacks.
 */
using GuestJourney.Client.Pages.Frontend.Guest.Widgets;
using GuestJourney.Client.Resources;
using GuestJourney.Shared;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.DTOs.Backend;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using GuestJourney.Shared.DTOs.User;

namespace GuestJourney.Client.Pages.Frontend.Guest.Pages
{
    public class InvoiceOverview : ComponentBase
    {
        /// <summary>
        /// Every element this component emits gets this as a bare, valueless attribute, so styles
        /// keyed to that attribute reach only this component's markup.
        /// </summary>
        private const string ScopeAttribute = "invoiceOverview";
        /// <summary>
        /// Extra bare attribute, added next to ScopeAttribute, on the info box shown when the guest
        /// pays at reception.
        /// </summary>
        private const string GuideScopeAttribute = "widgetGuide";

        [Inject]
        public IReservationProxy ReservationProxy { get; set; }

        [Parameter]
        public ReservationDTO ReservationDTO { get; set; }

        [Parameter]
        public List<GuestGuidesDTO> GuestGuides { get; set; }

        [Parameter]
        public EventCallback<ReservationDTO> SwitchToInvoiceAddress { get; set; }

        [Parameter]
        public EventCallback<ReservationDTO> SwitchToPayment { get; set; }

        [Parameter]
        public GeneralSettingsDTO GeneralSettingsDTO { get; set; }

        [Parameter]
        public LicenseDTO LicenseDTO { get; set; }

        [Parameter]
        public bool isPreview { get; set; }

        [Parameter]
        public Languages Language { get; set; }

        [Inject]
        IStringLocalizer<GuestJourney.Client.Resources.App> Localizer { get; set; }

        /// <summary>
        /// False until the split button is clicked; while true, the open services are shown as an
        /// editable grid with account checkboxes and the only button is the one leading to invoice
        /// addresses.
        /// </summary>
        public bool IsEditingServices { get; set; }
        /// <summary>
        /// Set only in OnInitialized and never reset here; decides whether the online payment
        /// button is rendered.
        /// </summary>
        public bool ShowOnlinePayment { get; set; }

        /// <summary>
        /// Unprinted services on account 1, rebuilt in OnParametersSetAsync and rendered as invoice
        /// 1.
        /// </summary>
        public List<ServiceDTO> services1Offen { get; set; }
        public List<ServiceDTO> services2Offen { get; set; }
        /// <summary>
        /// Every service whose invoice is already printed, whatever its account; rendered in the
        /// settled section.
        /// </summary>
        public List<ServiceDTO> servicesAbgerechnet { get; set; }

        /// <summary>
        /// Display names for invoice 1 and invoice 2, built by GetInvoiceRecipient; an empty string
        /// hides the recipient line in AddInvoiceBlock.
        /// </summary>
        public string InvoiceRecipient1 { get; set; }

        public string InvoiceRecipient2 { get; set; }

        /// <summary>
        /// Runs once per component instance, so ShowOnlinePayment reflects the settings and license
        /// passed first; later parameter changes do not re-evaluate it. All four conditions must
        /// hold: both DTOs present, the online payment setting and the license flag on, and a
        /// non-empty merchant id.
        /// </summary>
        protected override void OnInitialized()
        {
            if (GeneralSettingsDTO != null && LicenseDTO != null && GeneralSettingsDTO.IsAdyenActive && LicenseDTO.Adyen
                && GeneralSettingsDTO.AdyenMerchantId != null && GeneralSettingsDTO.AdyenMerchantId != "")
            {
                ShowOnlinePayment = true;
            }
        }

        /// <summary>
        /// Runs on every parameter update. If the reservation is missing or has no services,
        /// nothing is assigned and the lists and recipient names keep whatever they held before
        /// (null on first render).
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (ReservationDTO != null && ReservationDTO.Services != null && ReservationDTO.Services.Count > 0)
            {
                InvoiceRecipient1 = GetInvoiceRecipient(ReservationDTO.InvoiceRecipientAccount1, ReservationDTO.InvoiceRecipientAccount1_Address);
                InvoiceRecipient2 = GetInvoiceRecipient(ReservationDTO.InvoiceRecipientAccount2, ReservationDTO.InvoiceRecipientAccount2_Address);
                // A service with InvoicePrinted false lands in an open list only if its Account is
                // 1 or 2; services with any other account are in neither list, though
                // AddEditableServices still shows them because it filters only on InvoicePrinted.
                services1Offen = ReservationDTO.Services.FindAll(x => x.Account == 1 && x.InvoicePrinted == false);
                services2Offen = ReservationDTO.Services.FindAll(x => x.Account == 2 && x.InvoicePrinted == false);
                // Printed services are collected regardless of account, so settled items from both
                // invoices appear together in one list.
                servicesAbgerechnet = ReservationDTO.Services.FindAll(x => x.InvoicePrinted == true);
            }
        }

        /// <summary>
        /// Builds a one-line name for an invoice recipient from the address that the recipient type
        /// points to: first name, last name and company, each skipped when null or empty. Example:
        /// "Anna", "Berg", "Hotel Alpen" gives "Anna Berg | Hotel Alpen"; names only give "Anna
        /// Berg " with a trailing space; company only gives "Hotel Alpen" without the separator. An
        /// unknown type, or an address that cannot be found, returns "".
        /// </summary>
        private string GetInvoiceRecipient(InvoiceRecipientAccountType InvoiceRecipientAccount, AddressDTO InvoiceRecipientAddress)
        {
            string str = "";
            switch (InvoiceRecipientAccount)
            {
                case InvoiceRecipientAccountType.GAST:
                    /* Leistungsempfänger kann auch der Hauptgast sein,
                     * dann wird die DTO neu aus ReservationDTO.ReservationAddress geholt anstatt 
                     * aus der Liste der Mitreisenden alle Daten zu holen.
                     * Die Properties Account und AdrNr sind bei Hauptgast und Mitreisendem gleich
                     * wenn der ausgewählter Leistungsempfänger der Hauptgast ist 
                     * -> ReservationAddress mit Name   
                     */
                    var Address = ReservationDTO.Guests.FirstOrDefault(x => x.AdrNr == InvoiceRecipientAddress.AdrNr &&
                    x.Account == InvoiceRecipientAddress.Account);
                    // Only when no guest matched is the reservation's own address compared; if
                    // that does not match either, Address stays null and the result is an empty
                    // string.
                    if (Address == null &&
                        ReservationDTO.ReservationAddress.AdrNr == InvoiceRecipientAddress.AdrNr &&
                        ReservationDTO.ReservationAddress.Account == InvoiceRecipientAddress.Account)
                    {
                        Address = ReservationDTO.ReservationAddress;
                    }

                    if (Address != null)
                    {
                        if (!String.IsNullOrEmpty(Address.FirstName))
                        {
                            str += Address.FirstName + " ";
                        }
                        if (!String.IsNullOrEmpty(Address.LastName))
                        {
                            str += Address.LastName + " ";
                        }
                        if (!String.IsNullOrEmpty(Address.Company))
                        {
                            // The "| " separator is added only when a name part came before, so a
                            // company alone is not preceded by it.
                            if (str != "")
                            {
                                str += "| ";
                            }
                            str += Address.Company;
                        }
                    }
                    break;
                // The orderer and the reservation's invoice address are read from the reservation
                // itself; the address parameter is ignored in these two cases.
                case InvoiceRecipientAccountType.BESTELLER:
                    if (!String.IsNullOrEmpty(ReservationDTO.Orderer.FirstName))
                    {
                        str += ReservationDTO.Orderer.FirstName + " ";
                    }
                    if (!String.IsNullOrEmpty(ReservationDTO.Orderer.LastName))
                    {
                        str += ReservationDTO.Orderer.LastName + " ";
                    }
                    if (!String.IsNullOrEmpty(ReservationDTO.Orderer.Company))
                    {
                        if (str != "")
                        {
                            str += "| ";
                        }
                        str += ReservationDTO.Orderer.Company;
                    }
                    break;

                case InvoiceRecipientAccountType.RECHNUNGSADRESSE:
                    if (!String.IsNullOrEmpty(ReservationDTO.InvoiceAddress.FirstName))
                    {
                        str += ReservationDTO.InvoiceAddress.FirstName + " ";
                    }
                    if (!String.IsNullOrEmpty(ReservationDTO.InvoiceAddress.LastName))
                    {
                        str += ReservationDTO.InvoiceAddress.LastName + " ";
                    }
                    if (!String.IsNullOrEmpty(ReservationDTO.InvoiceAddress.Company))
                    {
                        if (str != "")
                        {
                            str += "| ";
                        }
                        str += ReservationDTO.InvoiceAddress.Company;
                    }
                    break;

                // For a new address the passed address object is used directly, with no lookup in
                // the reservation.
                case InvoiceRecipientAccountType.NEUEADRESSE:
                    if (!String.IsNullOrEmpty(InvoiceRecipientAddress.FirstName))
                    {
                        str += InvoiceRecipientAddress.FirstName + " ";
                    }
                    if (!String.IsNullOrEmpty(InvoiceRecipientAddress.LastName))
                    {
                        str += InvoiceRecipientAddress.LastName + " ";
                    }
                    if (!String.IsNullOrEmpty(InvoiceRecipientAddress.Company))
                    {
                        if (str != "")
                        {
                            str += "| ";
                        }
                        str += InvoiceRecipientAddress.Company;
                    }
                    break;
                default:
                    break;
            }
            return str;
        }

        /// <summary>
        /// Marks the invoice as split and to be paid at reception, then hands the whole reservation
        /// to PutItem. After this the button area in BuildRenderTree is replaced by the reception
        /// info box, because PayAtReception is now true.
        /// </summary>
        private async Task PayAtReception()
        {
            ReservationDTO.InvoiceSplit = true;
            ReservationDTO.PayAtReception = true;
            await ReservationProxy.PutItem(ReservationDTO.Id, ReservationDTO, true);
        }

        /// <summary>
        /// Saves the reservation first, which includes the IsAccount1/IsAccount2 flags the
        /// checkboxes wrote into its services, and only then hands it to the parent; the order
        /// means the parent is called only after PutItem has completed without throwing.
        /// </summary>
        private async Task InvoiceAddress()
        {

            await ReservationProxy.PutItem(ReservationDTO.Id, ReservationDTO, true);
            await SwitchToInvoiceAddress.InvokeAsync(ReservationDTO);
        }
        /// <summary>
        /// Unlike the other two actions this saves nothing; it only passes the reservation to the
        /// parent's payment callback.
        /// </summary>
        private async Task Payment()
        {
            await SwitchToPayment.InvokeAsync(ReservationDTO);
        }

        /// <summary>
        /// True when at least one of the two open lists holds an item; both lists may be null
        /// before parameters with services arrive.
        /// </summary>
        private bool HasOpenServices()
        {
            return (services1Offen != null && services1Offen.Count > 0)
                || (services2Offen != null && services2Offen.Count > 0);
        }

        /// <summary>
        /// OrderBy on !Arrangement puts arrangement services first, because false sorts before
        /// true; within each group services are ordered by the base Description, not by the English
        /// text shown. Example: a non-arrangement "Bar" and an arrangement "Zimmer" sort as
        /// "Zimmer", "Bar".
        /// </summary>
        private IEnumerable<ServiceDTO> SortServices(IEnumerable<ServiceDTO> services)
        {
            return services.OrderBy(x => !x.Arrangement).ThenBy(x => x.Description);
        }

        /// <summary>
        /// Uses the English description only when the page language is English and that text is not
        /// blank; otherwise, including for every other language, the base description is shown.
        /// </summary>
        private string GetDescription(ServiceDTO service)
        {
            return Language == Languages.Englisch && !String.IsNullOrWhiteSpace(service.Description_EN)
                ? service.Description_EN
                : service.Description;
        }

        /// <summary>
        /// The sequence numbers are fixed per call site so the renderer can diff successive
        /// renders; helpers wrap their output in a region, which gives them their own numbering
        /// from zero.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "content-container-invoice font-size12 text-center d-flex");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "text-left");
            builder.AddAttribute(5, ScopeAttribute);
            AddLabel(builder, 6, "font-bold d-block text-uppercase", Localizer["Rechnungen"]);
            AddLabel(builder, 7, "font-regular d-block", Localizer["OffeneBetraege"]);
            builder.CloseElement();
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "text-right align-self-center");
            builder.AddAttribute(10, ScopeAttribute);
            // The header total is the reservation's OutstandingAmount formatted with "N2", i.e.
            // two decimals with the current culture's separators, followed by the currency symbol
            // from AddAmountLabel.
            AddAmountLabel(builder, 11, "font-bold font-size21", ReservationDTO.OutstandingAmount.ToString("N2"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "index-container");
            builder.AddAttribute(14, ScopeAttribute);

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "invoice-guide");
            builder.AddAttribute(17, ScopeAttribute);
            builder.OpenComponent<Guide>(18);
            builder.AddAttribute(19, "ReservationDTO", ReservationDTO);
            builder.AddAttribute(20, "GuestAppStep", GuestAppStep.Invoice);
            builder.AddAttribute(21, "GuestGuides", GuestGuides);
            // The Guide widget learns whether the split editing mode is active through this flag,
            // so it re-renders with a different value once the split button is clicked.
            builder.AddAttribute(22, "isInvoiceSplit", IsEditingServices);
            builder.AddAttribute(23, "Language", Language);
            builder.CloseComponent();
            builder.CloseElement();

            // The open services are wrapped in an EditForm because the InputCheckbox components
            // drawn in editing mode need the EditContext that EditForm cascades; the EditContext
            // parameter of the child content is unused.
            if (HasOpenServices())
            {
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "invoice-container");
                builder.AddAttribute(26, ScopeAttribute);
                builder.OpenComponent<EditForm>(27);
                builder.AddAttribute(28, "Model", ReservationDTO);
                builder.AddAttribute(29, "ChildContent", (RenderFragment<EditContext>)(context => new RenderFragment(RenderOpenServices)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Buttons appear only while something is owed, the guest has not chosen to pay at
            // reception and the page is not a preview. If nothing is owed and pay at reception is
            // not set, neither the buttons nor the info box are rendered.
            if (!ReservationDTO.PayAtReception && ReservationDTO.OutstandingAmount > 0 && !isPreview)
            {
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "invoice-buttons text-center");
                builder.AddAttribute(32, ScopeAttribute);
                // In editing mode only the button leading to the invoice addresses is shown; the
                // split, online payment and reception buttons return once IsEditingServices is
                // false again.
                if (IsEditingServices)
                {
                    AddButton(builder, 33, "text-uppercase",
                        EventCallback.Factory.Create<MouseEventArgs>(this, InvoiceAddress),
                        Localizer["WeiterZuRechnungsadressen"]);
                }
                else
                {
                    // The split button only sets the flag; because it is an EventCallback on this
                    // component, the component re-renders after the click and RenderOpenServices
                    // switches to the checkbox grid.
                    if (GeneralSettingsDTO.SplitInvoice)
                    {
                        AddButton(builder, 34, "text-uppercase invoice-button-dark",
                            EventCallback.Factory.Create<MouseEventArgs>(this, () => IsEditingServices = true),
                            Localizer["RechnungAufteilen"]);
                    }
                    if (ShowOnlinePayment)
                    {
                        AddButton(builder, 35, "text-uppercase",
                            EventCallback.Factory.Create<MouseEventArgs>(this, Payment),
                            Localizer["WeiterZurZahlungsart"]);
                    }
                    // The pay at reception button is always offered outside editing mode, whatever
                    // the split and online payment settings are.
                    AddButton(builder, 36, "text-uppercase",
                        EventCallback.Factory.Create<MouseEventArgs>(this, PayAtReception),
                        Localizer["AnRezeptionZahlen"]);
                }
                builder.CloseElement();
            }
            else if (ReservationDTO.PayAtReception)
            {
                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "guest-guide-container");
                builder.AddAttribute(39, GuideScopeAttribute);
                builder.AddAttribute(40, ScopeAttribute);
                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "guest-guide-content");
                builder.AddAttribute(43, GuideScopeAttribute);
                builder.AddAttribute(44, ScopeAttribute);
                builder.OpenElement(45, "label");
                builder.AddAttribute(46, "class", "font-regular font-size12");
                builder.AddAttribute(47, GuideScopeAttribute);
                builder.AddAttribute(48, ScopeAttribute);
                builder.AddContent(49, Localizer["RechnungInformation"]);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // The settled section is drawn when there are printed services or recorded payments,
            // so a reservation with payments but no printed service still gets it.
            if ((servicesAbgerechnet != null && servicesAbgerechnet.Count > 0)
                || (ReservationDTO.Payments != null && ReservationDTO.Payments.Count > 0))
            {
                AddRule(builder, 50);
                builder.OpenElement(51, "div");
                builder.AddAttribute(52, "class", "invoice-container");
                builder.AddAttribute(53, ScopeAttribute);
                builder.OpenComponent<EditForm>(54);
                builder.AddAttribute(55, "Model", ReservationDTO);
                builder.AddAttribute(56, "ChildContent", (RenderFragment<EditContext>)(context => new RenderFragment(RenderSettledServices)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Draws the content of the open services form. Outside editing mode it shows a column
        /// header and the two invoice blocks; in editing mode it shows one editable grid of every
        /// unprinted service. BuildRenderTree calls it only when HasOpenServices is true, so the
        /// else branch is reached through IsEditingServices.
        /// </summary>
        private void RenderOpenServices(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            AddLabel(builder, 2, "text-uppercase font-size11", Localizer["OffeneLeistungen"]);
            builder.CloseElement();

            if (!IsEditingServices)
            {
                AddColumnHeader(builder, 3);
                AddRule(builder, 4);
            }

            if (ReservationDTO.Services != null)
            {
                if (HasOpenServices() && !IsEditingServices)
                {
                    AddInvoiceBlock(builder, 5, services1Offen, 1, InvoiceRecipient1);
                    // An empty or null list makes AddInvoiceBlock return without output, so a
                    // reservation with only account 2 services shows just invoice 2.
                    AddInvoiceBlock(builder, 6, services2Offen, 2, InvoiceRecipient2);
                }
                else
                {
                    AddEditableServices(builder, 7);
                }
            }
        }

        /// <summary>
        /// Draws one invoice: a heading with the invoice number, the recipient line when the name
        /// is not empty, each service sorted by SortServices, and a total that is the sum of the
        /// listed TotalAmount values. Example: services of 10.50 and 4.00 give a total printed as
        /// 14.50 with the current culture's separators.
        /// </summary>
        private void AddInvoiceBlock(RenderTreeBuilder builder, int sequence, List<ServiceDTO> services, int invoiceNumber, string recipient)
        {
            if (services == null || services.Count <= 0)
            {
                return;
            }

            // This total is computed here from the rows, unlike the editable grid, which shows the
            // reservation's OutstandingAmount.
            decimal total = 0;
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "invoice-container-items");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "grid2");
            builder.AddAttribute(5, ScopeAttribute);
            AddCell(builder, 6, "style", "grid-column-start:1; grid-column-end:3", null, Localizer["Rechnung"] + " " + invoiceNumber);
            if (recipient != "")
            {
                AddCell(builder, 7, "style", "grid-column-start:1; grid-column-end:3", "font-regular font-size10", recipient);
            }
            foreach (var service in SortServices(services))
            {
                total += service.TotalAmount;
                AddServiceRow(builder, 8, service);
            }
            builder.CloseElement();
            AddRule(builder, 9);
            AddTotal(builder, 10, total.ToString("N2"));
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds the editable grid from ReservationDTO.Services directly rather than from the
        /// prepared lists, so every unprinted service is shown whatever its Account value. In
        /// editing mode the grid has four columns: two checkboxes, description and amount.
        /// </summary>
        private void AddEditableServices(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "invoice-container-items");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", IsEditingServices ? "grid4" : "grid2");
            builder.AddAttribute(5, ScopeAttribute);

            if (IsEditingServices)
            {
                // Header row of the four-column grid: the invoice heading spans the two checkbox
                // columns, then the service and amount headings; the second row labels the
                // checkbox columns "1" and "2" and pads the row with two empty cells.
                AddCell(builder, 6, "style", "grid-column-start:1; grid-column-end:3", "text-uppercase font-regular font-size11", Localizer["Rechnung"]);
                AddCell(builder, 7, null, null, "text-uppercase font-regular font-size11", Localizer["Leistung"]);
                AddCell(builder, 8, "class", "text-right", "text-uppercase font-regular font-size11", Localizer["Betrag"]);
                AddCell(builder, 9, null, null, "font-size9 d-block mb-0", "1");
                AddCell(builder, 10, null, null, "font-size9", "2");
                AddEmptyCell(builder, 11);
                AddEmptyCell(builder, 12);
            }

            foreach (var service in SortServices(ReservationDTO.Services.Where(x => !x.InvoicePrinted)))
            {
                if (IsEditingServices)
                {
                    // The setter lambdas capture the service object and write the flag straight
                    // into it, so the choice lives in the reservation's own service list and
                    // travels with the reservation when InvoiceAddress saves it. Both flags are
                    // independent; nothing here stops a service from being ticked for both
                    // accounts or for neither.
                    AddAccountCheckbox(builder, 13, service.IsAccount1, value => service.IsAccount1 = value, () => service.IsAccount1);
                    AddAccountCheckbox(builder, 14, service.IsAccount2, value => service.IsAccount2 = value, () => service.IsAccount2);
                }
                AddServiceRow(builder, 15, service);
            }

            builder.CloseElement();
            AddRule(builder, 16);
            // The total under the editable grid is the reservation's OutstandingAmount, not a sum
            // of the rows shown.
            AddTotal(builder, 17, ReservationDTO.OutstandingAmount.ToString("N2"));
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Draws the settled section: printed services with their own summed total, then each
        /// payment as a row. Payments are listed without a total of their own.
        /// </summary>
        private void RenderSettledServices(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            AddLabel(builder, 2, "text-uppercase font-size11", Localizer["AbgerechneteLeistungen"]);
            builder.CloseElement();

            AddColumnHeader(builder, 3);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "invoice-container-items");
            builder.AddAttribute(6, ScopeAttribute);

            if (servicesAbgerechnet != null && servicesAbgerechnet.Count > 0)
            {
                decimal total = 0;
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "grid2");
                builder.AddAttribute(9, ScopeAttribute);
                foreach (var service in SortServices(servicesAbgerechnet))
                {
                    total += service.TotalAmount;
                    AddServiceRow(builder, 10, service);
                }
                builder.CloseElement();
                AddRule(builder, 11);
                AddTotal(builder, 12, total.ToString("N2"));
            }

            if (ReservationDTO.Payments != null && ReservationDTO.Payments.Count > 0)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "grid2");
                builder.AddAttribute(15, ScopeAttribute);
                foreach (var payment in ReservationDTO.Payments)
                {
                    AddPaymentRow(builder, 16, payment);
                }
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// A payment without a HotlineId gets the localized word for payment in front of its
        /// description; with one, the description is shown as it is. The date is printed as
        /// day.month.year unless it is null or DateTime.MinValue, in which case the label ends with
        /// a trailing space, e.g. "&lt;payment&gt; Deposit ".
        /// </summary>
        private void AddPaymentRow(RenderTreeBuilder builder, int sequence, PaymentDTO payment)
        {
            string description = String.IsNullOrEmpty(payment.HotlineId)
                ? Localizer["Zahlung"] + " " + payment.Description
                : payment.Description;
            string date = payment.Date.HasValue && payment.Date.Value != DateTime.MinValue
                ? payment.Date.Value.ToString("dd.MM.yyyy")
                : "";

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            AddLabel(builder, 2, "font-semibold font-size10", description + " " + date);
            builder.CloseElement();
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "text-right");
            builder.AddAttribute(5, ScopeAttribute);
            // The amount is prefixed with "- " to show it as a deduction and, unlike service
            // amounts, is not formatted with "N2", so it uses the default decimal formatting.
            AddAmountLabel(builder, 6, "font-semibold font-size11 text-nowrap", "- " + payment.Amount);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// One two-cell grid row: the language-dependent description on the left and the service's
        /// TotalAmount, formatted with "N2", on the right.
        /// </summary>
        private void AddServiceRow(RenderTreeBuilder builder, int sequence, ServiceDTO service)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            AddLabel(builder, 2, "font-semibold font-size10", GetDescription(service));
            builder.CloseElement();
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "text-right");
            builder.AddAttribute(5, ScopeAttribute);
            AddAmountLabel(builder, 6, "font-semibold font-size11 text-nowrap", service.TotalAmount.ToString("N2"));
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps an InputCheckbox bound by hand: Value gives the current state, ValueChanged writes
        /// the new state through setValue, and ValueExpression identifies the bound field, which
        /// InputCheckbox requires inside an EditForm.
        /// </summary>
        private void AddAccountCheckbox(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            builder.OpenComponent<InputCheckbox>(2);
            builder.AddAttribute(3, "Value", value);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.AddAttribute(5, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Header row with the service and amount column titles, used above the invoice blocks and
        /// the settled section.
        /// </summary>
        private void AddColumnHeader(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "invoice-container-header d-flex");
            builder.AddAttribute(2, ScopeAttribute);
            AddLabel(builder, 3, "text-uppercase font-semibold font-size11", Localizer["Leistung"]);
            AddLabel(builder, 4, "text-uppercase font-regular font-size11 text-right", Localizer["Betrag"]);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Total row: a bold localized "total" followed by the localized VAT-included note, and the
        /// already formatted amount on the right with the currency symbol.
        /// </summary>
        private void AddTotal(RenderTreeBuilder builder, int sequence, string amount)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "invoice-container-header d-flex");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "class", "font-regular font-size10");
            builder.AddAttribute(5, ScopeAttribute);
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "font-bold");
            builder.AddAttribute(8, ScopeAttribute);
            builder.AddContent(9, Localizer["Gesamt"]);
            builder.CloseElement();
            builder.AddContent(10, " ");
            builder.AddContent(11, Localizer["InklMwst"]);
            builder.CloseElement();
            AddAmountLabel(builder, 12, "font-bold font-size14 text-right", amount);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Each button sits in its own div; the onclick callback is passed in, so the caller
        /// decides which action runs and the re-render that follows it.
        /// </summary>
        private void AddButton(RenderTreeBuilder builder, int sequence, string cssClass, EventCallback<MouseEventArgs> onClick, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "class", cssClass);
            builder.AddAttribute(4, "onclick", onClick);
            builder.AddAttribute(5, ScopeAttribute);
            builder.AddContent(6, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// A grid cell whose div gets one optional attribute, such as a style for column spanning
        /// or a class for alignment; a null attribute name adds none, and a null label class is
        /// passed on to AddLabel, which then omits the class.
        /// </summary>
        private void AddCell(RenderTreeBuilder builder, int sequence, string attributeName, string attributeValue, string labelClass, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            if (attributeName != null)
            {
                builder.AddAttribute(1, attributeName, attributeValue);
            }
            builder.AddAttribute(2, ScopeAttribute);
            AddLabel(builder, 3, labelClass, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void AddEmptyCell(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Every label carries ScopeAttribute; the class attribute is added only when cssClass is
        /// not null.
        /// </summary>
        private void AddLabel(RenderTreeBuilder builder, int sequence, string cssClass, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            if (cssClass != null)
            {
                builder.AddAttribute(1, "class", cssClass);
            }
            builder.AddAttribute(2, ScopeAttribute);
            builder.AddContent(3, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Appends a space and the currency symbol from the general settings after the amount text,
        /// so every amount shown on the page goes through here.
        /// </summary>
        private void AddAmountLabel(RenderTreeBuilder builder, int sequence, string cssClass, string amount)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, ScopeAttribute);
            builder.AddContent(3, amount);
            builder.AddContent(4, " ");
            builder.AddContent(5, GeneralSettingsDTO.CurrencySymbol);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Unlike the other helpers this opens no region, so the hr uses sequence and its attribute
        /// sequence + 1 in the caller's own numbering.
        /// </summary>
        private void AddRule(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenElement(sequence, "hr");
            builder.AddAttribute(sequence + 1, ScopeAttribute);
            builder.CloseElement();
        }
    }
}
