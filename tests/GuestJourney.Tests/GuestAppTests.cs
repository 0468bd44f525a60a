/*
 * Drives the guest app through bUnit against the shared test fixture. Each test seeds settings,
 * guides, widgets or store records, then renders the app for one reservation at the fixture's
 * hotel and clicks through it as a guest would. App renders the page, Footer picks a step by its
 * position in the footer, and Switch toggles the check-in or check-out switch and answers the
 * overlay's question. Assertions read both the rendered markup and the in-memory store, so a test
 * checks what the guest sees and what was saved. Map, carousel and culture calls are checked
 * through bUnit's recorded JS interop invocations rather than run.
 */
using Bunit;
using GuestJourney.Client.Pages.Frontend.Guest.Pages;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using GuestApp = GuestJourney.Client.Pages.Frontend.Guest.Index;
using PublicGuestFolder = GuestJourney.Client.Pages.Frontend.Hotel.GuestInformation;

namespace GuestJourney.Tests
{
    /// <summary>The guest app: its licence check, home, house information, guest folder and chat.</summary>
    public class GuestAppTests : GuestJourneyTest
    {
        /// <summary>
        /// Renders the app with the fixture hotel and the reservation's id as parameters and passes
        /// it through Loaded before a test acts on it. Tests that must act before loading finishes
        /// render the app themselves instead.
        /// </summary>
        private IRenderedComponent<GuestApp> App(ReservationDTO reservation) => Loaded(Context.Render<GuestApp>(p => p.Add(x => x.HotelId, HotelId).Add(x => x.ReservationId, reservation.Id)));

        /// <summary>Clicks the footer's n-th button: guest data, house and room, home, invoice, guest folder.</summary>
        private static Task Footer(IRenderedComponent<GuestApp> app, int button) =>
            app.FindAll(".footer-container > div > div")[button].ClickAsync();

        /// <summary>Clicks the check-in switch and answers its question; gives the question.</summary>
        private static async Task<string> Switch(IRenderedComponent<GuestApp> app, string answer)
        {
            // The switch only opens an overlay; WaitForElement waits for its question to render
            // before the text is read.
            await app.Find("label.switch").ClickAsync();
            var question = app.WaitForElement(".content-container-overlay label").TextContent;
            // The answer is matched by its exact text, so First throws when no button carries it,
            // as in the refused check-in where only a cancel button is offered.
            await app.FindAll(".content-container-overlay button").First(x => x.TextContent == answer).ClickAsync();
            return question;
        }

        [Fact]
        public void WithoutALicenceTheAppAndItsPreviewEndOnThePublicPage()
        {
            // No GrantLicence call here, unlike every other app test in this class.
            var reservation = AddReservation();

            App(reservation);
            // Without the guest-app licence, rendering the app for a reservation redirects to the
            // hotel's public guest information page.
            Assert.EndsWith("/Home/guestinformation/" + HotelId, Navigation.Uri);

            // Resetting the address makes the next assertion depend on a fresh redirect, not on
            // the one left by the first render.
            Navigation.NavigateTo("/");
            // The preview has no reservation id and must redirect the same way; WaitForAssertion
            // allows the redirect to come after the first render.
            Context.Render<GuestApp>(p => p.Add(x => x.HotelId, HotelId).Add(x => x.isPreview, true))
                .WaitForAssertion(() => Assert.EndsWith("/Home/guestinformation/" + HotelId, Navigation.Uri));
        }

        [Fact]
        public void HomeShowsTheHotelTheReservationAndTheWidgetsInOrder()
        {
            // Both licences are granted so that the widget list below includes the weather and QR
            // code entries.
            GrantLicence(x => { x.GuestApp = true; x.Kiosk = true; });
            Settings.HotelName = "Hotel Sonne";
            (Settings.Latitude, Settings.Longitude) = ("48.13", "11.57");
            Settings.CancellationPolicyDE = "<p>Kostenlos bis 24 Stunden vorher</p>";
            // Two placeholders in the guide text: once rendered, the salutation and reservation
            // number are filled in and the paragraph tags dropped, giving the sentence asserted
            // below.
            Store.GuestGuides.Of(HotelId).Single(x => x.GuestGuideType == GuestGuideType.HomeCheckin && x.Language == Languages.Deutsch).Text = "<p>{LetterSalutation}Ihr Zimmer {ResNr} ist bereit.</p>";
            Store.Widgets.Of(HotelId).Single(x => x.WidgetType == WidgetType.InformationHome && x.Language == Languages.Deutsch).Text = "Rezeption rund um die Uhr";
            var reservation = AddReservation();

            var app = App(reservation);
            // The weather and the QR code come last, each stored for the kiosk.
            app.WaitForAssertion(() => Assert.NotEmpty(Store.Reservations.Single(x => x.Id == reservation.Id).QrCode ?? Array.Empty<byte>()));

            Assert.Equal("Hotel Sonne", app.Find("label.checkin").TextContent);
            Assert.Equal("Anna Berger", app.Find(".content-container-reservation label").TextContent.Trim());
            // Children are compared by their first class, so both order and count matter: the map
            // sits between two information containers, the home widget's and the cancellation
            // policy's.
            Assert.Equal(new[] { "reservationData-container", "guest-guide-container", "information-container", "map-container", "information-container", "weather-container", "qrcode-container" },
                app.Find(".content-container-widgets").Children.Select(x => x.ClassList.First()));
            Assert.Equal("Lieber Gast, Ihr Zimmer 100234 ist bereit.", app.Find(".guest-guide-content label.text-justify").TextContent);
            Assert.Equal("Rezeption rund um die Uhr", app.Find(".information-container").TextContent.Trim());
            // The second information container holds the cancellation policy from the settings;
            // its HTML is rendered, so only the text is matched.
            Assert.Contains("Kostenlos bis 24 Stunden vorher", app.FindAll(".information-container")[1].TextContent);
            // The map is drawn through JS interop with latitude and longitude passed as the
            // settings' strings, in that order.
            Assert.Equal(new object[] { "48.13", "11.57" }, Context.JSInterop.VerifyInvoke("Helper.DrawMap").Arguments);
            // The weather widget shows the fallback text, and the same text is stored on the
            // reservation, as checked below.
            Assert.Contains("keine Vorhersage verfügbar", app.Find(".weather-container").TextContent);
            // The QR code is embedded as a base64 bitmap data URI rather than linked.
            Assert.StartsWith("data:image/bmp;base64,Qk", app.Find(".qrcode-container img").GetAttribute("src"));
            var stored = Store.Reservations.Single(x => x.Id == reservation.Id);
            Assert.Equal("keine Vorhersage verfügbar", stored.WeatherDescription);
            Assert.NotEmpty(stored.QrCode);
        }

        [Fact]
        public async Task GuestDataOpenedBeforeTheGuidesArriveShowsTheGuideOnceTheyDo()
        {
            GrantLicence(x => x.GuestApp = true);
            Store.GuestGuides.Of(HotelId).Single(x => x.GuestGuideType == GuestGuideType.AddressData && x.Language == Languages.Deutsch).Text = "<p>Bitte füllen Sie den Meldeschein aus.</p>";
            // The answers to guide requests are held back until SetResult is called, so the form
            // can open before its guide has arrived.
            var guides = HoldAnswers("/api/settings/GuestGuides/");
            // Rendered directly rather than through App, so the test can act while the guide
            // requests are still held.
            var app = Context.Render<GuestApp>(p => p.Add(x => x.HotelId, HotelId).Add(x => x.ReservationId, AddReservation().Id));

            // WaitForElement waits for the footer to appear; its first button opens the guest data
            // step.
            await app.WaitForElement(".footer-container > div > div").ClickAsync();
            app.WaitForElement(".guest-data-container");
            // Until the guides arrive, the guide area has no label at all.
            Assert.Empty(app.FindAll(".guest-data-guide label"));
            guides.SetResult();

            // Once released, the already open form shows the address-data guide without being
            // reopened.
            app.WaitForAssertion(() => Assert.Equal("Bitte füllen Sie den Meldeschein aus.", app.Find(".guest-data-guide label.text-justify").TextContent));
        }

        [Fact]
        public async Task HeaderShowsTheHotelsLogoAndSwitchesToEnglish()
        {
            GrantLicence(x => x.GuestApp = true);
            Settings.DisplayEnglischLanguage = true;
            (Settings.Logo, Settings.LogoType) = (new byte[] { 1, 2, 3 }, "image/png");
            var app = App(AddReservation());
            // The data URI is asserted with a space after the comma, exactly as the header builds
            // it.
            Assert.Equal("data:image/png;base64, AQID", app.Find(".header-logo img").GetAttribute("src"));
            // Before switching, the first language label is the bold one.
            Assert.Equal("font-weight-bold", app.FindAll(".header-container label")[0].ClassName);

            // The EN label is looked up by its text, so Single throws if English is not offered.
            await app.FindAll(".header-container label").Single(x => x.TextContent == "EN").ClickAsync();

            // The chosen culture goes to the browser through the blazorCulture.set interop call
            // and also becomes the default UI culture for new threads.
            Assert.Equal("en-US", Context.JSInterop.VerifyInvoke("blazorCulture.set").Arguments[0]);
            Assert.Equal("en-US", System.Globalization.CultureInfo.DefaultThreadCurrentUICulture.Name);
        }

        [Fact]
        public async Task EachFooterButtonShowsItsStep()
        {
            GrantLicence(x => x.GuestApp = true);
            var app = App(AddReservation());

            await Footer(app, 0);
            Assert.Single(app.FindComponents<GuestData>());
            // The container must have rendered before the test leaves the step through the footer.
            app.WaitForElement(".guest-data-container");
            await Footer(app, 1);
            // The form keeps its draft before it lets the guest go.
            app.WaitForAssertion(() => Assert.Single(app.FindComponents<HouseInformation>()));
            await Footer(app, 3);
            Assert.Single(app.FindComponents<Invoice>());
            await Footer(app, 4);
            Assert.Single(app.FindComponents<GuestInformation>());
            await Footer(app, 2);
            Assert.Single(app.FindComponents<Home>());
            // Returning home marks the third button, index 2, as the active step.
            Assert.Contains("footer-step-active", app.FindAll(".footer-container > div > div")[2].InnerHtml);
            AssertIsABox(Style(app, ".icon-footer"));
        }

        [Fact]
        public void HiddenFooterButtonsAreLeftOut()
        {
            GrantLicence(x => x.GuestApp = true);
            Settings.HideGuestDataButton = true;
            Settings.HideInvoiceButton = true;

            var app = App(AddReservation());

            // Two of the five buttons are hidden, so three remain, which the container class
            // reflects. The label list shows only two, so one remaining button has no label.
            Assert.Equal(new[] { "Haus & Zimmer", "Gästemappe" }, app.FindAll(".footer-container label").Select(x => x.TextContent));
            Assert.Contains("footer-container3", app.Find(".footer-container").ClassName);
        }

        [Fact]
        public async Task GuestChecksInAndUndoesIt()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            var app = App(reservation);

            // On the arrival day, answering yes checks in: the stored status becomes "1" and the
            // status label changes.
            await Switch(app, "Ja");
            Assert.Equal("1", Store.Reservations.Single(x => x.Id == reservation.Id).ReservationStatus);
            Assert.Equal("Ich bin da", app.Find(".content-container-reservationstatus label").TextContent);

            // The same switch now asks whether to undo the check-in, and yes sets the stored
            // status back to "0".
            Assert.Equal("Möchten Sie den Check-in rückgängig machen?", await Switch(app, "Ja"));
            Assert.Equal("0", Store.Reservations.Single(x => x.Id == reservation.Id).ReservationStatus);
        }

        [Fact]
        public async Task CheckInWithoutTheMandatoryGuestDataOpensTheForm()
        {
            GrantLicence(x => x.GuestApp = true);
            Settings.GuestDataMandatoryForCheckin = true;
            var app = App(AddReservation());

            // With guest data mandatory and none sent, the switch asks to fill in the registration
            // first. Yes then opens the guest data step instead of checking in.
            Assert.Equal("Vor dem Check-in füllen Sie bitte den Meldeschein aus. Jetzt ausfüllen?", await Switch(app, "Ja"));

            Assert.Single(app.FindComponents<GuestData>());
        }

        [Fact]
        public async Task CheckInThatTheHotelsSystemNoLongerAllowsIsRefused()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            var app = App(reservation);
            // The stored status changes after the app has rendered, so the page still offers
            // check-in while the saved reservation is already checked in.
            Store.Reservations.Single(x => x.Id == reservation.Id).ReservationStatus = "1";

            await app.Find("label.switch").ClickAsync();

            // The overlay refuses with a message and offers only a cancel button, which is why
            // Switch is not used here.
            Assert.Equal("Der Check-in ist leider nicht möglich. Bitte wenden Sie sich an die Rezeption.", app.WaitForElement(".content-container-overlay label").TextContent);
            Assert.Equal(new[] { "Abbrechen" }, app.FindAll(".content-container-overlay button").Select(x => x.TextContent));
        }

        [Fact]
        public async Task GuestChecksOut()
        {
            GrantLicence(x => x.GuestApp = true);
            // Arrived two days ago, leaving today, with status "1", so the switch offers
            // check-out.
            var reservation = AddReservation(x => { x.ReservationStatus = "1"; x.Arrival = DateTime.Today.AddDays(-2); x.Departure = DateTime.Today; });
            var app = App(reservation);

            Assert.Equal("Ich reise ab", app.Find(".content-container-reservationstatus .text-right label").TextContent);
            await Switch(app, "Ja");

            // A confirmed check-out stores status "3".
            Assert.Equal("3", Store.Reservations.Single(x => x.Id == reservation.Id).ReservationStatus);
        }

        [Fact]
        public async Task ACheckOutThatIsNotSavedCanBeTriedAgain()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation(x => { x.ReservationStatus = "1"; x.Arrival = DateTime.Today.AddDays(-2); x.Departure = DateTime.Today; });
            var app = App(reservation);
            // With the reservation missing from the store the check-out cannot be saved; adding it
            // back lets the second attempt succeed.
            Store.Reservations.Remove(reservation);
            await Switch(app, "Ja");
            Store.Reservations.Add(reservation);

            // The switch asks the check-out question again, so the failed save left the page as it
            // was before check-out.
            Assert.Equal("Möchten Sie jetzt abreisen?", await Switch(app, "Ja"));
            Assert.Equal("3", Store.Reservations.Single(x => x.Id == reservation.Id).ReservationStatus);
        }

        [Fact]
        public void SwitchesAreOfferedOnlyWhenTheDayAndTheSettingsAllowThem()
        {
            GrantLicence(x => x.GuestApp = true);
            // With arrival tomorrow, no switch is shown.
            Assert.Empty(App(AddReservation(x => x.Arrival = DateTime.Today.AddDays(1))).FindAll("label.switch"));

            Settings.NoCheckIn = true;
            // NoCheckIn hides the check-in switch even on the arrival day.
            Assert.Empty(App(AddReservation()).FindAll("label.switch"));

            // NoCheckIn stays set, yet here only the outstanding amount decides whether the
            // check-out switch is shown.
            Settings.NoCheckOutWithOutstandingAmount = true;
            var leaving = AddReservation(x => { x.ReservationStatus = "1"; x.Arrival = DateTime.Today.AddDays(-2); x.Departure = DateTime.Today; });
            Assert.Empty(App(leaving).FindAll("label.switch"));
            // With the amount cleared, a newly rendered app shows the check-out switch again.
            leaving.OutstandingAmount = 0;
            Assert.Single(App(leaving).FindAll("label.switch"));
        }

        [Fact]
        public async Task HouseInformationShowsItsEntriesWithTextAndPictures()
        {
            GrantLicence(x => x.GuestApp = true);
            var picture = new HouseInformationPictureDTO { Picture = new byte[] { 1, 2, 3 }, PictureType = "image/png" };
            // Sauna is added first but with Order 2, and both of its picture entries are the same
            // object.
            Store.HouseInformation.Items.Add(new HouseInformationDTO
            {
                Id = Guid.NewGuid(), HotelId = HotelId, HouseInformationId = Guid.NewGuid(), Header = "Sauna", Text = "<p>Täglich ab 16 Uhr</p>",
                Order = 2, Pictures = new() { picture, picture }
            });
            Store.HouseInformation.Items.Add(new HouseInformationDTO { Id = Guid.NewGuid(), HotelId = HotelId, HouseInformationId = Guid.NewGuid(), Header = "Frühstück", Text = "<p>7 bis 10 Uhr</p>", Order = 1 });
            var app = App(AddReservation());

            await Footer(app, 1);

            // Entries follow Order, not insertion: Frühstück (1) before Sauna (2).
            app.WaitForAssertion(() => Assert.Equal(new[] { "Frühstück", "Sauna" }, app.FindAll(".houseinformation-container-content-element label.d-block").Select(x => x.TextContent)));
            // Each picture gets its own carousel item, and exactly one starts active.
            Assert.Equal(2, app.FindAll(".carousel-item img").Count);
            Assert.Single(app.FindAll(".carousel-item.active"));
            // Index 1 is the toggle of the second entry shown, the sauna.
            var more = app.FindAll(".houseinformation-container-content-element .box label")[1];
            Assert.Equal("Mehr", more.TextContent);
            await more.ClickAsync();
            // The toggle expands that entry's text by adding showText and relabels itself Weniger.
            Assert.Contains("showText", app.FindAll(".box p.text-justify")[1].ClassName);
            Assert.Equal("Weniger", app.FindAll(".houseinformation-container-content-element .box label")[1].TextContent);
            // The carousel is started through JS interop.
            Assert.NotEmpty(Context.JSInterop.Invocations["Helper.InitCarousel"]);
        }

        [Fact]
        public async Task PublicGuestFolderFiltersByLetterAndSearches()
        {
            Settings.HotelName = "Hotel Sonne";
            Store.Widgets.Of(HotelId).Single(x => x.WidgetType == WidgetType.InformationGuest && x.Language == Languages.Deutsch).Text = "Alles Wichtige für Ihren Aufenthalt";
            foreach (var (header, text) in new[] { ("WLAN", "Passwort: gast"), ("Frühstück", "7 bis 10 Uhr"), ("Sauna", "ab 16 Uhr") })
            {
                Store.GuestInformation.Items.Add(new GuestInformationDTO { Id = Guid.NewGuid(), HotelId = HotelId, GuestInformationId = Guid.NewGuid(), Header = header, Text = text });
            }

            // The public folder takes only the hotel id; no licence is granted and no reservation
            // is involved.
            var page = Context.Render<PublicGuestFolder>(p => p.Add(x => x.HotelId, HotelId));
            // Shown gives the bold headers of the entries listed at that moment.
            string[] Shown() => page.FindAll(".guestinformation-container-content-element label.font-bold").Select(x => x.TextContent).ToArray();

            // Entries are sorted alphabetically, so WLAN comes last although it was added first.
            page.WaitForAssertion(() => Assert.Equal(new[] { "Frühstück", "Sauna", "WLAN" }, Shown()));
            page.WaitForAssertion(() => Assert.Equal("Alles Wichtige für Ihren Aufenthalt", page.Find(".information-container").TextContent.Trim()));
            Assert.Equal("Gästemappe Hotel Sonne", page.Find(".content-container-guestinformation label").TextContent);
            // One letter heading for each first letter among the headers.
            Assert.Equal(new[] { "F", "S", "W" }, page.FindAll(".guestinformation-container-content-header label").Select(x => x.TextContent));

            // The K - S range keeps only headers starting with K to S, here Sauna alone.
            await page.FindAll(".guestinformation-container-header .d-flex > div").Single(x => x.TextContent == "K - S").ClickAsync();
            Assert.Equal(new[] { "Sauna" }, Shown());

            // GAST matches only the WLAN entry's text Passwort: gast, so the search covers the
            // text as well as the header and ignores case. The result also ignores the K - S range
            // chosen before, and the search runs on Enter.
            await page.Find("input").ChangeAsync("GAST");
            await page.Find("input").KeyUpAsync(new Microsoft.AspNetCore.Components.Web.KeyboardEventArgs { Key = "Enter", Code = "Enter" });
            Assert.Equal(new[] { "WLAN" }, Shown());

            // The clear icon drops both the search and the letter range, bringing all three
            // entries back.
            await page.Find(".oi-x").ClickAsync();
            Assert.Equal(3, Shown().Length);
        }

        [Fact]
        public async Task GuestReadsTheHotelsMessagesAndReplies()
        {
            GrantLicence(x => x.GuestApp = true);
            var reservation = AddReservation();
            ChatMessageDTO Message(string sender, string text, bool read, int minutes) => new()
            {
                Id = Guid.NewGuid(), HotelId = HotelId, ReservationId = reservation.Id, Sender = sender, Text = text, isRead = read, SendDateTime = DateTime.Now.AddMinutes(minutes)
            };
            // One unread guest message, one read hotel message and one unread hotel message, added
            // out of time order.
            Store.ChatMessages.AddRange(new[]
            {
                Message("Gast", "Gibt es Parkplätze?", false, -30),
                Message("Hotel", "Willkommen!", true, -60),
                Message("Hotel", "Ja, in der Tiefgarage.", false, -10)
            });
            var app = App(reservation);
            // The badge counts unread hotel messages only; the guest's unread question is left
            // out, giving 1.
            Assert.Equal("1", app.Find(".index-chat-message").TextContent.Trim());

            await app.Find(".index-chat-container").ClickAsync();

            // The badge goes once the hotel's message is stored as read.
            app.WaitForAssertion(() => Assert.Empty(app.FindAll(".index-chat-message")));
            // Messages are listed by send time, oldest first: minus 60, minus 30, then minus 10
            // minutes.
            Assert.Equal(new[] { "Willkommen!", "Gibt es Parkplätze?", "Ja, in der Tiefgarage." }, app.FindAll(".chat-message-content label").Select(x => x.TextContent));
            // Opening the chat marks every hotel message as read in the store.
            Assert.All(Store.ChatMessages.Where(x => x.Sender == "Hotel"), x => Assert.True(x.isRead));

            await app.Find("textarea").ChangeAsync("Danke!");
            await app.Find(".chat-button button").ClickAsync();
            app.WaitForAssertion(() => Assert.Equal("Danke!", app.FindAll(".chat-message-content label").Last().TextContent));
            // The reply is stored last, sent as the guest for this reservation.
            var reply = Store.ChatMessages.Last();
            Assert.Equal(("Gast", "Danke!", reservation.Id), (reply.Sender, reply.Text, reply.ReservationId));
        }
    }
}
