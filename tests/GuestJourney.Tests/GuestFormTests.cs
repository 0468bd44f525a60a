using AngleSharp.Dom;
using Bunit;
using GuestJourney.Client.Pages.Frontend.Guest.Pages;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using System;
using System.Linq;
using Xunit;
using GuestApp = GuestJourney.Client.Pages.Frontend.Guest.Index;

namespace GuestJourney.Tests
{
    /// <summary>The guest app's registration form and invoice.</summary>
    public class GuestFormTests : GuestJourneyTest
    {
        private IRenderedComponent<GuestApp> App(ReservationDTO reservation, Action<ComponentParameterCollectionBuilder<GuestApp>> route = null) =>
            Loaded(Render<GuestApp>(p => { p.Add(x => x.HotelId, HotelId).Add(x => x.ReservationId, reservation.Id); route?.Invoke(p); }));

        private void Footer(IRenderedComponent<GuestApp> app, int button)
        {
            app.FindAll(".footer-container > div > div")[button].Click();
            Idle();
        }

        /// <summary>The form's app with the signature canvas blank, and then signed unless the test says otherwise.</summary>
        private IRenderedComponent<GuestApp> Form(ReservationDTO reservation, bool sign = true)
        {
            var signature = Context.JSInterop.Setup<string>("Helper.GetSignature", "Canvas_Unterschrift").SetResult("data:blank");
            var app = App(reservation);
            Footer(app, 0);
            if (sign)
            {
                signature.SetResult("data:signed");
            }
            return app;
        }

        /// <summary>The input of the n-th form field whose label starts with the text (the guest's first, then the fellow travellers').</summary>
        private static IElement Field(IRenderedComponent<GuestApp> app, string label, int n = 0) =>
            app.FindAll(".traveller-form-field").Where(x => x.QuerySelector("label").TextContent.StartsWith(label)).ElementAt(n).QuerySelector("input, select");

        private void Send(IRenderedComponent<GuestApp> app)
        {
            app.FindAll(".guest-data-save button")[1].Click();
            Idle();
        }

        private void FillMandatoryFields(IRenderedComponent<GuestApp> app)
        {
            Field(app, "Geburtstag").Change("1980-04-12");
            Field(app, "E-Mail").Change("anna@example.org");
        }

        [Fact]
        public void GuestSubmitsTheFormForTwoTravellers()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            var app = Form(reservation);
            Assert.Equal("Anna", Field(app, "Vorname").GetAttribute("value"));
            Assert.Equal("Paul", Field(app, "Vorname", 1).GetAttribute("value"));
            FillMandatoryFields(app);
            Field(app, "Geburtstag", 1).Change("1979-01-30");

            Send(app);

            Assert.Equal("Vielen Dank, Ihre Daten wurden übermittelt.", app.Find(".guest-data-overlay label").TextContent);
            Assert.True(Store.Reservations.Single(x => x.Id == reservation.Id).GuestDataReady);
            var sent = Store.GuestData[reservation.Id];
            Assert.Equal("data:signed", sent.Signature);
            Assert.Equal("anna@example.org", sent.RegistrationFields.Single(x => x.FieldName == "EMAIL").Text);
            Assert.Equal(new DateTime(1979, 1, 30), sent.FellowTravelers.Single().RegistrationFields.Single(x => x.FieldName == "GEBURTSTAG").Date);

            app.FindAll(".guest-data-overlay button").First(x => x.TextContent == "Zur Übersicht").Click();
            Idle();
            Assert.Equal("Übersicht", app.Find(".content-container-reservation label").TextContent);
            Assert.Contains(app.FindAll(".guest-data-ready-container label"), x => x.TextContent == "anna@example.org");
            Assert.Contains(app.FindAll(".guest-data-ready-container label"), x => x.TextContent == "30.01.1979");
        }

        [Fact]
        public void EachMandatoryFieldMustBeFilledIn()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            var app = Form(reservation);
            void Refused()
            {
                Send(app);
                Assert.Equal("Mit * markierte Felder sind Pflichtfelder.", app.Find(".guest-data-overlay label").TextContent);
                Assert.False(Store.Reservations.Single(x => x.Id == reservation.Id).GuestDataReady);
                app.Find(".guest-data-overlay button").Click();
            }

            // The hotel's system does not know the birthday.
            Field(app, "E-Mail").Change("anna@example.org");
            Refused();
            Field(app, "Geburtstag").Change("1980-04-12");
            foreach (var (label, n, value) in new[] { ("E-Mail", 0, "anna@example.org"), ("Nachname", 1, "Berger"), ("Land", 0, "DE") })
            {
                Field(app, label, n).Change("");
                Refused();
                Field(app, label, n).Change(value);
            }

            // The draft was kept each time.
            Assert.Equal("anna@example.org", Store.GuestData[reservation.Id].RegistrationFields.Single(x => x.FieldName == "EMAIL").Text);
            Send(app);
            Assert.True(Store.Reservations.Single(x => x.Id == reservation.Id).GuestDataReady);
        }

        [Fact]
        public void UnsignedFormIsRefused()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            var app = Form(reservation, sign: false);
            FillMandatoryFields(app);

            Send(app);

            Assert.Equal("Mit * markierte Felder sind Pflichtfelder.", app.Find(".guest-data-overlay label").TextContent);
            Assert.False(Store.Reservations.Single(x => x.Id == reservation.Id).GuestDataReady);
            Assert.Contains("invalid", app.Find(".signature").ClassName);
        }

        [Fact]
        public void AForeignNationalityAsksForThePassport()
        {
            GrantLicence(x => x.GuestApp = true);
            Settings.HotelCountry = "DE";
            var app = Form(AddReservation());
            Assert.Equal("Passnummer", Field(app, "Passnummer").ParentElement.QuerySelector("label").TextContent);

            Field(app, "Nationalität").Change("IT");
            Assert.Equal("Passnummer *", Field(app, "Passnummer").ParentElement.QuerySelector("label").TextContent);

            Field(app, "Nationalität").Change("DE");
            Assert.Equal("Passnummer", Field(app, "Passnummer").ParentElement.QuerySelector("label").TextContent);
        }

        [Fact]
        public void SubmittedFormCanBeEditedOrUndone()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            var app = Form(reservation);
            FillMandatoryFields(app);
            Send(app);
            app.FindAll(".guest-data-overlay button").First(x => x.TextContent == "Zur Übersicht").Click();
            Idle();

            app.FindAll(".guest-data-ready-container span.pointer-event").First().Click();
            Field(app, "E-Mail").Change("anna.berger@example.org");
            Send(app);
            Assert.Equal("anna.berger@example.org", Store.GuestData[reservation.Id].RegistrationFields.Single(x => x.FieldName == "EMAIL").Text);

            app.FindAll(".guest-data-overlay button").First(x => x.TextContent == "Rückgängig").Click();
            Idle();
            Assert.False(Store.Reservations.Single(x => x.Id == reservation.Id).GuestDataReady);
        }

        [Fact]
        public void LeavingTheFormThroughTheFooterKeepsADraft()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            var app = Form(reservation);
            Field(app, "E-Mail").Change("anna@example.org");

            Footer(app, 2);

            Assert.Single(app.FindComponents<Home>());
            Assert.Equal("anna@example.org", Store.GuestData[reservation.Id].RegistrationFields.Single(x => x.FieldName == "EMAIL").Text);
            Assert.False(Store.Reservations.Single(x => x.Id == reservation.Id).GuestDataReady);
        }

        [Fact]
        public void ServicesAreSplitBetweenTwoInvoicesAndPaidAtReception()
        {
            GrantLicence(x => x.GuestApp = true);
            Settings.SplitInvoice = true;
            var reservation = AddReservation();
            // At the overview's own address, as after a payment that failed.
            Navigation.NavigateTo($"/Home/{HotelId}/{reservation.Id}/Payment/true");
            var app = App(reservation, p => p.Add(x => x.DisplayPayment, true));
            Assert.Equal(new[] { "Übernachtung", "Minibar" }, app.FindAll(".invoice-container-items label.font-semibold").Select(x => x.TextContent).Where(x => !x.Contains("€")));

            Assert.Equal("1fr auto", Style(app, ".grid2").GetPropertyValue("grid-template-columns"));
            Assert.Equal("space-between", Style(app, ".invoice-container-header").GetPropertyValue("justify-content"));
            app.FindAll(".invoice-buttons button").Single(x => x.TextContent == "Rechnung aufteilen").Click();
            Assert.Equal(4, Style(app, ".grid4").GetPropertyValue("grid-template-columns").Split(' ').Length);
            // The second service goes to invoice 2.
            app.FindAll(".invoice-container-items input[type=checkbox]")[3].Change(true);
            app.FindAll(".invoice-buttons button").Single(x => x.TextContent == "Weiter zu den Rechnungsadressen").Click();
            Idle();

            var invoices = app.FindComponent<InvoiceAddress>();
            Assert.Equal(new[] { "Rechnung 1", "Rechnung 2" }, invoices.FindAll("label.d-block.text-uppercase").Select(x => x.TextContent).Where(x => x.StartsWith("Rechnung ")));
            Assert.Equal(new[] { "Übernachtung", "200,00 €", "Minibar", "100,00 €" }, invoices.FindAll(".invoice-container-items label.font-semibold").Select(x => x.TextContent));
            invoices.FindAll("button").Single(x => x.TextContent == "An der Rezeption zahlen").Click();
            Idle();

            var stored = Store.Reservations.Single(x => x.Id == reservation.Id);
            Assert.True(stored.PayAtReception);
            Assert.Equal(new[] { 1, 2 }, stored.Services.Select(x => x.Account));
            Assert.Equal((InvoiceRecipientAccountType.GAST, "501"), (stored.InvoiceRecipientAccount2, stored.InvoiceRecipientAccount2_Address.AdrNr));
            Assert.EndsWith($"/Home/{HotelId}/{reservation.Id}/Payment/true", Navigation.Uri);
            Assert.Equal("Bitte prüfen Sie Ihre Rechnung.", app.WaitForElement(".invoice-guide ~ .guest-guide-container label").TextContent);
        }

        [Fact]
        public void ANewInvoiceAddressNeedsItsMandatoryFields()
        {
            GrantLicence(x => x.GuestApp = true);
            var app = App(AddReservation());
            Footer(app, 3);
            app.FindAll(".invoice-buttons button").Single(x => x.TextContent == "An der Rezeption zahlen").Click();
            Idle();
            var invoices = Render<InvoiceAddress>(p => p.Add(x => x.ReservationDTO, Store.Reservations.Last()).Add(x => x.GeneralSettingsDTO, Settings).Add(x => x.Language, Languages.Deutsch));

            invoices.FindAll(".dropdown-item").First().Click();
            invoices.FindAll(".invoice-container-address button").Single().Click();
            Assert.Equal("Bitte füllen Sie alle Pflichtfelder aus.", invoices.Find(".text-danger").TextContent);

            foreach (var (label, value) in new[] { ("Nachname", "Huber GmbH"), ("Straße", "Hauptstraße 1"), ("PLZ", "10115"), ("Ort", "Berlin"), ("Land", "DE") })
            {
                invoices.FindAll(".traveller-form-field").First(x => x.QuerySelector("label").TextContent.StartsWith(label)).QuerySelector("input, select").Change(value);
            }
            invoices.FindAll(".invoice-container-address button").Single().Click();
            Assert.Empty(invoices.FindAll(".text-danger"));
            Assert.Contains("Huber GmbH", invoices.Find(".dropdown-toggle").TextContent);
        }

        [Fact]
        public void AnOnlinePaymentThatTheProviderRefusesEndsAsFailed()
        {
            GrantLicence(x => { x.GuestApp = true; x.Adyen = true; });
            Settings.IsAdyenActive = true;
            Settings.AdyenMerchantId = "HotelSonne";
            var reservation = AddReservation();
            var app = App(reservation);
            Footer(app, 3);

            app.FindAll(".invoice-buttons button").Single(x => x.TextContent == "Weiter zur Zahlungsart").Click();
            Idle();
            var checkout = Context.JSInterop.VerifyInvoke("Helper.InitializeAdyen");
            Assert.Contains("\"type\":\"paypal\"", (string)checkout.Arguments[1]);
            Assert.Equal(("30000", "EUR"), ((string)checkout.Arguments[5], (string)checkout.Arguments[6]));

            // Back from the provider's page.
            Navigation.NavigateTo($"/Home/{HotelId}/{reservation.Id}/Payment/true/paypal?redirectResult=abc");
            var back = App(reservation, p => p.Add(x => x.DisplayPayment, true).Add(x => x.PaymentMethod, "paypal"));

            Assert.Equal("Die Zahlung ist fehlgeschlagen.", back.Find(".index-container label").TextContent);
        }
    }
}
