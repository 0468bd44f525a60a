/*
 * Walks the guest app's registration form and invoice with bUnit, checking both the rendered page
 * and what lands in the in-memory store. Form opens the guest data step with the signature canvas
 * answered through JS interop, Field finds an input by its label, and Send presses the send button
 * and reads the overlay's reply. FillMandatoryFields supplies the two values the seeded
 * reservation lacks. Invoice tests either open the step through OpenInvoice, which waits until the
 * step has reloaded the reservation, or render InvoiceAddress and InvoicePayment directly with the
 * fixture's settings, checking payment calls as recorded JS interop invocations.
 */
using AngleSharp.Dom;
using Bunit;
using GuestJourney.Client.Pages.Frontend.Guest.Pages;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using GuestApp = GuestJourney.Client.Pages.Frontend.Guest.Index;

namespace GuestJourney.Tests
{
    /// <summary>The guest app's registration form and invoice.</summary>
    public class GuestFormTests : GuestJourneyTest
    {
        /// <summary>
        /// route adds further parameters after the hotel and reservation ids, such as
        /// DisplayPayment and PaymentMethod when the app is rendered at the payment address.
        /// </summary>
        private IRenderedComponent<GuestApp> App(ReservationDTO reservation, Action<ComponentParameterCollectionBuilder<GuestApp>> route = null) =>
            Loaded(Context.Render<GuestApp>(p => { p.Add(x => x.HotelId, HotelId).Add(x => x.ReservationId, reservation.Id); route?.Invoke(p); }));

        private static Task Footer(IRenderedComponent<GuestApp> app, int button) =>
            app.FindAll(".footer-container > div > div")[button].ClickAsync();

        /// <summary>Opens the invoice, and waits for the reservation that the step loads afresh.</summary>
        private static async Task OpenInvoice(IRenderedComponent<GuestApp> app)
        {
            // The reservation shown before the click is kept, so the wait can spot the newly
            // loaded object by reference, whatever its content.
            var shown = app.Instance.ReservationDTO;
            await Footer(app, 3);
            // Tests that then click invoice buttons rely on this wait; clicking earlier would act
            // on the page before its reload.
            app.WaitForState(() => app.Instance.ReservationDTO != shown);
        }

        /// <summary>The form's app with the signature canvas blank, and then signed unless the test says otherwise.</summary>
        private async Task<IRenderedComponent<GuestApp>> Form(ReservationDTO reservation, bool sign = true)
        {
            // The canvas first answers with the blank value, so the form starts unsigned.
            var signature = Context.JSInterop.Setup<string>("Helper.GetSignature", "Canvas_Unterschrift").SetResult("data:blank");
            var app = App(reservation);
            await Footer(app, 0);
            // The canvas has told what it holds unsigned, and the form has rendered what followed.
            app.WaitForState(() => signature.Invocations.Count > 0);
            // An empty dispatch lets the renderer finish the work queued after the canvas answer
            // before the test goes on.
            await app.InvokeAsync(() => { });
            if (sign)
            {
                // Later reads of the canvas get the signed value, which the sent data then carries
                // as its signature.
                signature.SetResult("data:signed");
            }
            return app;
        }

        /// <summary>The input of the n-th form field whose label starts with the text (the guest's first, then the fellow travellers').</summary>
        private static IElement Field(IRenderedComponent<GuestApp> app, string label, int n = 0) =>
            app.FindAll(".traveller-form-field").Where(x => x.QuerySelector("label").TextContent.StartsWith(label)).ElementAt(n).QuerySelector("input, select");

        /// <summary>Sends the form and gives the message that the app answers with once the data is stored.</summary>
        private static async Task<string> Send(IRenderedComponent<GuestApp> app)
        {
            // Index 1 of the save buttons sends the form; the overlay label then holds the app's
            // reply.
            await app.FindAll(".guest-data-save button")[1].ClickAsync();
            return app.WaitForElement(".guest-data-overlay label").TextContent;
        }

        private async Task FillMandatoryFields(IRenderedComponent<GuestApp> app)
        {
            // Dates go in as year-month-day; the overview later shows them as day.month.year.
            await Field(app, "Geburtstag").ChangeAsync("1980-04-12");
            await Field(app, "E-Mail").ChangeAsync("anna@example.org");
        }

        [Fact]
        public async Task GuestSubmitsTheFormForTwoTravellers()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            var app = await Form(reservation);
            // Both first names come prefilled from the reservation, the guest's at index 0 and the
            // fellow traveller's at 1.
            Assert.Equal("Anna", Field(app, "Vorname").GetAttribute("value"));
            Assert.Equal("Paul", Field(app, "Vorname", 1).GetAttribute("value"));
            await FillMandatoryFields(app);
            await Field(app, "Geburtstag", 1).ChangeAsync("1979-01-30");

            // Sending marks the reservation ready and stores the data under its id, with fields
            // keyed by upper-case names and dates kept as DateTime.
            Assert.Equal("Vielen Dank, Ihre Daten wurden übermittelt.", await Send(app));
            Assert.True(Store.Reservations.Single(x => x.Id == reservation.Id).GuestDataReady);
            var sent = Store.GuestData[reservation.Id];
            Assert.Equal("data:signed", sent.Signature);
            Assert.Equal("anna@example.org", sent.RegistrationFields.Single(x => x.FieldName == "EMAIL").Text);
            Assert.Equal(new DateTime(1979, 1, 30), sent.FellowTravelers.Single().RegistrationFields.Single(x => x.FieldName == "GEBURTSTAG").Date);

            // Zur Übersicht closes the overlay and shows the overview of the sent data.
            await app.FindAll(".guest-data-overlay button").First(x => x.TextContent == "Zur Übersicht").ClickAsync();
            app.WaitForAssertion(() => Assert.Equal("Übersicht", app.Find(".content-container-reservation label").TextContent));
            Assert.Contains(app.FindAll(".guest-data-ready-container label"), x => x.TextContent == "anna@example.org");
            // The fellow traveller's 1979-01-30 from the form appears as 30.01.1979.
            Assert.Contains(app.FindAll(".guest-data-ready-container label"), x => x.TextContent == "30.01.1979");
        }

        [Fact]
        public async Task EachMandatoryFieldMustBeFilledIn()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            var app = await Form(reservation);
            // Every refusal must leave the reservation not ready, and the overlay is closed so the
            // next field can be changed.
            async Task Refused()
            {
                Assert.Equal("Mit * markierte Felder sind Pflichtfelder.", await Send(app));
                Assert.False(Store.Reservations.Single(x => x.Id == reservation.Id).GuestDataReady);
                await app.Find(".guest-data-overlay button").ClickAsync();
            }

            // The hotel's system does not know the birthday.
            await Field(app, "E-Mail").ChangeAsync("anna@example.org");
            await Refused();
            await Field(app, "Geburtstag").ChangeAsync("1980-04-12");
            // Each field is cleared, refused and restored in turn. Nachname is checked at index 1,
            // the fellow traveller's, and the birthday just entered is among the fields cleared.
            foreach (var (label, n, value) in new[] { ("E-Mail", 0, "anna@example.org"), ("Nachname", 1, "Berger"), ("Land", 0, "DE"), ("Geburtstag", 0, "1980-04-12") })
            {
                await Field(app, label, n).ChangeAsync("");
                await Refused();
                await Field(app, label, n).ChangeAsync(value);
            }

            // The draft was kept each time.
            Assert.Equal("anna@example.org", Store.GuestData[reservation.Id].RegistrationFields.Single(x => x.FieldName == "EMAIL").Text);
            // With every field restored, the send goes through.
            await Send(app);
            Assert.True(Store.Reservations.Single(x => x.Id == reservation.Id).GuestDataReady);
        }

        [Fact]
        public async Task UnsignedFormIsRefused()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            var app = await Form(reservation, sign: false);
            await FillMandatoryFields(app);

            Assert.Equal("Mit * markierte Felder sind Pflichtfelder.", await Send(app));
            Assert.False(Store.Reservations.Single(x => x.Id == reservation.Id).GuestDataReady);
            // Although the fields are filled, the unsigned canvas marks the signature area
            // invalid.
            Assert.Contains("invalid", app.Find(".signature").ClassName);
        }

        [Fact]
        public async Task AForeignNationalityAsksForThePassport()
        {
            GrantLicence(x => x.GuestApp = true);
            // With the hotel in DE, a guest of that nationality needs no passport number.
            Settings.HotelCountry = "DE";
            var app = await Form(AddReservation());
            // The label is read through the input's parent, so the assertion sees any asterisk.
            Assert.Equal("Passnummer", Field(app, "Passnummer").ParentElement.QuerySelector("label").TextContent);

            await Field(app, "Nationalität").ChangeAsync("IT");
            // IT, a nationality other than the hotel's, makes the passport number mandatory;
            // switching back to DE drops the asterisk again.
            Assert.Equal("Passnummer *", Field(app, "Passnummer").ParentElement.QuerySelector("label").TextContent);

            await Field(app, "Nationalität").ChangeAsync("DE");
            Assert.Equal("Passnummer", Field(app, "Passnummer").ParentElement.QuerySelector("label").TextContent);
        }

        [Fact]
        public async Task SubmittedFormCanBeEditedOrUndone()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            var app = await Form(reservation);
            await FillMandatoryFields(app);
            await Send(app);

            // Back in the app, the form shows what was sent.
            var overview = App(reservation);
            await Footer(overview, 0);
            // The icon in the ready overview reopens the sent form for editing.
            await overview.WaitForElements(".guest-data-ready-container span.pointer-event").First().ClickAsync();
            await Field(overview, "E-Mail").ChangeAsync("anna.berger@example.org");
            await Send(overview);
            Assert.Equal("anna.berger@example.org", Store.GuestData[reservation.Id].RegistrationFields.Single(x => x.FieldName == "EMAIL").Text);

            // Rückgängig withdraws the sent data, and the reservation is no longer ready.
            await overview.FindAll(".guest-data-overlay button").First(x => x.TextContent == "Rückgängig").ClickAsync();
            Assert.False(Store.Reservations.Single(x => x.Id == reservation.Id).GuestDataReady);
        }

        [Fact]
        public async Task LeavingTheFormThroughTheFooterKeepsADraft()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            var app = await Form(reservation);
            await Field(app, "E-Mail").ChangeAsync("anna@example.org");

            // Leaving through the home button stores the draft without sending it.
            await Footer(app, 2);

            app.WaitForAssertion(() => Assert.Single(app.FindComponents<Home>()));
            Assert.Equal("anna@example.org", Store.GuestData[reservation.Id].RegistrationFields.Single(x => x.FieldName == "EMAIL").Text);
            Assert.False(Store.Reservations.Single(x => x.Id == reservation.Id).GuestDataReady);
        }

        [Fact]
        public async Task ServicesAreSplitBetweenTwoInvoicesAndPaidAtReception()
        {
            GrantLicence(x => x.GuestApp = true);
            Settings.SplitInvoice = true;
            var reservation = AddReservation();
            // At the overview's own address, as after a payment that failed.
            Navigation.NavigateTo($"/Home/{HotelId}/{reservation.Id}/Payment/true");
            var app = App(reservation, p => p.Add(x => x.DisplayPayment, true));
            // Price labels share the class and are filtered out by their euro sign, leaving the
            // service names.
            Assert.Equal(new[] { "Übernachtung", "Minibar" }, app.FindAll(".invoice-container-items label.font-semibold").Select(x => x.TextContent).Where(x => !x.Contains("€")));

            // Before the split, the items sit in a two-column grid.
            Assert.Equal("1fr auto", Style(app, ".grid2").GetPropertyValue("grid-template-columns"));
            Assert.Equal("space-between", Style(app, ".invoice-container-header").GetPropertyValue("justify-content"));
            await app.FindAll(".invoice-buttons button").Single(x => x.TextContent == "Rechnung aufteilen").ClickAsync();
            // After Rechnung aufteilen, the grid has four column sizes.
            Assert.Equal(4, Style(app, ".grid4").GetPropertyValue("grid-template-columns").Split(' ').Length);
            // The second service goes to invoice 2.
            await app.FindAll(".invoice-container-items input[type=checkbox]")[3].ChangeAsync(true);
            await app.FindAll(".invoice-buttons button").Single(x => x.TextContent == "Weiter zu den Rechnungsadressen").ClickAsync();

            var invoices = app.WaitForComponent<InvoiceAddress>();
            // The address step is used only once its guest data has loaded.
            invoices.WaitForState(() => invoices.Instance.GuestDataDTO != null);
            Assert.Equal(new[] { "Rechnung 1", "Rechnung 2" }, invoices.FindAll("label.d-block.text-uppercase").Select(x => x.TextContent).Where(x => x.StartsWith("Rechnung ")));
            // Invoice 1 lists the stay at 200,00 € and invoice 2 the minibar at 100,00 €.
            Assert.Equal(new[] { "Übernachtung", "200,00 €", "Minibar", "100,00 €" }, invoices.FindAll(".invoice-container-items label.font-semibold").Select(x => x.TextContent));
            await invoices.FindAll("button").Single(x => x.TextContent == "An der Rezeption zahlen").ClickAsync();

            // Paying at reception leads back to the invoice, where its guide text appears.
            Assert.Equal("Bitte prüfen Sie Ihre Rechnung.", app.WaitForElement(".invoice-guide ~ .guest-guide-container label").TextContent);
            var stored = Store.Reservations.Single(x => x.Id == reservation.Id);
            Assert.True(stored.PayAtReception);
            // Each service keeps the account chosen in the split, 1 and 2.
            Assert.Equal(new[] { 1, 2 }, stored.Services.Select(x => x.Account));
            // Invoice 2 goes to the guest account, with address number 501.
            Assert.Equal((InvoiceRecipientAccountType.GAST, "501"), (stored.InvoiceRecipientAccount2, stored.InvoiceRecipientAccount2_Address.AdrNr));
            Assert.EndsWith($"/Home/{HotelId}/{reservation.Id}/Payment/true", Navigation.Uri);
        }

        [Fact]
        public async Task ANewInvoiceAddressNeedsItsMandatoryFields()
        {
            GrantLicence(x => x.GuestApp = true);
            var app = App(AddReservation());
            // The invoice is paid at reception in the app first; then the address step is rendered
            // on its own from the last stored reservation.
            await OpenInvoice(app);
            await app.FindAll(".invoice-buttons button").Single(x => x.TextContent == "An der Rezeption zahlen").ClickAsync();
            var invoices = Context.Render<InvoiceAddress>(p => p.Add(x => x.ReservationDTO, Store.Reservations.Last()).Add(x => x.GeneralSettingsDTO, Settings).Add(x => x.Language, Languages.Deutsch));
            invoices.WaitForState(() => invoices.Instance.GuestDataDTO != null);

            // The first dropdown entry opens the address form for a new recipient.
            await invoices.FindAll(".dropdown-item").First().ClickAsync();
            await invoices.FindAll(".invoice-container-address button").Single().ClickAsync();
            // Saving the empty form shows the mandatory-field error.
            Assert.Equal("Bitte füllen Sie alle Pflichtfelder aus.", invoices.Find(".text-danger").TextContent);

            // These five fields are enough: after saving, the error is gone and the new recipient
            // shows in the dropdown.
            foreach (var (label, value) in new[] { ("Nachname", "Huber GmbH"), ("Straße", "Hauptstraße 1"), ("PLZ", "10115"), ("Ort", "Berlin"), ("Land", "DE") })
            {
                await invoices.FindAll(".traveller-form-field").First(x => x.QuerySelector("label").TextContent.StartsWith(label)).QuerySelector("input, select").ChangeAsync(value);
            }
            await invoices.FindAll(".invoice-container-address button").Single().ClickAsync();
            Assert.Empty(invoices.FindAll(".text-danger"));
            Assert.Contains("Huber GmbH", invoices.Find(".dropdown-toggle").TextContent);
        }

        [Fact]
        public async Task PayingAtReceptionNeedsNoInvoiceDataForAStayWithoutServices()
        {
            // No services and no licence here.
            var reservation = AddReservation(x => x.Services.Clear());
            // The component gets a copy, so the assertion can pass only through what was saved to
            // the store.
            var invoices = Context.Render<InvoiceAddress>(p => p.Add(x => x.ReservationDTO, GuestJourney.Server.Store.Copy(reservation)).Add(x => x.GeneralSettingsDTO, Settings).Add(x => x.Language, Languages.Deutsch));

            await invoices.FindAll("button").Single(x => x.TextContent == "An der Rezeption zahlen").ClickAsync();

            Assert.True(Store.Reservations.Single(x => x.Id == reservation.Id).PayAtReception);
        }

        [Fact]
        public async Task ThePaymentFormIsSetUpOnceTheSettingsAndTheReservationArrive()
        {
            Settings.IsAdyenActive = true;
            Settings.AdyenMerchantId = "HotelSonne";
            // Rendered first with only the hotel id; settings and reservation arrive in a second
            // render, after which the setup must still run.
            var payment = Context.Render<InvoicePayment>(p => p.Add(x => x.HotelId, HotelId));

            payment.Render(p => p.Add(x => x.GeneralSettingsDTO, Settings).Add(x => x.ReservationDTO, AddReservation()));

            // Eventually repeats the check until the payment provider's init call has been
            // recorded.
            await Eventually(async () => Context.JSInterop.VerifyInvoke("Helper.InitializeAdyen"));
        }

        [Fact]
        public async Task AnOnlinePaymentThatTheProviderRefusesEndsAsFailed()
        {
            GrantLicence(x => { x.GuestApp = true; x.Adyen = true; });
            Settings.IsAdyenActive = true;
            Settings.AdyenMerchantId = "HotelSonne";
            var reservation = AddReservation();
            var app = App(reservation);
            await OpenInvoice(app);

            // Choosing the payment type starts the provider's checkout through JS interop.
            await app.FindAll(".invoice-buttons button").Single(x => x.TextContent == "Weiter zur Zahlungsart").ClickAsync();
            JSRuntimeInvocation checkout = default;
            await Eventually(async () => checkout = Context.JSInterop.VerifyInvoke("Helper.InitializeAdyen"));
            // Argument 1 is JSON text listing paypal among the payment methods; arguments 5 and 6
            // hold amount and currency.
            Assert.Contains("\"type\":\"paypal\"", (string)checkout.Arguments[1]);
            // 30000 is 300,00 € in cents: the seeded reservation's two services, 200,00 € and
            // 100,00 € as the split test shows them.
            Assert.Equal(("30000", "EUR"), ((string)checkout.Arguments[5], (string)checkout.Arguments[6]));

            // Back from the provider's page.
            Navigation.NavigateTo($"/Home/{HotelId}/{reservation.Id}/Payment/true/paypal?redirectResult=abc");
            // A new app rendered with DisplayPayment and the method, as after coming back from the
            // provider.
            var back = App(reservation, p => p.Add(x => x.DisplayPayment, true).Add(x => x.PaymentMethod, "paypal"));

            back.WaitForAssertion(() => Assert.Equal("Die Zahlung ist fehlgeschlagen.", back.Find(".index-container label").TextContent));
        }
    }
}
